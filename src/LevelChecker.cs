/*
 * A singleton created lazily. On CheckLevel it instantiates the desktop location canvas, resets
 * UIManager's sentCoroutine flag and asks the socket server for scene stats using the session
 * token. The reply handler only logs the packet and the payload. mobile builds the same canvas
 * from a mobile prefab and gives it the same name, so a lookup of LocationCanvas by name finds
 * whichever variant exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;

public class LevelChecker : MonoBehaviour
{
    private static LevelChecker instance;

    public LevelChecker() { }

    public static LevelChecker Instance
    {
        get
        {
            return instance ?? (instance = new GameObject("LevelChecker")
                          .AddComponent<LevelChecker>());
        }
    }

    void OnSceneStats(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log(packet.ToString());
        Debug.Log(args[0].ToString());
    }

    public void CheckLevel()
    {
        Scene scene = SceneManager.GetActiveScene();
        desktop();

        Singleton<UIManager>.Instance.sentCoroutine = false;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("token", GlobalConfig.Instance.sessionToken);
        // A failed emit is logged with this object as context and does not stop the handler
        // registration below.
        try
        {
            GlobalConfig.Instance.mySocket.Socket.Emit("game:sceneStats",data);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message, this);
        }

        // Calling Off before On leaves a single subscription when CheckLevel runs more than once.
        // The handler is attached after the request has been emitted.
        GlobalConfig.Instance.mySocket.Socket.Off("game:sceneStats", this.OnSceneStats);
        GlobalConfig.Instance.mySocket.Socket.On("game:sceneStats", this.OnSceneStats);
    }

    private void desktop()
    {
        GameObject canvasPrefab = Resources.Load("LocationCanvas") as GameObject;
        // Each call instantiates another canvas, and all of them share the name LocationCanvas.
        GameObject Copy = Instantiate(canvasPrefab, Vector3.zero, Quaternion.identity);
        Copy.name = "LocationCanvas";
    }

    private void mobile()
    {
        GameObject canvasPrefab = Resources.Load("LocationCanvas_Mobile") as GameObject;
        GameObject Copy = Instantiate(canvasPrefab, Vector3.zero, Quaternion.identity);
        Copy.name = "LocationCanvas";
    }
}
