/*
 * Shows an error text. Ok destroys the whole popup object rather than hiding it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIErrorPopup : MonoBehaviour {

    [SerializeField]
    private Text msgTxt;

    public void SetError(string error)
    {
        msgTxt.text = error;
    }

    public void Ok()
    {
        Destroy(gameObject);
    }

}
