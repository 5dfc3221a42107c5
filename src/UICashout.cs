/*
 * Drives a cash-out panel with two tabs: one sells green gold to a randomly picked buyer for game
 * cash, and the other sells jalnelix for UVO. Each tab pairs a slider with an input field. Moving
 * the slider writes the amount into the field, and the amount properties parse that field back, so
 * the field text is what gets sold. A sale goes through the confirm dialog, and a socket event
 * carrying the amount is emitted only when the dialog returns true. A successful gold sale reply
 * rolls a new buyer.
 */
#pragma warning disable CS0618 // Type or member is obsolete
using BestHTTP.SocketIO;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = System.Collections.Hashtable;

public class UICashout : MonoBehaviour
{
    [SerializeField]
    private GameObject jalnelixTab;

    [SerializeField]
    private GameObject goldTab;

    [Header("Jalnelix")]
    [SerializeField]
    private Slider jalnelixSlider;

    [SerializeField]
    private InputField jalnelixAmountInput;

    [SerializeField]
    private Text JalnelixWorthTxt;

    [SerializeField]
    private Image jalnelixTabImage;

    [SerializeField]
    private Text buyerNameTxtJalnelix;

    [SerializeField]
    private Text buyerLocationTxtJalnelix;

    [SerializeField]
    private Text buyerPriceTxtJalnelix;

    [Header("Gold")]
    [SerializeField]
    private Slider goldSlider;

    [SerializeField]
    private InputField goldAmountInput;

    [SerializeField]
    private Text goldWorthTxt;

    [SerializeField]
    private Image goldTabImage;

    [SerializeField]
    private Sprite defaultTabButton;

    [SerializeField]
    private Sprite selectedTabButton;

    [SerializeField]
    private Image buyerImage;

    [SerializeField]
    private Text buyerNameTxt;

    [SerializeField]
    private Text buyerLocationTxt;

    [SerializeField]
    private Text buyerPriceTxt;

    [SerializeField]
    private Sprite[] buyerSprites;

    /// <summary>
    /// Random index picked in LoadBuyer. CurrentGoldBuyer matches it against price_index, and it is
    /// sent as BuyerIndex when gold is sold.
    /// </summary>
    private int goldBuyerIndex;

    /// <summary>
    /// A location label is drawn from this list at random, independently of which buyer was picked.
    /// </summary>
    private string[] locationNames = new string[]
    {
        "Germany","Italy","USA","China","Japan","UK","Russia","Australia"
    };

    /// <summary>
    /// Searches Buyers on every read, including once per frame from Update. First throws if no
    /// buyer has goldBuyerIndex as its price_index.
    /// </summary>
    public BuyerPrice CurrentGoldBuyer
    {
        get
        {
            return GameManager.Instance.Buyers
                .First(x => x.price_index == goldBuyerIndex);
        }
    }

    /// <summary>
    /// An empty field counts as zero. Any other text is parsed as a float, whether the player typed
    /// it or the slider wrote it.
    /// </summary>
    public float GoldAmount
    {
        get
        {
            if (string.IsNullOrEmpty(goldAmountInput.text))
            {
                return 0f;
            }
            return float.Parse(goldAmountInput.text);
        }
    }

    public float JalnelixAmount
    {
        get
        {
            if (string.IsNullOrEmpty(jalnelixAmountInput.text))
            {
                return 0f;
            }
            return float.Parse(jalnelixAmountInput.text);
        }
    }

    private void Start()
    {
        ShowGoldTab();
        // Sets goldBuyerIndex before the first Update reads CurrentGoldBuyer.
        LoadBuyer();
        goldSlider.onValueChanged.AddListener(delegate (float a)
        {
            On_GoldSliderValueChanged();
        });
        jalnelixSlider.onValueChanged.AddListener(delegate (float a)
        {
            On_JalnelixSliderValueChanged();
        });
        buyerNameTxtJalnelix.text = "Steven";
        buyerLocationTxtJalnelix.text = "EU";
        // Shows the UVO worth of a single jalnelix to three decimals.
        buyerPriceTxtJalnelix.text = $"1 = {GameManager.Instance.GetUVOWorth(1).ToString("n3")}";

    }

    private void LoadBuyer()
    {
        // Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to Count
        // - 1. The sprite index is clamped, so with 3 sprites an index of 5 shows sprite 2.
        goldBuyerIndex = UnityEngine.Random.Range(0, GameManager.Instance.Buyers.Count);
        buyerImage.sprite = buyerSprites[Mathf.Clamp(goldBuyerIndex, 0, buyerSprites.Length - 1)];
        buyerNameTxt.text = CurrentGoldBuyer.name;
        buyerLocationTxt.text = locationNames[UnityEngine.Random.Range(0, locationNames.Length)];
        buyerPriceTxt.text = CurrentGoldBuyer.price.ToString("n3");
    }

