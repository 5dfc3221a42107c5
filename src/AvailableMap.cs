using UnityEngine;

public class AvailableMap : MonoBehaviour
{
    public string ID;
    public bool active;
    // Start is called before the first frame update
    void Start()
    {
        // Inactive maps are greyed out and made unclickable once, at start.
        if (!active)
        {
            this.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
            this.gameObject.GetComponent<UnityEngine.UI.Image>().color = Color.grey;
        }
    }
}
