/*
 * Controls the world map screen. Refresh colours each configured pin from its location's state and
 * labels it with rank, city and cost: red when not purchased, yellow when purchased with a miner
 * there ready to collect, green otherwise. EnterLocation loads a purchased location or opens a
 * purchase popup for it, keeping at most one popup alive. The static current-location fields
 * outlive the component, and Start replays them into the three WorldMap instances.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

public class UIWorld : MonoBehaviour
{

    public static int mainMapCurrentLocation = 1; // global static variable so that when this script is reloaded works as if its called from a persistant object
    public static int northAmericaMapCurrentLocation = 1;
    public static int europeMapCurrentLocation = 1;

    public WorldMap mainMap;
    public WorldMap northAmericaMap;
    public WorldMap europeMap;

    [SerializeField] private UILocationPopup locationPopupPrefab;

    [SerializeField] private Sprite greenPinSprite;
    [SerializeField] private Sprite redPinSprite;
    [SerializeField] private Sprite yellowPinSprite;
    [SerializeField] private PinInfo[] pinInfos;

    private UILocationPopup lastLocationPopup;

    /// <summary>
    /// Refresh runs before the maps are restored. Each changeLocation that actually moves a map can
    /// run Refresh again when that WorldMap shares its object with a UIWorld.
    /// </summary>
    void Start()
    {
        Refresh();

        //Added to ensure WorldMaps Take of where we were last time.
        mainMap.changeLocation(mainMapCurrentLocation);
        northAmericaMap.changeLocation(northAmericaMapCurrentLocation);
        europeMap.changeLocation(europeMapCurrentLocation);
    }

    /// <summary>
    /// Any earlier popup is destroyed first, whichever branch follows.
    /// </summary>
    public void EnterLocation(int rank)
    {
        if (lastLocationPopup)
        {
            Destroy(lastLocationPopup.gameObject);
            lastLocationPopup = null;
        }

        // rank is cast to byte, so values above 255 wrap: 257 becomes 1.
        Location location = Singleton<LocationManager>.Instance.GetLocationByRank((byte)rank);
        if (location.purchased)
        {
            Singleton<LocationManager>.Instance.LoadLocation((byte)rank);
        }
        else
        {
            lastLocationPopup = Instantiate(locationPopupPrefab, Vector3.zero, transform.rotation);
            lastLocationPopup.transform.SetParent(transform, false);
            lastLocationPopup.transform.localScale = Vector3.one;
            lastLocationPopup.Init(location);
        }
    }

    public void Refresh()
    {
        foreach (var info in pinInfos)
        {
            var location = Singleton<LocationManager>.Instance.GetLocationByRank((byte)info.rank);
            // readyToCollect is written onto the Location object itself. A miner counts when its
            // location string equals the rank as text, so rank 3 matches "3".
            location.readyToCollect = Singleton<MinerManager>.Instance.miners.Values.Any(x => x.location == location.rank.ToString() && x.IsCollectAvailable());
            if (location.purchased)
            {
                if (location.readyToCollect)
                {
                    info.pinImage.sprite = yellowPinSprite;
                }
                else
                {
                    info.pinImage.sprite = greenPinSprite;
                }
            }
            else
            {
                info.pinImage.sprite = redPinSprite;
            }

            // The label is the first Text under the pin image's parent. The "n2" format shows a
            // cost of 1500 as 1,500.00 under an English culture.
            info.pinImage.transform.parent.GetComponentInChildren<Text>().text = location.rank + "." + location.City +
            Environment.NewLine + "Cost: " + location.cost.ToString("n2");
        }
    }
}

/// <summary>
/// Pairs a location rank with the pin image that Refresh colours; the label is found under the
/// image's parent.
/// </summary>
[Serializable]
public struct PinInfo
{
    public int rank;
    public Image pinImage;
}
