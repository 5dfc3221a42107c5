/*
 * Toggles a placement panel on request, and each frame forces it closed whenever the MenuButton on
 * the same object has a panel other than Global open.
 */
using UnityEngine;

public class PlaceMinerPanel : MonoBehaviour
{
    public GameObject Panel;

    public MessageBox m;


   

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<MenuButton>().curPanel != MenuButton.Panel.Global && Panel.activeSelf)
        {
            Panel.SetActive(false);
        }
    }

    public void showPanel()
    {
        Panel.SetActive(!Panel.activeSelf);
    }

}
