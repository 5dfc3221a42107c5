/*
 * One row of the miner list. Init only stores the miner, and Update redraws the row from it every
 * frame, so changes to the miner appear without calling Init again. Click forwards the miner to
 * the location panel through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIMinerListElement : MonoBehaviour {

    public MinerStats miner;

    [SerializeField]
    private Text nameTxt;
    [SerializeField]
    private Text hoursTxt;
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image btnImage;
    [SerializeField]
    private Image durationImage;

    [SerializeField]
    private Sprite clockSprite;
    [SerializeField]
    private Sprite clickSprite;
    [SerializeField]
    private Sprite goldMinerSprite;
    [SerializeField]
    private Sprite jalnelixMinerSprite;

    /// <summary>
    /// UIMinerList.Refresh sets this flag and clears it for rows it reuses; rows still flagged are
    /// destroyed.
    /// </summary>
    public bool checking;

    public void Init(MinerStats _miner) {
        miner = _miner;
    }

    void Update()
    {
        // A row that has not been initialised draws nothing.
        if (miner == null)
            return;

        nameTxt.text = miner.name;
        rankText.text = "Rank: " + miner.rank.ToString();

        if (miner.Type_ == MinerType.Gold)
        {
            image.sprite = goldMinerSprite;
            durationImage.sprite = clockSprite;
            // Gold rows show hours with a clock icon. Jalnelix rows show remaining collects with a
            // click icon.
            hoursTxt.text = miner.hireDuration.ToString();
        }
        else
        {
            image.sprite = jalnelixMinerSprite;
            durationImage.sprite = clickSprite;
            hoursTxt.text = miner.user_product_id.collectsRemaining.ToString();
            // Rank is hidden for jalnelix rows and never shown again, so a row reused for a gold miner
            // keeps it hidden.
            rankText.gameObject.SetActive(false);
        }

        // Green means idle and red means busy. The selected miner, matched by _id, is drawn white
        // instead.
        btnImage.color = miner.isAvailable ? Color.green : Color.red;
        
        if (Singleton<MinerManager>.Instance.selectedMiner != null && Singleton<MinerManager>.Instance.selectedMiner._id == miner._id)
        {
            btnImage.color = Color.white;
        }

}

    public void Click()
    {
        // Requires UIManager.locationPanel, which UILocationPanel.Awake assigns.
        Singleton<UIManager>.Instance.locationPanel.MinerListElementClick(miner);
    }

}
