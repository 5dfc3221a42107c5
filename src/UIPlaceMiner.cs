/*
 * Drives the panel that puts the selected miner on the selected mine spot. Awake restores the
 * filter and order toggles from PlayerPrefs, and each Refresh writes them back as 0/1 ints and
 * reloads the miner list for the last loaded location's rank. Update reshapes the duration slider
 * every frame from the selected miner. Place sends the miner id, the spot ID and the slider value
 * to MinerManager.StartMining, and any failure ends in the location panel's error display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlaceMiner : MonoBehaviour
{
    [SerializeField] private UIMinerList list;

    [SerializeField] private Slider minerSlider;
    [SerializeField] private Text minerSliderText;

    [Header("Filter")]
    [SerializeField] private Toggle jalnelixFilterToggle;
    [SerializeField] private Toggle goldFilterToggle;
    [SerializeField] private Toggle idleFilterToggle;
    [SerializeField] private Toggle busyFilterToggle;
    [Header("Order")]
    [SerializeField] private Toggle durationOrderToggle;
    [SerializeField] private Toggle nameOrderToggle;

    /// <summary>
    /// SetSliderText runs first, so the label matches the slider's starting value. Only the
    /// duration order flag is stored; the name order toggle is not read back here.
    /// </summary>
    private void Awake()
    {
        SetSliderText();
        // Read before any toggle changes, since each change runs Refresh, which saves the toggles.
        int jalnelix = PlayerPrefs.GetInt("Jalnelix"), gold = PlayerPrefs.GetInt("Gold"), idle = PlayerPrefs.GetInt("Idle"), busy = PlayerPrefs.GetInt("Busy"), duration = PlayerPrefs.GetInt("Duration");
        jalnelixFilterToggle.isOn = jalnelix == 1;
        goldFilterToggle.isOn = gold == 1;
        idleFilterToggle.isOn = idle == 1;
        busyFilterToggle.isOn = busy == 1;
        durationOrderToggle.isOn = duration == 1;
    }

    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Keeps the two order toggles opposite. Index 0 copies the inverse of the duration toggle into
    /// the name toggle, and index 1 does the reverse; any other index is ignored. Example: with
    /// duration on, index 0 turns name off.
    /// </summary>
    public void SortValueChanged(int index)
    {
        switch (index)
        {
            case 0:
                nameOrderToggle.isOn = !durationOrderToggle.isOn;
                break;
            case 1:
                durationOrderToggle.isOn = !nameOrderToggle.isOn;
                break;
        }
    }

    /// <summary>
    /// Runs every frame, so the slider bounds follow selection changes without events. Oaks miners
    /// and an empty selection get a locked 0 to 0 slider with its label hidden. Other miners get 1
    /// to hireDuration: hireDuration 7 gives 1 to 7, while 0 gives 0 to 0.
    /// </summary>
    private void Update()
    {
        if (Singleton<MinerManager>.Instance.selectedMiner != null)
        {
            if (Singleton<MinerManager>.Instance.selectedMiner.Type_ == MinerType.Oaks)
            {
                minerSlider.maxValue = 0;
                minerSlider.minValue = 0;
                minerSlider.interactable = false;
                minerSliderText.gameObject.SetActive(false);
            }
            else
            {
                minerSlider.maxValue = Singleton<MinerManager>.Instance.selectedMiner.hireDuration;
                minerSlider.minValue = Singleton<MinerManager>.Instance.selectedMiner.hireDuration > 0 ? 1 : 0;
                minerSlider.interactable = true;
                minerSliderText.gameObject.SetActive(true);
            }
        }
        else
        {
            minerSlider.maxValue = 0;
            minerSlider.minValue = 0;
            minerSlider.interactable = false;
            minerSliderText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the slider value as text, so a value of 3 shows as "3".
    /// </summary>
    public void SetSliderText()
    {
        minerSliderText.text = minerSlider.value.ToString();
    }

    /// <summary>
    /// A missing spot or miner is thrown as an exception, so the single catch shows its message the
    /// same way as any failure thrown by StartMining. The slider value is cut to an int; for Oaks
    /// miners it is 0 because Update pins the range to 0 to 0.
    /// </summary>
    public void Place()
    {
        try
        {
            if (Singleton<GameManager>.Instance.selectedSpot == null)
                throw new System.Exception("Spot not selected");
            if (Singleton<MinerManager>.Instance.selectedMiner == null)
                throw new System.Exception("Miner not selected");

            Singleton<MinerManager>.Instance.StartMining(
                Singleton<MinerManager>.Instance.selectedMiner._id,
                Singleton<GameManager>.Instance.selectedSpot.GetComponent<MineSpotScript>().ID,
                (int)minerSlider.value);

            // Clearing the selection and switching the panel only happen after StartMining returns
            // without throwing; on failure the miner stays selected.
            Singleton<MinerManager>.Instance.selectedMiner = null;
            FindObjectOfType<UILocationPanel>().SwitchPanel(-1);
        }
        catch (System.Exception e)
        {
            FindObjectOfType<UILocationPanel>().ShowError(e.Message);
        }
    }

    /// <summary>
    /// Saves the five toggle states before reloading, and these are what Awake reads on the next
    /// load. PlayerPrefs.Save writes them to disk now rather than at quit.
    /// </summary>
    public void Refresh()
    {
        PlayerPrefs.SetInt("Jalnelix", jalnelixFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Gold", goldFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Idle", idleFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Busy", busyFilterToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("Duration", durationOrderToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();
        // The name toggle is not passed, so the list gets the order only through the duration
        // flag.
        list.Refresh(0,
            Singleton<LocationManager>.Instance.lastLoadedLocationRank,
            jalnelixFilterToggle.isOn,
            goldFilterToggle.isOn,
            idleFilterToggle.isOn,
            busyFilterToggle.isOn,
            durationOrderToggle.isOn);
    }
}
