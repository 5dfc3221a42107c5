/*
 * Keeps the client's miner state in step with the server over a Socket.IO connection.
 * SocketAuthenticated registers the purchase listener and requests the hired-miner list.
 * OnReceivedHiredMiners rebuilds miners from the reply when its cache id changes, then calls
 * LoadMiners to spawn, update or remove scene models, refreshes the location panel and raises
 * OnMinerListRefreshed. Update emits a calculate request about every five seconds. Command methods
 * such as hire, collect, add hours and cancel each emit a string-keyed payload, and some register
 * a reply handler.
 */
using Action = System.Action;

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using SimpleJSON;

public class MinerManager : Singleton<MinerManager>
{


    /// <summary>
    /// Keyed by each spot's ID. AddMineSpots fills it.
    /// </summary>
    public Dictionary<int, MineSpotScript> mineSpots = new Dictionary<int, MineSpotScript>();
    /// <summary>
    /// Spawned scene models that are currently shown, keyed by miner _id. LoadMiners keeps this in
    /// step with miners.
    /// </summary>
    public Dictionary<string, MinerModel> minerModels = new Dictionary<string, MinerModel>();
    /// <summary>
    /// Miner data keyed by _id. It is cleared and refilled whenever a hired-miner list with a new
    /// cache id arrives.
    /// </summary>
    public Dictionary<string, MinerStats> miners = new Dictionary<string, MinerStats>();

    public MinerStats selectedMiner { get; set; }
    public const int minerLayerMask = 8;
    public const float calculateInterval = 5;//How often we calculate the miner's mining state
    /// <summary>
    /// Seconds left until the next Calculate. It starts at 0, so the first Update calls Calculate
    /// at once.
    /// </summary>
    private float timeLeft;
    [HideInInspector]
    public bool ready;

    public event Action OnMinerListRefreshed; 
    protected override void Awake()
    {
        base.Awake();
    }

    
    public void SocketAuthenticated(){
        GlobalConfig.Instance.mySocket.Socket.On("player:onJalnelixMinerPurchased" , OnJalnelixMinerPurchased);
        Instance.GetHiredMinersFromServer();
    }

    protected void Update()
    {
        Singleton<GameManager>.Instance.notifications.Clear();
        // After a call, timeLeft resets to 5 and drops by each frame's time. The frame that pushes
        // it to zero or below only subtracts, so the next call comes on the following frame, a
        // little over five seconds later.
        if (timeLeft <= 0)
        {
            timeLeft = calculateInterval;
            Calculate();
        }
        else
        {
            timeLeft -= Time.deltaTime;
        }

    }

    public MinerStats GetMinerInSpot(int spotID)
    {
        // First throws InvalidOperationException when no unavailable miner in the last loaded
        // location sits on this spot. Location and spot are compared as strings.
        return Singleton<MinerManager>.Instance.miners.Values.Where(x => x.location == Singleton<LocationManager>.Instance.LastLoadedLocation.rank.ToString()
                                                && x.minespot == spotID.ToString() && ! x.isAvailable).First();

    }
    public void AddMineSpots(GameObject[] spots)
    {
        // Add throws ArgumentException if two spots share an ID.
        mineSpots.Clear();
        foreach(GameObject spot in spots)
        {
            mineSpots.Add(spot.GetComponent<MineSpotScript>().ID, spot.GetComponent<MineSpotScript>());
        }
    }