    private void OnEnable()
    {
        // Both sliders start at zero each time the panel is shown. On the first enable this runs
        // before Start has added the listeners.
        goldSlider.value = 0f;
        jalnelixSlider.value = 0f;
    }

    /// <summary>
    /// Worth texts and slider limits are recomputed every frame, so the sliders follow greenGold
    /// and jalnelix as they change.
    /// </summary>
    private void Update()
    {
        // For example, a buyer price of 2.5 and an amount of 4 show "$10.00".
        goldWorthTxt.text = "$" + (CurrentGoldBuyer.price * GoldAmount).ToString("n2");
        JalnelixWorthTxt.text = "UVO " + GameManager.Instance.GetUVOWorth(JalnelixAmount).ToString("n3");
        goldSlider.minValue = 0;
        jalnelixSlider.minValue = 0;
        // Maximums follow the player's current balances, so the slider range ends at what is held.
        goldSlider.maxValue = GameManager.Instance.greenGold;
        jalnelixSlider.maxValue = GameManager.Instance.jalnelix;
    }

    public void On_GoldSliderValueChanged()
    {
        // Writes the slider value back as text, so 12.5 becomes "12.500". GoldAmount reads this
        // text.
        goldAmountInput.text = goldSlider.value.ToString("n3");
    }

    public void On_JalnelixSliderValueChanged()
    {
        jalnelixAmountInput.text = jalnelixSlider.value.ToString("n3");
    }

    public void ShowJalnelixTab()
    {
        jalnelixTabImage.sprite = selectedTabButton;
        goldTabImage.sprite = defaultTabButton;
        goldTab.SetActive(false);
        jalnelixTab.SetActive(true);
    }

    public void ShowGoldTab()
    {
        jalnelixTabImage.sprite = defaultTabButton;
        goldTabImage.sprite = selectedTabButton;
        jalnelixTab.SetActive(false);
        goldTab.SetActive(true);
    }

    public void SellGold()
    {
        // Nothing is sent here. SellGoldConfirmResult receives the dialog's answer and emits only
        // on true.
        UIManager.Instance.locationPanel.ShowConfirmMessage(SellGoldConfirmResult,
            $"{GameManager.Instance.firstName} you are selling {GoldAmount:n3} Gold for {(CurrentGoldBuyer.price * GoldAmount):n2} game cash please confirim");
    }

    private void SellGoldConfirmResult(bool result)
    {
        if (result)
        {


            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("BuyerIndex", goldBuyerIndex.ToString());
            // Invariant culture writes the decimal point as '.' whatever the device locale.
            args.Add("amount", GoldAmount.ToString(CultureInfo.InvariantCulture));
            // The handler is put in place before the emit, once, so it is there when the reply
            // comes and runs once per reply.
            GlobalConfig.Instance.mySocket.Socket.Off("gold:sell", OnGoldSell);
            GlobalConfig.Instance.mySocket.Socket.On("gold:sell", OnGoldSell);
            GlobalConfig.Instance.mySocket.Socket.Emit("gold:sell", args);
            // After sending, the field reads 0, so GoldAmount becomes zero.
            goldAmountInput.text = 0.ToString();
        }
    }

    public void SellJalnelix()
    {
        UIManager.Instance.locationPanel.ShowConfirmMessage(SellOakzconfirmResult,
            $"{GameManager.Instance.firstName} you are selling {JalnelixAmount:n3} Jalnelix for {GameManager.Instance.GetUVOWorth(JalnelixAmount):n3} UVO please confirim");
    }

    private void SellOakzconfirmResult(bool result)
    {
        if (result)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("amount", JalnelixAmount.ToString(CultureInfo.InvariantCulture));
            // Follows the same unhook-then-hook pattern as the gold sale. No buyer index is sent
            // for jalnelix.
            GlobalConfig.Instance.mySocket.Socket.Off("jalnelix:sell", OnJalnelixSell);
            GlobalConfig.Instance.mySocket.Socket.On("jalnelix:sell", OnJalnelixSell);
            GlobalConfig.Instance.mySocket.Socket.Emit("jalnelix:sell", args);
            jalnelixAmountInput.text = 0.ToString();
        }
    }

    private void OnGoldSell(Socket socket, Packet packet, params object[] args)
    {
        // The reply's first argument is parsed as JSON. Only a true success field rolls a new
        // buyer, which changes the name, sprite, location and price.
        JSONNode msg = JSON.Parse(args[0].ToString());
        bool success = msg["success"].AsBool;
        if (success)
        {
            LoadBuyer();
        }
    }

    private void OnJalnelixSell(Socket socket, Packet packet, params object[] args)
    {
        JSONNode msg = JSON.Parse(args[0].ToString());
        bool success = msg["success"].AsBool;
    }
}
