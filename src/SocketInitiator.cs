using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BestHTTP.SocketIO;
using SimpleJSON;

/// <summary>
/// ServerConnect scene: opens the game socket, authenticates with the session token and loads the Map once
/// every manager reports ready. A refused token shows the server's message on the error scene.
/// </summary>
public class SocketInitiator : MonoBehaviour
{
    public static string authenticationErrorMessage;
    bool authenticated;

    void Start()
    {
        // A socket left from an earlier attempt is closed so its replies stop.
        if (GlobalConfig.Instance.mySocket != null) GlobalConfig.Instance.mySocket.Close();
        GlobalConfig.Instance.mySocket = new SocketManager(new Uri(GlobalConfig.Instance.SOCKET_SERVER_URI));
        // The managers register their handlers before anything is emitted.
        GameManager.Instance.SocketReady();
        GlobalConfig.Instance.mySocket.Socket.On("connect", OnConnected);
        GlobalConfig.Instance.mySocket.Socket.On("authenticated", OnAuthenticated);
        GlobalConfig.Instance.mySocket.Socket.On("unauthorized", OnUnauthorized);
        GlobalConfig.Instance.mySocket.Socket.On("disconnect", OnDisconnected);
    }

    void Update()
    {
        if (authenticated && GameManager.Instance.Ready)
        {
            authenticated = false;
            SceneManager.LoadScene("Map");
        }
    }

    void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("token", GlobalConfig.Instance.sessionToken);
        socket.Emit("authenticate", data);
    }

    void OnAuthenticated(Socket socket, Packet packet, params object[] args)
    {
        GameManager.Instance.SocketAuthenticated();
        authenticated = true;
    }

    void OnUnauthorized(Socket socket, Packet packet, params object[] args)
    {
        authenticationErrorMessage = JSON.Parse(args[0].ToString())["message"].Value;
        SceneManager.LoadScene("ServerConnectionError");
    }

    void OnDisconnected(Socket socket, Packet packet, params object[] args)
    {
        GameManager.Instance.SocketDisconnected();
    }
}
