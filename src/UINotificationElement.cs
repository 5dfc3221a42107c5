/*
 * One row of the notifications list. Init sets the icon and a message of the form "<amount>
 * gold/jalnelix available to collect - <name>". View loads a busy miner's location through
 * LocationManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotificationElement : MonoBehaviour {
    [SerializeField]
    private Text msgTxt;
    [SerializeField]
    private Image img;

    [SerializeField]
    private Sprite jalnelixSprite;
    [SerializeField]
    private Sprite GoldSprite;

    private MinerStats miner;

    public void Init(MinerStats _miner)
    {
        miner = _miner;
        // Any type other than Gold gets the jalnelix icon and wording.
        if (miner.Type_ == MinerType.Gold)
        {
            img.sprite = GoldSprite;
            msgTxt.text = miner.stockInHand + " gold available to collect - " + miner.name;
        }
        else
        {
            img.sprite = jalnelixSprite;
            msgTxt.text = miner.stockInHand + " jalnelix available to collect - " + miner.name;
        }
    }

    public void View()
    {
        GoToLocation();
    }

    public void GoToLocation()
    {
        // Only a busy miner navigates; for an idle miner View does nothing. The location string is
        // parsed and narrowed to a byte in the same way as UIMinerStatsPanel.GoToLocation.
        if (!miner.isAvailable)
        {
            Singleton<LocationManager>.Instance.LoadLocation((byte)int.Parse(miner.location));
        }
    }

}
