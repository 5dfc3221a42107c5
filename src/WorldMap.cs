/*
 * Switches which location image of a map is shown. changeLocation first records the 1-based choice
 * as a 0-based continent (world 0) or country (world 1) on GameManager, even when the choice is
 * unchanged. Only a real change removes open location-list and enter-location panels by tag,
 * stores the ID in GlobalConfig, swaps the active image and refreshes a UIWorld on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
    public int world;
    // 0 if the map is main world map
    // 1 if the map is of a continent 
    // 2 if the map is of a country

    public Image[] locations;
    public int currentLocation = 1;

    void Start()
    {

    }

    public void changeLocation(int nextIntLocation)
    {

        if (world == 0)
        {
            Singleton<GameManager>.Instance.continent = nextIntLocation - 1;
        }
        else if (world == 1)
        {
            Singleton<GameManager>.Instance.country = nextIntLocation - 1;
        }

        if (nextIntLocation == currentLocation)
        {
            return;
        }

        GameObject[] panels = GameObject.FindGameObjectsWithTag("LocationsListPanel");
        if (panels.Length > 0)
        {
            foreach (var p in panels)
            {
                Destroy(p);
            }
        }

        GameObject[] pop = GameObject.FindGameObjectsWithTag("EnterLocationPanel");

        if (pop.Length > 0)
        {
            foreach (var p in pop)
            {
                Destroy(p);
            }
        }

        GlobalConfig.Instance.mapLocationID = nextIntLocation;

        // Image indexes are the location minus one: moving from 3 to 2 shows locations[1] and
        // hides locations[2].
        if (currentLocation == 1)
        {
            currentLocation = nextIntLocation;
            locations[0].gameObject.SetActive(false);
            locations[currentLocation - 1].gameObject.SetActive(true);
        }
        else
        {
            locations[nextIntLocation - 1].gameObject.SetActive(true);
            locations[currentLocation - 1].gameObject.SetActive(false);
            currentLocation = nextIntLocation;
        }

        UIWorld ui = GetComponent<UIWorld>();

        if (ui != null)
        {
            ui.Refresh();
        }
    }
}
