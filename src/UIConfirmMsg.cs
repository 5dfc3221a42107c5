/*
 * Acts as a yes/no dialog. Init stores a callback and message, and Ok or Cancel passes true or
 * false to that callback, if set, then hides the dialog.
 */
using BestHTTP.SocketIO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmMsg : MonoBehaviour {

    [SerializeField]
    private Text msgTxt;

    private Action<bool> dialogResultAction;

    public void Init(Action<bool> dialogResult, string msg)
    {
        dialogResultAction = dialogResult;
        msgTxt.text = msg;
    }

    public void Ok()
    {
       dialogResultAction?.Invoke(true);
        gameObject.SetActive(false);
    }

    public void Cancel()
    {
        dialogResultAction?.Invoke(false);
        gameObject.SetActive(false); 
    }
}
