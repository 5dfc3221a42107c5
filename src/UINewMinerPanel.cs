/*
 * A hire form whose sliders choose the rank and the hours. Update previews the cost as the rank's
 * cost times the hours, and Hire sends the form to MinerManager.HireMiner and resets it. Errors go
 * to the location panel's ShowError.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UINewMinerPanel : MonoBehaviour {
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Slider hoursSlider;
    [SerializeField]
    private Slider rankSlider;

    [SerializeField]
    private Text hourText;
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Text costText;

    void Awake()
    {
        // Ranks run from 1 to the number of entries in MinerRanks.
        rankSlider.maxValue = Singleton<GameManager>.Instance.MinerRanks.Count;
        rankSlider.minValue = 1;
    }


    void Update () {
        hourText.text = hoursSlider.value.ToString();
        rankText.text = rankSlider.value.ToString();
        var minerRank = GoldMinerRanks.GetByRank((byte)rankSlider.value);
        // For example, rank cost 1.5 over 8 hours previews as "12.000".
        costText.text = (minerRank.cost * hoursSlider.value).ToString("n3");
    }

    public void Hire()
    {
        try
        {
            Singleton<MinerManager>.Instance.HireMiner(nameText.text, (byte)rankSlider.value, (int)hoursSlider.value);
            // The selection is cleared after a hire, so the stats panel stops drawing until
            // another miner is picked.
            Singleton<MinerManager>.Instance.selectedMiner = null;
            nameText.text = string.Empty;
            // The form is reset only when HireMiner does not throw. After a failure the entered
            // values stay in place.
            hoursSlider.value = 1;
            rankSlider.value = 1;
        }
        catch(Exception err)
        {
            FindObjectOfType<UILocationPanel>().ShowError(err.Message);
        }
    }

}
