using UnityEngine;
using UnityEngine.UI;

public class ListItemButton : MonoBehaviour
{
    public Button button;											// Reference to the Button component.
    public Text nameLabel;											// Reference to the Text component that will display the name of the Item. 
    public Image iconImage;											// Reference to the Image component that will display the Image associated with the Item


    private Location item;											// Store the Item associated with this ListItemButton.
    private LocationsScrollList locationsScrollList;								// Store a reference to the LocationsScrollList - so this class knows where it was instantiated.

                                                                    // Setup the new button.
    public void Setup(Location currentItem, LocationsScrollList currentScrollList)
    {
        // The Item associated to display.
        item = currentItem;
        // Reference to the relevant scroll list.
        locationsScrollList = currentScrollList;
        nameLabel.text = item.City;
        // Set the button event.
        button.onClick.AddListener(() =>     // set the button event
        {
            // Each click spawns a new EnterLocationPanel. This requires an object named
            // WorldCanvas to exist in the scene.
            GameObject enterLocationPrefab = Resources.Load("EnterLocationPanel") as GameObject;
            GameObject newObj = Instantiate(enterLocationPrefab, enterLocationPrefab.transform.position, enterLocationPrefab.transform.rotation); 
            // Passing false keeps the prefab's local position instead of its world position.
            newObj.transform.SetParent(GameObject.Find("WorldCanvas").transform, false);
            newObj.transform.localScale = Vector3.one;
            newObj.SetActive(true);

            EnterLocationPanel enterLocationPanel = newObj.GetComponent<EnterLocationPanel>();
            // The lambda captures item, so each button opens the panel for its own location.
            enterLocationPanel.setItem(item);
        });


    }


}
