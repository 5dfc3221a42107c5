// The game's scenes, built in code as the scene files would hold them (the scene files are not in the
// repository): objects, the scripts on them, their serialized fields and On Click lists.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Scenes
{
    /// <summary>The location scenes the game server stand-in seeds, by scene name.</summary>
    public static readonly string[] Locations = { "Berlin", "Rome", "Denver" };

    public static void Register()
    {
        StandIn.RegisterScene("MainMenu", MainMenu);
        StandIn.RegisterScene("ServerConnect", ServerConnect);
        StandIn.RegisterScene("ServerConnectionError", ServerConnectionError);
        StandIn.RegisterScene("Map", Map);
        foreach (string name in Locations) StandIn.RegisterScene(name, Location);
        // MainMenu and Map read Prefabs' properties, which exist only after this call.
        Prefabs.Register();
    }

    /// <summary>
    /// Build index 0. The managers kept across scenes stand here, each on its own object, because the login
    /// screen's Quit already calls GameManager.
    /// </summary>
    static void MainMenu()
    {
        Add<GameManager>(Obj("GameManager"));
        Add<MinerManager>(Obj("MinerManager"));
        Add<LocationManager>(Obj("LocationManager"), new
        {
            locationFlags = new[]
            {
                new LocationFlags { Country = "Germany", Flag = Sprite("flag-germany") },
                new LocationFlags { Country = "Italy", Flag = Sprite("flag-italy") },
                new LocationFlags { Country = "USA", Flag = Sprite("flag-usa") },
            },
            continentIndices = new[] { new MapLocationIndex { Name = "Europe", Index = 1 }, new MapLocationIndex { Name = "North America", Index = 2 } },
            countryIndicies = new[]
            {
                new MapLocationIndex { Name = "Germany", Index = 1 }, new MapLocationIndex { Name = "Italy", Index = 2 },
                new MapLocationIndex { Name = "USA", Index = 1 },
            },
        });
        Add<UIManager>(Obj("UIManager"), new { minerPopUpPrefab = Prefabs.GoldMinerPopup, minerPopupJalnelixPrefab = Prefabs.JalnelixMinerPopup });
        GameObject audio = Root("AudioManager");
        Add<AudioManager>(audio, new
        {
            musicSource1 = audio.AddComponent<AudioSource>(),
            musicSource2 = audio.AddComponent<AudioSource>(),
            musicClips = new[] { Clip("music-1", 120), Clip("music-2", 90) },
        });
        // Activated only after every field of AudioManager is set.
        audio.SetActive(true);

        GameObject canvas = Root("Canvas");
        LoginManager login = Add<LoginManager>(canvas);
        Obj("TokenLoginModal", canvas.transform);
        Input("usernameInput", canvas.transform);
        Input("passwordInput", canvas.transform);
        Label("loginResult", canvas.transform);
        Button loginButton = Button("LoginButton", canvas.transform);
        // The handler is passed the login button itself.
        loginButton.onClick.AddPersistentListener<Button>(login.handleLoginPress, loginButton);
        Button quit = Button("QuitButton", canvas.transform, login.Quite);
        quit.interactable = false;
        canvas.SetActive(true);
    }

    static void ServerConnect()
    {
        GameObject root = Root("ServerConnect");
        Add<SocketInitiator>(root);
        Label("Status", root.transform, "Connecting to the game server...");
        root.SetActive(true);
    }

    /// <summary>The scene SocketInitiator loads when the server refuses the token.</summary>
    static void ServerConnectionError()
    {
        GameObject canvas = Root("Canvas");
        Add<UIServerConnectError>(canvas, new { messageTxt = Label("Message", canvas.transform) });
        Button("TryAgain", canvas.transform, Add<ServerConnectionError>(canvas).TryAgainButtonHandler);
        Button("BackToLogin", canvas.transform, Add<LoginError>(canvas).retryLoginButtonClickHandler);
        canvas.SetActive(true);
    }

    static GameObject Camera()
    {
        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -5);
        cam.AddComponent<Camera>();
        return cam;
    }

    /// <summary>
    /// The world map: the main map (world 0) zooms into Europe or North America (world 1 and 2), which zoom
    /// into a country, whose image lists its cities (CheckEntryPanel). A pin per location stays on top.
    /// </summary>
    static void Map()
    {
        Camera();
        GameObject canvas = Root("WorldCanvas");
        GameObject worldObject = Obj("UIWorld", canvas.transform);
        WorldMap main = Add<WorldMap>(worldObject, new { world = 0 });
        ZoomInSound zoom = Add<ZoomInSound>(canvas);
        canvas.AddComponent<AudioSource>().clip = Clip("zoom", 1);
        Image world = Image("World", worldObject.transform);
        Image europe = Image("Europe", worldObject.transform, false);
        Image northAmerica = Image("NorthAmerica", worldObject.transform, false);
        // Each zoom button passes one more than its target image's index in locations. For
        // example, Europe is locations[1] and passes 2.
        Button<int>("EuropeButton", world.transform, main.changeLocation, 2).onClick.AddPersistentListener(zoom.PlaySound);
        Button<int>("NorthAmericaButton", world.transform, main.changeLocation, 3).onClick.AddPersistentListener(zoom.PlaySound);
        WorldMap europeMap = Add<WorldMap>(Obj("EuropeMap", europe.transform), new { world = 1 });
        WorldMap northAmericaMap = Add<WorldMap>(Obj("NorthAmericaMap", northAmerica.transform), new { world = 2 });
        Set(europeMap, new { locations = new[] { Image("Overview", europeMap.transform), Country("Germany", europeMap), Country("Italy", europeMap) } });
        Set(northAmericaMap, new { locations = new[] { Image("Overview", northAmericaMap.transform), Country("USA", northAmericaMap) } });
        Button<int>("GermanyButton", europeMap.locations[0].transform, europeMap.changeLocation, 2).onClick.AddPersistentListener(zoom.PlaySound);
        Button<int>("ItalyButton", europeMap.locations[0].transform, europeMap.changeLocation, 3).onClick.AddPersistentListener(zoom.PlaySound);
        Button<int>("USAButton", northAmericaMap.locations[0].transform, northAmericaMap.changeLocation, 2).onClick.AddPersistentListener(zoom.PlaySound);
        Set(main, new { locations = new[] { world, europe, northAmerica } });

        GameObject pins = Obj("Pins", worldObject.transform);
        var pinInfos = new PinInfo[3];
        var mapButtons = new UIMapButton[3];
        // Ranks run from 1 to 3, and rank - 1 is the array slot.
        for (int rank = 1; rank <= 3; rank++)
        {
            GameObject pin = Obj("Pin" + rank, pins.transform);
            Image pinImage = Image("PinImage", pin.transform);
            Label("Label", pin.transform);
            mapButtons[rank - 1] = Add<UIMapButton>(pinImage.gameObject, new { pinImage, Rank = rank });
            pinImage.gameObject.AddComponent<Button>().onClick.AddPersistentListener(mapButtons[rank - 1].Click);
            pinInfos[rank - 1] = new PinInfo { rank = rank, pinImage = pinImage };
        }
        Add<UIWorld>(worldObject, new
        {
            mainMap = main, europeMap, northAmericaMap, pinInfos,
            locationPopupPrefab = Prefabs.LocationPopup,
            greenPinSprite = Sprite("pin-green"), redPinSprite = Sprite("pin-red"), yellowPinSprite = Sprite("pin-yellow"),
        });
        Add<UIMap>(canvas, new { mapContent = worldObject, mapButtons });
        canvas.SetActive(true);
        Add<initMap>(Obj("initMap"));
    }

    /// <summary>A country's image: shown when the map zooms in, it asks for the country's cities.</summary>
    static Image Country(string name, WorldMap map)
    {
        Image image = Image(name, map.transform, false);
        image.gameObject.AddComponent<CheckEntryPanel>();
        return image;
    }

    /// <summary>A location scene: three mine spots, their IDs equal to their index in SceneStats.locations.</summary>
    static void Location()
    {
        Camera();
        GameObject stats = Root("SceneStats");
        stats.AddComponent<AudioSource>().clip = Clip("location-ambience", 30);
        var spots = new GameObject[3];
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = Obj("MineSpot" + i, stats.transform);
            spots[i].tag = "MineSpot";
            // Spots sit at x = 100, 300 and 500, 200 apart with 80-wide colliders, so they never
            // overlap.
            spots[i].transform.position = new Vector3(100 + 200 * i, 100, 0);
            spots[i].AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            Add<MineSpotScript>(spots[i], new { ID = i });
        }
        Add<SceneStats>(stats, new { locations = spots });
        Add<initMap>(Obj("initMap"));
        // Activated after SceneStats has its spots.
        stats.SetActive(true);
    }
}
