/*
 * Asks whether to leave the current location. Exit loads the Map scene, and Cancel closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIExitLocationPanel : MonoBehaviour {

    private void OnEnable()
    {
        // When already in the Map scene, enabling steps a map that sits above location 1 back to
        // 1, checking Europe before North America before the main map, and then closes this panel
        // at once.
        if (SceneManager.GetActiveScene().name == "Map")
        {
            UIWorld world = FindObjectOfType<UIWorld>();
            if (world.mainMap.currentLocation > 1)
            {
                if (world.europeMap.currentLocation > 1)
                {
                    world.europeMap.changeLocation(1);
                }
                else if (world.northAmericaMap.currentLocation > 1)
                {
                    world.northAmericaMap.changeLocation(1);
                }
                else
                {
                    world.mainMap.changeLocation(1);
                }
            }
            FindObjectOfType<UILocationPanel>().SwitchPanel(-1);
        }
    }

    public void Exit()
    {
        SceneManager.LoadScene("Map");
    }

    public void Cancel()
    {
        FindObjectOfType<UILocationPanel>().SwitchPanel(-1);
    }
}
