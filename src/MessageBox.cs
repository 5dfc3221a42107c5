/*
 * Builds an alert dialog when constructed by instantiating the AlertBox resource prefab under a
 * canvas found by name, then caches its message and button objects. setModalMessage and showModal
 * make it visible, hideModal hides it, and setButtonAction adds a click callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MessageBox
{
    GameObject AlertBoxPrefab;
    GameObject AlertBox;
    GameObject AlertBoxMessage;
    GameObject AlertBoxButton;

    string parentElement;

    public MessageBox(string parent = null)
    {
        if (parent == null || parent == string.Empty)
        {
            parentElement = "LocationCanvas";
        }
        else
        {
            parentElement = parent;
        }

        AlertBoxPrefab = Resources.Load("AlertBox") as GameObject;

        AlertBox = MonoBehaviour.Instantiate(AlertBoxPrefab, Vector3.zero, Quaternion.identity);

        showModal();

        parentElement = "LocationCanvas";
        // Passing false keeps the prefab's local layout relative to the canvas.
        AlertBox.transform.SetParent(GameObject.Find(parentElement).transform, false);
        // These lookups search the whole scene by name, so with several alert boxes present they
        // may find another instance's children.
        AlertBoxMessage = GameObject.Find("AlertboxMessage");
        AlertBoxButton = GameObject.Find("AlertPanel/Button");

        setModalMessage("changing text");

        
    }

    public void setButtonAction(UnityEngine.Events.UnityAction callback)
    {
        Button b = AlertBoxButton.GetComponent<Button>();

        // Each call adds one more listener, so calling it twice runs both callbacks on a single
        // click.
        b.onClick.AddListener(() =>
        {
            callback();
        });
    }

    public void setModalMessage(string message)
    {
        showModal();
        AlertBoxMessage.GetComponent<Text>().text = message;
    }

    public void showModal()
    {
        AlertBox.SetActive(true);
    }

    public void hideModal()
    {
        AlertBox.SetActive(false);
    }



    private void Update()
    {
        
    }
}
