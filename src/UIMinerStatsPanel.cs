/*
 * Shows MinerManager.selectedMiner's stats every frame and does nothing while no miner is
 * selected. AddMoreHours buys hours through MinerManager, plays the buy sound on LocationCanvas
 * and resets the slider. GoToLocation loads a busy miner's location.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIMinerStatsPanel : MonoBehaviour {
    [Header("Add More Hours Panel")]
    [SerializeField]
    private Text hourSliderText;
    [SerializeField]
    private Slider hourSlider;
    [SerializeField]
    private Text hoursTxt;
    [SerializeField]
    private Text costText;

    [Header("Location Info")]
    [SerializeField]
    private Image minerClockImage;
    [SerializeField]
    private Image goldReadyImage;
    [SerializeField]
    private Text locationText;
    [SerializeField]
    private Text goldReadyText;
    [SerializeField]
    private Sprite readyToCollectSprite;
    [SerializeField]
    private Sprite notReadyToCollectSprite;

    [Header("Stats")]
    [SerializeField]
    private Text totalHiredTime;
    [SerializeField]
    private Text totalGoldFound;
    [SerializeField]
    private Text totalJalnelixFound;
    [SerializeField]
    private Button goToLocationBtn;

    void Update () {

        if (Singleton<MinerManager>.Instance.selectedMiner == null)
            return;

        var miner = Singleton<MinerManager>.Instance.selectedMiner;

        // Only the amount matching the miner's type is shown; the other field reads "0.00".
        totalGoldFound.text = miner.Type_ == MinerType.Gold ? miner.goldFound.ToString("n3") : "0.00";
        totalJalnelixFound.text = miner.Type_ == MinerType.Oaks ? miner.jalnelixFound.ToString("n3") : "0.00";
        totalHiredTime.text = miner.totalHiredDuration.ToString("n");

        locationText.text = miner.continent + ", " + miner.country + ", " + miner.city;

        hoursTxt.text = miner.hireDuration.ToString();

        // An idle miner, or one with zero total time, shows a full clock.
        if (miner.TotalTime == 0 || miner.isAvailable)
        {
            minerClockImage.fillAmount = 1;
        }
        else
        {
            minerClockImage.fillAmount = (float)miner.Progress;
        }

        // Only busy miners can jump to their location. Disabling the Button component stops clicks
        // but leaves the button visible.
        goToLocationBtn.enabled = !miner.isAvailable;
        goldReadyImage.sprite = miner.stockInHand > 0 ? readyToCollectSprite : notReadyToCollectSprite;

        float costRange = 0;
        if (Singleton<MinerManager>.Instance.selectedMiner != null) {
            // The gold rank table is used for any miner type. The slider value is truncated to
            // whole hours, so rank cost 2.5 and 4 hours give 10, shown as "$10.000".
            costRange = GoldMinerRanks.GetByRank(Singleton<MinerManager>.Instance.selectedMiner.rank).cost * (long)hourSlider.value;
        }
        costText.text = "$"+costRange.ToString("n3");


        hourSliderText.text = hourSlider.value.ToString();
    }

    public void AddMoreHours()
    {
        try
        {
            // Any throw here, including one from a null selection, goes to ShowError. The sound
            // and the slider reset happen only when AddHoursToMiner succeeds.
            Singleton<MinerManager>.Instance.AddHoursToMiner(Singleton<MinerManager>.Instance.selectedMiner._id, (int)hourSlider.value);
            // Finds LocationCanvas by name, which needs both an AudioSource and a LocationSound
            // component.
            GameObject.Find("LocationCanvas").GetComponent<AudioSource>().clip = GameObject.Find("LocationCanvas").GetComponent<LocationSound>().buySound;
            GameObject.Find("LocationCanvas").GetComponent<AudioSource>().Play();
            hourSlider.value = hourSlider.minValue;

        }
        catch (Exception err)
        {
            FindObjectOfType<UILocationPanel>().ShowError(err.Message);
        }
    }

    public void GoToLocation()
    {
        if(Singleton<MinerManager>.Instance.selectedMiner == null)
            return;

        if (!Singleton<MinerManager>.Instance.selectedMiner.isAvailable)
        {
            // location must be a decimal integer string, or int.Parse throws. The byte cast keeps
            // only the low 8 bits.
            Singleton<LocationManager>.Instance.LoadLocation((byte)int.Parse(Singleton<MinerManager>.Instance.selectedMiner.location));
        }
    }

}
