using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter and sort controls for the miner list; toggle states persist in PlayerPrefs.
/// </summary>
public class UIMinerPanel : MonoBehaviour
{

    [SerializeField]
    private UIMinerList list;

    [Header("Filter")]
    [SerializeField]
    private Toggle jalnelixFilterToggle;
    [SerializeField]
    private Toggle goldFilterToggle;
    [SerializeField]
    private Toggle idleFilterToggle;
    [SerializeField]
    private Toggle busyFilterToggle;
    [SerializeField]
    private Slider rankSlider;
    [SerializeField]
    private Text rankText;

    [Header("Order")]
    [SerializeField]
    private Toggle durationOrderToggle;
    [SerializeField]
    private Toggle nameOrderToggle;
    
    // Awake, as OnEnable's Refresh saves the toggles before a Start could read them back.
    void Awake()
    {
        rankSlider.minValue = 0;
        // Slider value 0 means no rank filter, so the range is 0 to the rank count.
        rankSlider.maxValue = Singleton<GameManager>.Instance.MinerRanks.Count;
        rankSlider.value = 0;

        // Keys never saved read as 0, so every toggle starts off on first run. All are read before any
        // toggle changes, since each change runs Refresh, which saves the toggles.
        int jalnelix = PlayerPrefs.GetInt("Jalnelix"), gold = PlayerPrefs.GetInt("Gold"), idle = PlayerPrefs.GetInt("Idle"), busy = PlayerPrefs.GetInt("Busy"), duration = PlayerPrefs.GetInt("Duration");
        jalnelixFilterToggle.isOn = (jalnelix == 1);
        goldFilterToggle.isOn = (gold == 1);
        idleFilterToggle.isOn = (idle == 1);
        busyFilterToggle.isOn = (busy == 1);
        durationOrderToggle.isOn = (duration == 1);

    }

    private void OnEnable()
    {
        Refresh();
    }

    void Update () {
        rankText.text = rankSlider.value.ToString();
	}

    /// <summary>
    /// Saves the toggles before rebuilding so the next Awake restores the same filters; minimum
    /// rank is never used here.
    /// </summary>
    public void Refresh()
    {
        PlayerPrefs.SetInt("Jalnelix", jalnelixFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Gold", goldFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Idle", idleFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Busy", busyFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Duration", durationOrderToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();

        list.Refresh(
            (int)rankSlider.value, 
            0, 
            jalnelixFilterToggle.isOn, 
            goldFilterToggle.isOn, 
            idleFilterToggle.isOn, 
            busyFilterToggle.isOn,
            durationOrderToggle.isOn
        );
    }

}
