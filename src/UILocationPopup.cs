/*
 * Offers one Location for purchase. Init fills the labels and keeps the location. Buy checks game
 * cash, calls LocationManager.BuyLocation, marks the location purchased and destroys the popup.
 * Cancel just destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocationPopup : MonoBehaviour {
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text costText;
    [SerializeField]
    private Text goldPerTurnText;

    private Location location;

    public void Init(Location _location)
    {
        location = _location;
        nameText.text = _location.City;
        levelText.text = "Level: " + _location.rank.ToString();
        costText.text = "Cost: " + _location.cost.ToString("n2");
        goldPerTurnText.text = "Gold Per Turn: " + _location.goldPerTurn.ToString("n2");
    }

    public void Buy()
    {
        try
        {
            // Cash exactly equal to the cost passes, because 0 is not below 0. Any exception,
            // including one thrown by BuyLocation, goes to ShowError and the popup stays open.
            if(Singleton<GameManager>.Instance.cash - location.cost < 0)
            {
                throw new System.Exception("Not enough game cash");
            }
            Singleton<LocationManager>.Instance.BuyLocation(location);
            // purchased is set only after BuyLocation returns without throwing.
            location.purchased = true;
            Destroy(gameObject);

        }
        catch (System.Exception err)
        {
            FindObjectOfType<UILocationPanel>().ShowError(err.Message);
        }
    }

    public void Cancel()
    {
        Destroy(gameObject);
    }
}