    public void LoadMiners(int locationRank, GameObject[] spots)
    {
        // Mark and sweep: every model is marked checking, each one matched to a current miner is
        // unmarked, and whatever stays marked is removed below.
        foreach ( KeyValuePair<string, MinerModel> minerModel in (minerModels)) { 
            minerModel.Value.checking = true;
        }

        // Only miners at this location rank that are not available are placed.
        foreach (KeyValuePair<string, MinerStats>  Currentminer in Singleton<MinerManager>.Instance.miners.Where(x => x.Value.location == locationRank.ToString() && !x.Value.isAvailable ))
        {
            if (minerModels.ContainsKey(Currentminer.Key))
            {
                minerModels[Currentminer.Key].miner = Currentminer.Value;
                minerModels[Currentminer.Key].checking = false;
            }else {
                // New models are spawned at, and parented to, the spot at index minespot. Oaks
                // miners use the "Jalnelix Miner" resource and all others use "Miner". int.Parse
                // throws on a non-numeric minespot.
                GameObject newminer = (GameObject)Instantiate(Currentminer.Value.Type_ == MinerType.Oaks ? Resources.Load("Jalnelix Miner") :  Resources.Load("Miner"),spots[int.Parse(Currentminer.Value.minespot)].transform.position,Quaternion.identity, spots[int.Parse(Currentminer.Value.minespot)].transform);
                MinerModel newmineobj = newminer.GetComponent<MinerModel>();
                newmineobj.miner = Currentminer.Value;
                newmineobj.checking = false;
                // The new miner's spot is marked occupied, and it is released again when the model
                // is swept below.
                spots[int.Parse(Currentminer.Value.minespot)].GetComponent<MineSpotScript>().available = false; 
                minerModels.Add(Currentminer.Key, newmineobj);
            }


        }

        // ToArray takes a snapshot because the loop removes entries from minerModels, and removing
        // while enumerating the live query would throw.
        foreach (KeyValuePair<string, MinerModel> absentMinerModel in minerModels.Where(x => x.Value.checking).ToArray() )
        {
            // The spot to free is found through the minespot stored on the model's last known
            // miner.
            GameObject spot = spots[int.Parse(absentMinerModel.Value.miner.minespot)];
            spot.GetComponent<MineSpotScript>().available = true;

            minerModels.Remove(absentMinerModel.Key);
            Destroy(absentMinerModel.Value.gameObject);
            // The open popup closes once for each removed model.
            Singleton<UIManager>.Instance.CloseMinerPopup();
        }
    }

    public void Calculate()
    {
        // Nothing is sent until the game reports it is authenticated.
        if (Singleton<GameManager>.Instance.Authenticated)
        {
            GlobalConfig.Instance.mySocket.Socket.Emit("miner:calculate");
        }
    }

    public void HireMiner(string name,byte rank,int hours)
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj.Add("minerName",name);
        obj.Add("hireDuration", hours.ToString());
        // The hire request always sends the Gold type, whatever the arguments are.
        obj.Add("minerType", ((int)MinerType.Gold).ToString());
        obj.Add("minerRank", rank.ToString());

