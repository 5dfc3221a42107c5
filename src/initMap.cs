/*
 * On Awake, runs CheckLevel on LevelChecker's shared instance, which is created on first use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;

public class initMap : MonoBehaviour
{
    void Awake()
    {
        LevelChecker.Instance.CheckLevel();
    }

    void Start()
    {
    }
}
