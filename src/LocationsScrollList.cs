using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one ListItemButton for each Location in itemList.
/// </summary>
public class LocationsScrollList : MonoBehaviour
{
    public List<Location> itemList;                                             // List to add Items to.
    public Transform contentPanel;


    // Initialise variables and refresh the UI. 
    void Start()
    {

        // The list is emptied on Start, so only items added later ever get buttons.
        itemList.Clear();                       // Clear the list of Items each time.


        RefreshDisplay();   // Update list.
    }

    // Add the buttons. 
    public void RefreshDisplay()
    {
        // Existing buttons are kept, so calling this twice without clear shows each item twice.
        AddButtons();
    }


    // Instantiate the ListItemButton Prefab and pass the relevant ListItemButton the Item and a reference.
    private void AddButtons()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Location item = itemList[i];

            // The prefab is loaded again on every pass of the loop.
            GameObject btnPrefab = Resources.Load("Map/ListItemButton") as GameObject;

            GameObject newObj = Instantiate(btnPrefab, btnPrefab.transform.position, btnPrefab.transform.rotation); // Instantiate the ListItemButton Prefab.
            newObj.transform.SetParent(this.gameObject.transform, false);       // Parent the Prefab to this list. 

            newObj.transform.localScale = Vector3.one;
            newObj.SetActive(true);

            ListItemButton itemButton = newObj.GetComponent<ListItemButton>();  // Store the ListItemButton          

            itemButton.Setup(item, this);

        }
    }

    public void clear()
    {
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            itemList.RemoveAt(i);
        }

        // DestroyImmediate detaches the child at once, so childCount drops and index 0 is always
        // the next child.
        while (contentPanel.childCount > 0)
        {
            DestroyImmediate(contentPanel.GetChild(0).gameObject);
        }
    }
}
