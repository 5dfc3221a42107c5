/*
 * Asks the socket server for the locations of the current game, continent and country each time
 * the panel is enabled, then builds a scrollable list panel from the reply. Start loads the list
 * prefab and subscribes to city:locations, and OnDestroy removes the same handler. Unity runs
 * OnEnable before Start, so on the first activation the request goes out before the handler is
 * registered and before the prefab is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;

public class CheckEntryPanel : MonoBehaviour
{
    private GameObject locationsListPanel;

    public CheckEntryPanel()
    {
    }
    
    public void Start()
    {
        locationsListPanel = Resources.Load("Map/LocationsListPanel") as GameObject;
        GlobalConfig.Instance.mySocket.Socket.On("city:locations", OnLocationsForCityLoaded);
    }

    public void OnDestroy()
    {
        GlobalConfig.Instance.mySocket.Socket.Off("city:locations", OnLocationsForCityLoaded);
    }

    public void OnEnable()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("token", GlobalConfig.Instance.sessionToken);
        data.Add("gameID", GlobalConfig.Instance.mapLocationID.ToString());
        data.Add("continent", GameManager.Instance.continent.ToString());
        data.Add("cid", GameManager.Instance.country.ToString());

        // Each enable sends a new request, and each reply creates a new panel instance.
        GlobalConfig.Instance.mySocket.Socket.Emit("city:locations", data);
    }

    private  void OnLocationsForCityLoaded(Socket socket, Packet packet, params object[] args)
    {
        GameObject locationsListPanelObj = Instantiate(locationsListPanel, locationsListPanel.transform.position,
            locationsListPanel.transform.rotation);
        // Passing false keeps the panel's local position, rotation and scale, so it takes its
        // placement from WorldCanvas's space rather than keeping its world values.
        locationsListPanelObj.transform.SetParent(GameObject.Find("WorldCanvas").transform, false);
        locationsListPanelObj.transform.localScale = Vector3.one;
        locationsListPanelObj.SetActive(true);
        GameObject locationsListContent =
            locationsListPanelObj.transform.Find("Scroll View/Viewport/LocationsListContent").gameObject;

        LocationsScrollList locationsScrollList = locationsListContent.GetComponent<LocationsScrollList>();
        
        Debug.Log("got entry and travel costs");
        Debug.Log(packet.ToString());
        Debug.Log(args[0].ToString());

        var jsonResponse = JSON.Parse(args[0].ToString());
        // Each entry's rank is cast to byte and resolved through LocationManager. Results are
        // appended, so they join any items already in itemList.
        int count = jsonResponse["locations"].Count;
        for (int i = 0; i < count; i++)
            locationsScrollList.itemList.Add(LocationManager.Instance.GetLocationByRank((byte)jsonResponse["locations"][i]["rank"].AsInt));

        
        // Called only after every location is added, so the display is rebuilt once from the full
        // list.
        locationsScrollList.RefreshDisplay();
    }
}
