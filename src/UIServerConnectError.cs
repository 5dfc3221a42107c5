/*
 * At Start, shows SocketInitiator's static authentication error message in the text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIServerConnectError : MonoBehaviour
{
    [SerializeField] private Text messageTxt;

    void Start()
    {
        messageTxt.text = SocketInitiator.authenticationErrorMessage;
    }
}
