/*
 * Drags mapContent with the left mouse button. A press records the offset between the content and
 * the cursor, and while the button is held the content follows the cursor at that offset.
 */
using UnityEngine;

public class UIMap : MonoBehaviour {
    [SerializeField]
    private GameObject mapContent;
    [SerializeField]
    private UIMapButton[] mapButtons;
    Vector3 offset = Vector3.zero;

    private void Update()
    {
        Vector3 diff;
        diff = mapContent.transform.position;
        if (Input.GetMouseButtonDown(0))
        {
            // For example, content at (100,0) and a click at (40,0) give an offset of (60,0).
            // Moving the cursor to (50,0) then places the content at (110,0).
            offset = diff - Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            diff = Input.mousePosition;
            mapContent.transform.position = diff + offset;

        }
        
    }
}