        // Off before On means repeated hires leave one handler registered for the reply.
        GlobalConfig.Instance.mySocket.Socket.Off("miner:hired", OnMinerHired);
        GlobalConfig.Instance.mySocket.Socket.On("miner:hired" , OnMinerHired);
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:hire", obj);
    }

    void OnMinerHired(Socket socket,Packet packet,params object[] args )
    {
        // The reply's first argument is parsed as JSON and read for miner.name and miner.rank.
        JSONNode data = JSON.Parse(args[0].ToString());
        Singleton<UIManager>.Instance.locationPanel.ShowError(
                                                string.Format("You have bought miner {0} and he can be placed on any location up to level {1}",
                                                                data["miner"]["name"].Value,data["miner"]["rank"].AsInt));
    }
    public void AddHoursToMiner(string minerID, int hours)
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj.Add("minerID", minerID);
        obj.Add("hireDuration", hours.ToString());
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:addHours", obj);
    }

    public void StartMining(string minerID,int spotID, int hoursToAssign)
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj.Add("hiredMinerID", minerID);
        obj.Add("mineSpot", spotID.ToString() );
        obj.Add("hoursToAssign", hoursToAssign.ToString());
        obj.Add("locationID", Singleton<LocationManager>.Instance.LastLoadedLocation.rank.ToString());

        GlobalConfig.Instance.mySocket.Socket.Emit("miner:assignToMinespot", obj);
        // The reply handler is swapped after the emit and stays registered as a single handler.
        GlobalConfig.Instance.mySocket.Socket.Off("miner:assignToMinespot", OnMinerPlacesOnMinespot);
        GlobalConfig.Instance.mySocket.Socket.On("miner:assignToMinespot", OnMinerPlacesOnMinespot);
    }

    void OnMinerPlacesOnMinespot(Socket socket, Packet packet, params object[] args)
    {
        JSONNode data = JSON.Parse(args[0].ToString());
        
        if( data["assigned"].AsBool == true )
        {
        }
    }

    public void Collect(MinerStats miner)
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj.Add("hiredMinerID", miner._id);
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:collect", obj);
    }

    public void StopMining(MinerStats miner)
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        // The cancel payload uses the key minerId, while collect uses hiredMinerID.
        obj.Add("minerId", miner._id);
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:cancel", obj);
    }

    public void CollectAll()
    {
        // collectAll sends an empty payload.
        Dictionary<string, string> obj = new Dictionary<string, string>(); 
        GlobalConfig.Instance.mySocket.Socket.Off("miner:collectAll", OnCollectAll);
        GlobalConfig.Instance.mySocket.Socket.On("miner:collectAll", OnCollectAll);
        GlobalConfig.Instance.mySocket.Socket.Emit("miner:collectAll" , obj);
    }


    public void OnCollectAll(Socket socket, Packet packet, params object[] args)
    {
        JSONNode data = JSON.Parse(args[0].ToString());
        bool success = data["success"].AsBool;
        // A message appears only on success. Otherwise nothing is shown.
        if (success)
        {
            Singleton<UIManager>.Instance.locationPanel.ShowError("You've collected everything!");
        }
    }

    /// <summary>
    /// Because this is static, it persists across instances and scene loads. It starts as null, so
    /// the first list received is always applied.
    /// </summary>
    private static string minerListCachedId = null;


    public void GetHiredMinersFromServer()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        GlobalConfig.Instance.mySocket.Socket.Emit("player:hiredMiners" , data);
        GlobalConfig.Instance.mySocket.Socket.On("player:hiredMiners", OnReceivedHiredMiners);
    }

    void OnReceivedHiredMiners(Socket socket, Packet packet, params object[] args)
    {
        // ready is set before the cache check, so it becomes true even when an unchanged list is
        // skipped.
        this.ready = true;

        JSONNode data = JSON.Parse(args[0].ToString());

        string cacheID = data["MinerListCasheId"];
        // A reply whose MinerListCasheId matches the last one processed returns here, so the
        // miners, models and UI stay as they were.
        if (cacheID != minerListCachedId)
        { 
            minerListCachedId = cacheID;
        }
        else
        {
            return;
        }


        // The count comes from the SimpleJSON tree, while the miner objects come from JsonUtility
        // reading the same text, so index i refers to the same entry in both.
        int miner_count = data["miners"].Count;
        miners.Clear();

        
        HiredMinerResponseModel minerData = (HiredMinerResponseModel)JsonUtility.FromJson(args[0].ToString(), typeof(HiredMinerResponseModel));
        for (int i = 0; i < miner_count; i++)
        {

            MinerStats miner = minerData.miners[i];
            // Add throws if the reply holds a duplicate _id.
            miners.Add(miner._id, miner);
            
        }

        SceneStats stats = GameManager.Instance.sceneStats;

        // Models are rebuilt only when scene stats exist, using the last loaded location's rank
        // and that scene's location spots.
        if (stats != null)
        {
            LoadMiners(Singleton<LocationManager>.Instance.LastLoadedLocation.rank, stats.locations);
        }

        UILocationPanel uiLocation = UIManager.Instance.locationPanel;
        // Unity's bool check is false for a destroyed panel as well as for null.
        if (uiLocation)
        {
            uiLocation.RefreshLists();
        }

        // The event fires last, after the miner data, models and lists are all updated.
        if (OnMinerListRefreshed != null)
        {
            OnMinerListRefreshed();
        }
    }

    void OnJalnelixMinerPurchased(Socket socket , Packet packet , params object[] args){
        JSONNode data = JSON.Parse(args[0].ToString());
        if(data["success"].AsBool)
        {
            string minername = data["miner"]["name"].Value;
            // The format "n3" prints three decimals with group separators; for example, 1234.5
            // becomes "1,234.500" in a culture that groups with commas.
            Singleton<UIManager>.Instance.locationPanel.ShowError("congratulations " + Singleton<GameManager>.Instance.firstName + " !!! You have bought contract miner " + minername + " for "  + data["miner"]["user_product_id"]["contractPrice"].AsFloat.ToString("n3") + " UVOs");
        }
    }
    
    
}
