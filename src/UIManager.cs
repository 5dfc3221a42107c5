/*
 * Holds the popup prefabs and the current location panel. ShowMinerPopup first closes any existing
 * popup, then finds the miner placed at the spot and opens a popup that matches its type, at the
 * spot's screen position under the location panel.
 */
using UnityEngine;

/// <summary>
/// Keeps at most one miner popup open, either gold or Jalnelix.
/// </summary>
public class UIManager : Singleton<UIManager> {

    public UIMinerPopUp minerPopUpPrefab;
    public UIMinerPopupJalnelix minerPopupJalnelixPrefab;
    
    [HideInInspector]
    public UILocationPanel locationPanel;

    [HideInInspector]
    public UIMinerPopUp goldMinerPopUp;
    [HideInInspector]
    public UIMinerPopupJalnelix jalnelixMinerPopup;
    public bool sentCoroutine = true;

    public void ShowMinerPopup(MineSpotScript spot)
    {
        // Closing first removes the earlier popup even if the lookup below throws for an empty
        // spot.
        CloseMinerPopup();

        MinerStats miner_spot = Singleton<MinerManager>.Instance.GetMinerInSpot(spot.ID);
        // A miner of any type other than Gold or Oaks opens no popup.
        if (miner_spot.Type_ == MinerType.Gold)
        {
            // The spot's world position is projected through the main camera to screen
            // coordinates, and the popup is parented to the location panel.
            goldMinerPopUp = Instantiate(
                                Singleton<UIManager>.Instance.minerPopUpPrefab,
                                                Camera.main.WorldToScreenPoint(spot.transform.position),
                                                        Quaternion.identity, 
                                                            Singleton<UIManager>.Instance.locationPanel.transform);

            goldMinerPopUp.Init(miner_spot._id);
        }
        else if(miner_spot.Type_ == MinerType.Oaks)
        {
            jalnelixMinerPopup = Instantiate(minerPopupJalnelixPrefab , Camera.main.WorldToScreenPoint(spot.transform.position) , Quaternion.identity , Singleton<UIManager>.Instance.locationPanel.transform);
            jalnelixMinerPopup.Init(miner_spot._id);
        }
    }

    public void CloseMinerPopup()
    {
        if (goldMinerPopUp)
        {
            Destroy(goldMinerPopUp.gameObject);
        }
        if(jalnelixMinerPopup)
        {
            Destroy(jalnelixMinerPopup.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the fields are cleared now so that
        // later checks in the same frame see no open popup.
        goldMinerPopUp = null;
        jalnelixMinerPopup = null;
    }

    
}
