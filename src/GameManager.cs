/*
 * Holds the player's balances, name, buyer and miner-rank lists and a running server clock, all
 * filled from socket.io replies. SocketReady registers a handler for each event, and
 * SocketAuthenticated then emits the matching requests. Each handler parses its JSON reply, stores
 * the values and sets its received flag. Ready turns true only when all six flags are set and the
 * miner and location managers report ready. Update advances the server clock locally between
 * syncs, and OnMoneyChange keeps the balances current after the first load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO;

public class GameManager : Singleton<GameManager>
{
    public SceneStats sceneStats;
    public GameObject selectedSpot;
    public int continent;
    public int country;
    public float greenGold;
    public float cash;
    public float jalnelix;
    public string firstName;
    public string lastName;
    float uvoRate;
    double serverTime;
    bool authenticated;
    bool receivedSettings = false;
    bool receivedBuyers = false;
    bool receivedMinerRanks = false;
    bool receivedPlayerWorld = false;
    bool receivedServerTime = false;
    bool receivedUVOTokenPrice = false;
    public List<BuyerPrice> Buyers;
    public List<MinerRank> MinerRanks;
    public List<NotificationMessage> notifications = new List<NotificationMessage>();
    public bool Authenticated { get { return authenticated; } }
    public double CurrentServerTime { get { return serverTime; } }
    public bool Ready
    {
        // Uses non-short-circuit & so every operand, including both other managers' Instance
        // lookups, is evaluated on each read.
        get { return receivedSettings & receivedUVOTokenPrice & receivedServerTime & receivedPlayerWorld & receivedBuyers & receivedMinerRanks & MinerManager.Instance.ready & LocationManager.Instance.Ready; }
    }

    /// <summary>
    /// uvoRate is a percentage: an amount of 200 at a rate of 5 gives 200 * 5 / 100 = 10.
    /// </summary>
    public float GetUVOWorth(float amount)
    {
        return (amount * uvoRate) / 100;
    }
    void Start()
    {
        // Keeps Update, and with it the server clock, running while the application is not
        // focused.
        Application.runInBackground = true;
    }

    void Update()
    {
        // Unscaled time keeps the clock advancing at real speed whatever Time.timeScale is, until
        // the next server reply overwrites it.
        serverTime += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Handlers are registered here, before SocketAuthenticated sends the requests, so that each
    /// reply finds its listener.
    /// </summary>
    public void SocketReady()
    {
        GlobalConfig.Instance.mySocket.Socket.On("game:GetGameSettings", OnGameSettings);
        GlobalConfig.Instance.mySocket.Socket.On("player:moneyChange", OnMoneyChange);
        GlobalConfig.Instance.mySocket.Socket.On("game:message", OnGameMessage);
        GlobalConfig.Instance.mySocket.Socket.On("user:buyerPrice", OnGetBuyers);
        GlobalConfig.Instance.mySocket.Socket.On("miner:minerRank", OnGetMinerRanks);
        GlobalConfig.Instance.mySocket.Socket.On("game:gameWorld", OnWorldResponse);
        GlobalConfig.Instance.mySocket.Socket.On("server:currentTime", OnServerTime);
        GlobalConfig.Instance.mySocket.Socket.On("player:getUVOTokenPercent", OnUVOTokenRate);
        LocationManager.Instance.SocketReady();
    }

    public void SocketAuthenticated()
    {
        // Each request below gets its reply through the handler for the same event name, and that
        // handler sets one of the Ready flags.
        authenticated = true;
        GetSettings();
        GetUVOTokenPrice();
        GetServerTime();
        GetPlayerWorld();
        GetBuyers();
        GetMinerRanks();
        MinerManager.Instance.SocketAuthenticated();
        LocationManager.Instance.SocketAuthenticated();
    }

    public void SocketDisconnected()
    {
        // Only the authenticated flag drops; received data and the Ready flags stay as they were.
        authenticated = false;
    }


    public void GetBuyers()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("user:buyerPrice");
    }
     
    public void GetMinerRanks()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:minerRank");
    }

    public void GetPlayerWorld()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("game:gameWorld");
    }
    public void GetServerTime()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("server:currentTime");
    }

    public void GetUVOTokenPrice()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("player:getUVOTokenPercent");
    }

    public void GetSettings()
    {
        GlobalConfig.Instance.mySocket.Socket.Emit("game:GetGameSettings");
    }

    void OnWorldResponse(Socket socket, Packet packet, params object[] args)
    {
        // Amounts arrive as strings with a decimal point, whatever the player's culture.
        var jsonResponse = JSON.Parse(args[0].ToString());
        cash = float.Parse((string)jsonResponse["user"]["cash"], CultureInfo.InvariantCulture);
        greenGold = float.Parse((string)jsonResponse["user"]["gold"], CultureInfo.InvariantCulture);
        jalnelix = float.Parse((string)jsonResponse["user"]["jalnelix"], CultureInfo.InvariantCulture);
        firstName = jsonResponse["user"]["name"]["first"].Value;
        lastName = jsonResponse["user"]["name"]["last"].Value;
        receivedPlayerWorld = true;
    }

    void OnGetBuyers(Socket socket, Packet packet, params object[] args)
    {
        // Replaces the whole list with the reply's buyerPrice array; JsonUtility fills only fields
        // whose names match BuyersResponseModel.
        Buyers = JsonUtility.FromJson<BuyersResponseModel>(args[0].ToString()).buyerPrice;
        receivedBuyers = true;
    }

    void OnGetMinerRanks(Socket socket, Packet packet, params object[] args)
    {
        MinerRanks = JsonUtility.FromJson<MinerRankResponseModel>(args[0].ToString()).minerRank;
        receivedMinerRanks = true;
    }

    void OnGameMessage(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSONNode.Parse(args[0].ToString());
        // Only failed messages are shown, and only when a UILocationPanel exists in the loaded
        // scene; otherwise the message is dropped.
        if (!jsonResponse["success"].AsBool)
        {
            UILocationPanel locationPanel = FindObjectOfType<UILocationPanel>();
            if (locationPanel)
            {
                locationPanel.ShowError(jsonResponse["message"]);
            }
        }
    }

    void OnMoneyChange(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        // Pushed balance updates use the same invariant-culture string format as the world reply,
        // but they set no Ready flag.
        cash = float.Parse((string)jsonResponse["cash"], CultureInfo.InvariantCulture);
        greenGold = float.Parse((string)jsonResponse["gold"], CultureInfo.InvariantCulture);
        jalnelix = float.Parse((string)jsonResponse["jalnelix"], CultureInfo.InvariantCulture);
    }

    void OnServerTime(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        // Overwrites the locally advanced clock; Update keeps counting on from this value.
        Singleton<GameManager>.Instance.serverTime = System.Convert.ToDouble((string)jsonResponse["currentTime"], CultureInfo.InvariantCulture);
        receivedServerTime = true;
    }

    void OnUVOTokenRate(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        // Game settings also set uvoRate, so whichever of the two replies arrives later decides
        // the rate.
        Singleton<GameManager>.Instance.uvoRate = (float)System.Convert.ToDouble((string)jsonResponse["uvo_token_percent"], CultureInfo.InvariantCulture);
        receivedUVOTokenPrice = true;
    }

    void OnGameSettings(Socket socket, Packet packet, params object[] args)
    {
        var jsonResponse = JSON.Parse(args[0].ToString());
        Singleton<GameManager>.Instance.uvoRate = (float)System.Convert.ToDouble((string)jsonResponse["uvo_token_percent"], CultureInfo.InvariantCulture);
        // Each entry under global has game, key and value fields. An unmatched key is ignored, and
        // value is read as an integer.
        for (int i = 0; i < jsonResponse["global"].Count; i++)
        {
            string game = jsonResponse["global"][i]["game"].Value;

            //Temporary fix.
            if (game != "oakzmining") continue;

            string key = jsonResponse["global"][i]["key"].Value;
            int value = jsonResponse["global"][i]["value"].AsInt;

            if (key == "JalnelixInterval")
            {
                GlobalConfig.jalnelixInterval = value;
            }
            else if (key == "GoldInterval")
            {
                GlobalConfig.goldInterval = value;
            }
            else if (key == "timeScale")
            {
                GlobalConfig.timeScale = value;
            }
        }
        // Set even when no entry matched, in which case the GlobalConfig values keep whatever they
        // held before.
        receivedSettings = true;
    }
    public void Quit()
    {
        Application.Quit();
    }
}

public class NotificationMessage //since many different sends can return multiple messages, it's better if we keep a list
{
    public MinerStats miner;
    /// <summary>
    /// Holds one miner per notification; GameManager collects these in its notifications list.
    /// </summary>
    public NotificationMessage(MinerStats _miner)
    {
        miner = _miner;
    }
}
