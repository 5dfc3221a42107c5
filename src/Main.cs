/*
 * Writes the text body of an HTTP response to the log when the download callback fires.
 */
using BestHTTP;

using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    public Main()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    private void OnMinerPricesDownloaded(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log(response.DataAsText);
    }
}
