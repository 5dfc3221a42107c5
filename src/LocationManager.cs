/*
 * Keeps the list of game locations sent by the server and loads a location's scene. SocketReady
 * registers the list and enter handlers, SocketAuthenticated requests the list, and OnLocations
 * rebuilds the array and notifies listeners. BuyLocation asks the server to enter a location. An
 * allowed reply sets the UIWorld map indices and loads the scene, and every reply fetches the list
 * again. Flags and map indices come from serialized inspector tables matched by name.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Location
{
    public string sceneName, Continent, Country, City;
    public int rank;
    public float cost, goldPerTurn;
    public bool purchased, readyToCollect;
}

[System.Serializable]
public class LocationFlags
{
    public string Country;
    public Sprite Flag;
}

[System.Serializable]
public class MapLocationIndex
{
    public string Name;
    public int Index;
}

public class LocationManager : Singleton<LocationManager>
{
    [SerializeField] LocationFlags[] locationFlags;
    [SerializeField] MapLocationIndex[] continentIndices;
    [SerializeField] MapLocationIndex[] countryIndicies;
    public Location[] locations;
    public byte lastLoadedLocationRank;
    public event System.Action OnLocationListRefreshed;

    bool receivedLocations = false;

    public bool Ready
    {
        get { return receivedLocations; }
    }

    public Location LastLoadedLocation
    {
        get
        {
            // Returns null when no location has that rank, unlike GetLocationByRank, which throws.
            return locations.FirstOrDefault(x => x.rank == lastLoadedLocationRank);
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }

    public void SocketReady()
    {
        GlobalConfig.Instance.mySocket.Socket.On("player:locations", OnLocations);
        GlobalConfig.Instance.mySocket.Socket.On("player:enterLocation", OnBuyLocationResponse);
    }
    public void SocketAuthenticated()
    {
        GetLocations();
    }

    public void LoadLocation(byte locationRank)
    {
        lastLoadedLocationRank = locationRank;
        Location location = GetLocationByRank(locationRank);
        SetMapIndices(location);
        // Map indices are written to UIWorld's static fields before the scene load, and static
        // fields survive the load.
        SceneManager.LoadScene(location.sceneName);
    }



    public void GetLocations()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("player:locations");
    }

    void OnLocations(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        var itemList = jsonResponse["locations"];
        // The whole array is replaced on each reply. readyToCollect is not read from the reply and
        // keeps its default of false.
        locations = new Location[itemList.Count];
        for (int i = 0; i < itemList.Count; i++)
        {
            locations[i] = new Location();
            locations[i].sceneName = itemList[i]["name"];
            locations[i].Continent = itemList[i]["continent_id"]["name"];
            locations[i].Country = itemList[i]["country_id"]["name"];
            locations[i].City = itemList[i]["city_id"]["name"];
            locations[i].rank = itemList[i]["rank"].AsInt;
            locations[i].cost = itemList[i]["cost"].AsFloat;
            locations[i].goldPerTurn = itemList[i]["goldperturn"].AsFloat;
            locations[i].purchased = itemList[i]["IsPurchased"].AsBool;
        }

        // Listeners run before receivedLocations is set, so on the first reply Ready is still
        // false inside their callback.
        if (OnLocationListRefreshed!=null)
        {
            OnLocationListRefreshed();
        }

        receivedLocations = true;
    }

    void OnBuyLocationResponse(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        if (jsonResponse["allowEnter"].AsBool)
        {
            LoadLocation((byte)jsonResponse["locationRank"].AsInt);
        }

        // The list is fetched again whether or not entry was allowed, so the purchase state comes
        // back from the server.
        GetLocations();
    }

    public Location GetLocationByRank(byte rank)
    {
        Location loc = locations.FirstOrDefault(x => x.rank == rank);
        if (loc == null)
            throw new System.Exception("Couldn't find a location for rank : " + rank);
        return loc;
    }
    public void BuyLocation(Location location)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("locationRank", location.rank.ToString());
        // The rank is sent as a string under locationRank, and the answer arrives through
        // OnBuyLocationResponse.
        GlobalConfig.Instance.mySocket.Socket.Emit("player:enterLocation", data);
    }

    public Sprite GetFlag(string country)
    {
        // Matching trims and lowercases both names, so " France" and "france" match. First throws
        // InvalidOperationException when no entry matches.
        return locationFlags.First(x => x.Country.Trim().ToLower() == country.Trim().ToLower()).Flag;
    }

    public void SetMapIndices(Location location)
    {
        // Stored indices are one-based: a table entry with Index 0 is written as 1. First throws
        // if the continent or country name is missing from its table.
        UIWorld.mainMapCurrentLocation = continentIndices.First(x => x.Name == location.Continent).Index + 1;
        UIWorld.europeMapCurrentLocation = countryIndicies.First(x => x.Name == location.Country).Index + 1;
        UIWorld.northAmericaMapCurrentLocation = countryIndicies.First(x => x.Name == location.Country).Index + 1;
    }
}
