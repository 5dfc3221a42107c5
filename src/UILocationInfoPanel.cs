/*
 * Fills three labels from the last loaded location whenever Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocationInfoPanel : MonoBehaviour
{
    [SerializeField]
    private Text locationText;

    [SerializeField]
    private Text levelOfLocation;

    [SerializeField]
    private Text goldPerTurnText;

    public void Refresh()
    {
        // Without sceneStats the labels keep their previous text.
        if (GameManager.Instance.sceneStats == null)
        {
            return;
        }
        locationText.text = "Location: " + LocationManager.Instance.LastLoadedLocation.Continent + ", " + LocationManager.Instance.LastLoadedLocation.Country + ", " + LocationManager.Instance.LastLoadedLocation.City;
        levelOfLocation.text = "Level: " + LocationManager.Instance.LastLoadedLocation.rank;
        // Gold per turn shows two decimals, so 1.5 becomes "1.50".
        goldPerTurnText.text = "Gold Per Turn: " + LocationManager.Instance.LastLoadedLocation.goldPerTurn.ToString("n2");
    }
}
