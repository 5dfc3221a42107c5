/*
 * Shows one miner contract as a list row and refreshes its texts every frame from the MinerStats
 * given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UIContractListElement : MonoBehaviour {

    [SerializeField]
    private Text minerNameTxt;

    [SerializeField]
    private Text contractValueTxt;

    [SerializeField]
    private Text collectsLeftTxt;

    [SerializeField]
    private Text locationPlacedTxt;

    [SerializeField]
    private Button goToMinerBtn;

    private MinerStats miner;

    public void Init(MinerStats miner)
    {
        this.miner = miner;
    }

    private void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        // Until Init has run, the row's texts stay as they are.
        if (miner == null)
        {
            return;
        }
        minerNameTxt.text = "Name: " + miner.name;
        contractValueTxt.text = "Value: " + miner.user_product_id.contractPrice.ToString();
        collectsLeftTxt.text = "Collects Left: " + miner.user_product_id.collectsRemaining.ToString();
        locationPlacedTxt.text = "Location: " + miner.continent + ", " + miner.country + ", " + miner.city;
        // The go-to button shows only for a miner that is not available, the same condition
        // GoToLocation checks.
        goToMinerBtn.gameObject.SetActive(!miner.isAvailable);
    }

    public void GoToLocation()
    {
        if (!miner.isAvailable)
        {
            // The miner's location string is parsed as an int and cast to byte, so "7" loads
            // location 7.
            LocationManager.Instance.LoadLocation((byte)int.Parse(miner.location));
        }
    }
}
