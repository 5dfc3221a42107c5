/*
 * Covers the map scene after login: pin sprites and labels, continent and country navigation,
 * dragging, buying or entering locations from pins and lists, the city list, and the Berlin
 * location scene with its spots. Each test gets its own logged-in Game seeded the same way:
 * Berlin, Rome and Denver are ranks 1, 2 and 3, and cash starts at 1,000.00. Active relies on
 * GameObject.Find skipping inactive objects to tell whether a panel is shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The world map, locations and the location scene.</summary>
public class MapTests
{
    /// <summary>
    /// Reads the sprite of the pin whose object name carries this rank.
    /// </summary>
    static Sprite Pin(int rank) { return Game.Find("Pin" + rank + "/PinImage").GetComponent<Image>().sprite; }
    static bool Active(string path) { return Game.Find(path) != null; }

    [Fact]
    public void WorldMapPinsZoomAndDrag()
    {
        using (var game = new Game())
        {
            Assert.Equal("pin-green", Pin(1).name);
            Assert.Equal("pin-red", Pin(2).name);
            // The expected line break is normalised to Environment.NewLine so the comparison holds
            // on any platform.
            Assert.Equal("1.Berlin\r\nCost: 100.00".Replace("\r\n", System.Environment.NewLine), Game.Text("Pin1/Label"));
            Assert.Equal("3.Denver" + System.Environment.NewLine + "Cost: 5,000.00", Game.Text("Pin3/Label"));

            // Choosing Europe swaps the World view for Europe, sets continent to 1 and plays the
            // world canvas sound; choosing Italy then sets country to 2.
            game.Run("click EuropeButton");
            Assert.True(Active("UIWorld/Europe") && !Active("UIWorld/World"));
            Assert.Equal(1, GameManager.Instance.continent);
            Assert.True(Game.Find("WorldCanvas").GetComponent<AudioSource>().isPlaying);
            game.Run("click ItalyButton");
            Assert.True(Active("EuropeMap/Italy"));
            Assert.Equal(2, GameManager.Instance.country);
            // Globe returns to the Europe overview; Exit goes back to the World view and leaves no
            // exit popup open.
            game.Run("click LocationCanvas/HUD/Globe");
            Assert.True(Active("EuropeMap/Overview") && Active("UIWorld/Europe"));
            game.Run("click LocationCanvas/HUD/Exit");
            Assert.True(Active("UIWorld/World") && !Active("UIWorld/Europe"));
            Assert.False(Active("LocationCanvas/Popups/ExitPanel"));

            Vector3 start = Game.Find("UIWorld").transform.position;
            // Pressing at (10, 10), moving to (40, 50) and releasing drags the map by the
            // pointer's movement, (30, 40, 0).
            game.Run("mouse 10 10 down");
            game.Run("mouse 40 50");
            game.Run("mouse 40 50 up");
            Assert.Equal(start + new Vector3(30, 40, 0), Game.Find("UIWorld").transform.position);

            // A purchased location turns yellow once a miner placed there holds stock.
            game.Run("click Pin1/PinImage");
            // Waits until both seeded miners hold stock, then checks that pin 1 has turned yellow
            // while pins 2 and 3 stay red.
            game.Until(() => MinerManager.Instance.miners.Values.Count(m => m.IsCollectAvailable()) == 2, 15);
            game.Run("click LocationCanvas/HUD/Globe");
            Assert.Equal(new[] { "pin-yellow", "pin-red", "pin-red" }, new[] { 1, 2, 3 }.Select(r => Pin(r).name));
        }
    }

    [Fact]
    public void EnterOrBuyALocationFromTheMap()
    {
        using (var game = new Game())
        {
            // Denver costs 5,000.00 against 1,000.00 cash, so Buy shows the error and the popup
            // stays open.
            game.Run("click Pin3/PinImage");
            Assert.Equal("Denver", Game.Text("LocationPopup(Clone)/City"));
            Assert.Equal("Level: 3", Game.Text("LocationPopup(Clone)/Level"));
            Assert.Equal("Gold Per Turn: 4.00", Game.Text("LocationPopup(Clone)/GoldPerTurn"));
            game.Run("click LocationPopup(Clone)/Buy");
            Assert.Equal("Not enough game cash", Game.Text("ErrorPopup(Clone)/Message"));
            Assert.True(Active("LocationPopup(Clone)"));

            // Rome costs 500.00. Buying it loads the Rome scene and the HUD shows 1,000.00 −
            // 500.00 = 500.00.
            game.Run("click Pin2/PinImage");
            Assert.Equal("Cost: 500.00", Game.Text("LocationPopup(Clone)/Cost"));
            game.Run("click LocationPopup(Clone)/Buy");
            game.Until(() => game.Scene == "Rome");
            game.Until(() => Game.Text("LocationCanvas/HUD/Cash") == "500.00");
            Assert.True(LocationManager.Instance.GetLocationByRank(2).purchased);

            // Clicking an owned pin's image enters its scene at once; scene names match city
            // names.
            game.Run("click LocationCanvas/HUD/Globe");
            Assert.Equal("Map", game.Scene);
            game.Run("click Pin1/PinImage");
            Assert.Equal("Berlin", game.Scene);
        }
    }

    [Fact]
    public void LocationsList()
    {
        using (var game = new Game())
        {
            game.Run("click LocationCanvas/HUD/Locations");
            string[] rows = Object.FindObjectsOfType<UILocationListElement>().Select(e => e.transform.Find("Name").GetComponent<Text>().text).ToArray();
            // The expected row order is 1.Berlin, 3.Denver, then 2.Rome.
            Assert.Equal(new[] { "1.Berlin", "3.Denver", "2.Rome" }, rows);
            Assert.Equal("Spots Avaiable: 1/3", Game.Text("LocationListElement(Clone)/Spots"));
            Assert.Equal("GPT: 1.500", Game.Text("LocationListElement(Clone)/GoldPerTurn"));
            Assert.Equal("flag-germany", Game.Find("LocationListElement(Clone)/Flag").GetComponent<Image>().sprite.name);

            // A search padded with spaces still finds Italy's one city, lower-case "europe"
            // matches two rows, and "berlin" shows Berlin with Enter instead of a price.
            game.Run("type LocationsPanel/Search  Italy ");
            Assert.Equal("2.Rome", Game.Text("LocationListElement(Clone)/Name"));
            Assert.Equal("Buy" + System.Environment.NewLine + "cash:500.00", Game.Text("LocationListElement(Clone)/Enter/Text"));
            game.Run("type LocationsPanel/Search europe");
            Assert.Equal(2, Object.FindObjectsOfType<UILocationListElement>().Length);
            game.Run("type LocationsPanel/Search berlin");
            Assert.Equal("Enter", Game.Text("LocationListElement(Clone)/Enter/Text"));

            // CollectAll answers with a popup, which is awaited before the row's Enter button
            // takes the player into Berlin.
            game.Run("click LocationsPanel/CollectAll");
            game.Until(() => Game.Find("ErrorPopup(Clone)/Message") != null);
            Assert.Equal("You've collected everything!", Game.Text("ErrorPopup(Clone)/Message"));
            game.Run("click LocationListElement(Clone)/Enter");
            Assert.Equal("Berlin", game.Scene);
        }
    }

    [Fact]
    public void CityListFromTheMap()
    {
        using (var game = new Game())
        {
            game.Run("click EuropeButton");
            game.Run("click GermanyButton");
            // The Germany city list fills in later, so the wait is for its first button. It holds
            // one button, for Berlin.
            game.Until(() => Game.Find("ListItemButton(Clone)") != null);
            Assert.Single(Object.FindObjectsOfType<ListItemButton>());
            Assert.Equal("Berlin", Game.Text("ListItemButton(Clone)/Name"));
            // Clicking the button opens an EnterLocationPanel under WorldCanvas whose private item
            // is Berlin's location object.
            game.Run("click ListItemButton(Clone)");
            var panel = Object.FindObjectOfType<EnterLocationPanel>();
            Assert.Same(LocationManager.Instance.GetLocationByRank(1), Game.Field(panel, "item"));
            Assert.Equal("WorldCanvas", panel.transform.parent.name);

            game.Run("click Pin1/PinImage");
            game.Until(() => game.Scene == "Berlin");
            game.Run("click HUD/Globe");
            game.Until(() => game.Scene == "Map"); // back in Germany, whose city list is asked for again
            game.Until(() => Game.Find("ListItemButton(Clone)") != null);
            // After another half second there must still be only one button, so asking for the
            // list again adds no second copy.
            game.Run("wait 0.5");
            Assert.Single(Object.FindObjectsOfType<ListItemButton>());
        }
    }

    [Fact]
    public void LocationScene()
    {
        using (var game = new Game())
        {
            game.Run("click Pin1/PinImage");
            // Waiting for both miner models means the seeded placements have loaded: Jack at spot
            // 0 with the gold model, Carl at spot 1 with the Jalnelix model, and spot 2 still
            // free.
            game.Until(() => MinerManager.Instance.minerModels.Count == 2);
            Assert.Equal("Jack", Game.Find("MineSpot0/Miner(Clone)").GetComponent<MinerModel>().miner.name);
            Assert.Equal("Carl", Game.Find("MineSpot1/Jalnelix Miner(Clone)").GetComponent<MinerModel>().miner.name);
            Assert.False(Game.Find("MineSpot1").GetComponent<MineSpotScript>().available);
            Assert.True(Game.Find("MineSpot2").GetComponent<MineSpotScript>().available);
            Assert.Equal("Location: Europe, Germany, Berlin", Game.Text("LocationInfoPanel/Location"));
            Assert.Equal("Level: 1", Game.Text("LocationInfoPanel/Level"));
            Assert.Equal("Gold Per Turn: 1.50", Game.Text("LocationInfoPanel/GoldPerTurn"));
            Assert.Equal("1,000.00", Game.Text("HUD/Cash"));
            Assert.Equal("12.500", Game.Text("HUD/Gold"));
            Assert.Equal("3.000", Game.Text("HUD/Jalnelix"));
            Assert.Equal("0", Game.Text("HUD/Notifications/Count"));
            Assert.NotEqual("", Game.Text("HUD/Clock"));
            Assert.True(Game.Find("SceneStats").GetComponent<AudioSource>().isPlaying);
        }
    }

    [Fact]
    public void OpenASpotsPanel()
    {
        using (var game = new Game())
        {
            game.Run("click Pin1/PinImage");
            // Screen point (500, 100) lands on spot 2 and opens the place-miner panel; a click at
            // (900, 900) hits nothing and closes it.
            game.Run("mouse 500 100 click");
            Assert.Equal("MineSpot2", GameManager.Instance.selectedSpot.name);
            Assert.True(Active("Popups/PlaceMinerPanel"));
            game.Run("mouse 900 900 click");
            Assert.False(Active("Popups/PlaceMinerPanel"));

            // While StandIn reports the pointer over UI, scene clicks are ignored; the flag is
            // cleared again before the next click.
            StandIn.PointerOverUI = true;
            game.Run("mouse 500 100 click");
            Assert.False(Active("Popups/PlaceMinerPanel"));
            StandIn.PointerOverUI = false;
            // Clicking the occupied spot 0 selects it but opens no placing panel.
            game.Run("mouse 100 100 click");
            Assert.Equal("MineSpot0", GameManager.Instance.selectedSpot.name);
            Assert.False(Active("Popups/PlaceMinerPanel"));

            // The Notifications button toggles its panel open and shut.
            game.Run("click HUD/Notifications");
            Assert.True(Active("Popups/NotificationsPanel"));
            game.Run("click HUD/Notifications");
            Assert.False(Active("Popups/NotificationsPanel"));
        }
    }
}
