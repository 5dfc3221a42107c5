/*
 * Holds UI references for one hired-miner row, plus private links to its list item, its owning
 * scroll list and related panel objects.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;

public class HiredMinersScrollListItemButton : MonoBehaviour
{

    public Button button;
    public Image minerImage;
    public Text nameLabel;
    public Text miningTime;

    private HiredMinersScrollListItem item;
    private HiredMinersScrollList scrollList;
    private GameObject upgradeListPrefab;
    private GameObject statsOfMinersPanel;
    private GameObject placeMinerPanel;
}
