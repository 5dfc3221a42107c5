/*
 * Holds the UI references and the selected Location for a panel about entering a location. setItem
 * stores the location. The socket handler parses the JSON payload and logs the packet, the payload
 * and its allowEnter field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP.SocketIO;
using BestHTTP;

using SimpleJSON;

public class EnterLocationPanel : MonoBehaviour
{

    public Text entryFeeLabel;
    public Text travelCostLabel;
    public Text totalCostToEnterLocationLabel;
    public Text locationTypeLabel;

    public Button enterLocationButton;
    public Button cancelEnterButton;
    public Image locationTypeImage;

    private Location item;
    private int actualTravel;
    private int actualEntry;

    // Start is called before the first frame update
    void Start()
    {
    }


    public void setItem(Location _item)
    {
        item = _item;
    }

    void OnGUI()
    {
    }

    private void OnLocationEnter(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("got enter location response");
        Debug.Log(packet.ToString());
        Debug.Log(args[0].ToString());

        // args[0] carries the event's JSON payload as text.
        var jsonResponse = JSON.Parse(args[0].ToString());

        Debug.Log(jsonResponse["allowEnter"]);
    }

}
