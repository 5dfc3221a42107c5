/*
 * Exercises hiring, placing, hover popups, mining and collecting, the miner panel, notifications
 * and contracts against the seeded Berlin state. Berlin() logs in, enters Berlin and waits for
 * both seeded miner models. Tests can then click spots by screen x: 100 is spot 0, 300 spot 1, and
 * 500 the free spot 2. Cash starts at 1,000.00, and each purchase is checked by the HUD falling by
 * the panel's shown price.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Miners, at the seeded location Berlin (Jack digs gold at spot 0, Carl jalnelix at spot 1).</summary>
public class MinerTests
{
    static Game Berlin()
    {
        var game = new Game();
        game.Run("click Pin1/PinImage");
        game.Until(() => MinerManager.Instance.minerModels.Count == 2);
        return game;
    }

    /// <summary>
    /// Opens the hire panel and fills in name, hours and rank without pressing Hire; callers check
    /// the price or press Hire themselves.
    /// </summary>
    static void Hire(Game game, string name, int hours, int rank)
    {
        game.Run("click HUD/Miners");
        game.Run("click MinerPanel/NewMiner");
        game.Run("type NewMinerPanel/Name " + name);
        game.Run("set NewMinerPanel/Hours " + hours);
        game.Run("set NewMinerPanel/Rank " + rank);
    }

    static string[] Listed(string panel)
    {
        // Names of miner rows whose hierarchy path contains the given panel name, in
        // FindObjectsOfType order.
        return Object.FindObjectsOfType<UIMinerListElement>().Where(e => Player.Path(e.transform).Contains(panel)).Select(e => e.miner.name).ToArray();
    }

    [Fact]
    public void HireAMiner()
    {
        using (Game game = Berlin())
        {
            Hire(game, "Zed", 3, 2);
            // Three hours at rank 2 is priced 60.000, so paying takes cash from 1,000.00 to
            // 940.00.
            Assert.Equal("60.000", Game.Text("NewMinerPanel/Cost"));
            game.Run("click NewMinerPanel/Hire");
            game.Until(() => Game.Text("HUD/Cash") == "940.00");
            Assert.Equal("You have bought miner Zed and he can be placed on any location up to level 2", Game.Text("ErrorPopup(Clone)/Message"));
            // After the Gold and Idle filters are toggled, only Zed is listed.
            game.Run("click MinerPanel/Gold");
            game.Run("click MinerPanel/Idle");
            game.Until(() => Listed("MinerPanel").SequenceEqual(new[] { "Zed" }));

            // The panel stays open for a second hire. Twenty-four hours at rank 3 costs 960.000,
            // more than the 940.00 left, so the hire is refused and cash and the miner list stay
            // as they were.
            game.Run("type NewMinerPanel/Name Max");
            game.Run("set NewMinerPanel/Hours 24");
            game.Run("set NewMinerPanel/Rank 3");
            Assert.Equal("960.000", Game.Text("NewMinerPanel/Cost"));
            game.Run("click NewMinerPanel/Hire");
            game.Until(() => Game.Text("ErrorPopup(Clone)/Message") == "Not enough cash to hire");
            Assert.Equal("940.00", Game.Text("HUD/Cash"));
            Assert.DoesNotContain(MinerManager.Instance.miners.Values, m => m.name == "Max");
        }
    }

    [Fact]
    public void PlaceAMinerOnTheSpot()
    {
        using (Game game = Berlin())
        {
            Hire(game, "Zed", 5, 1);
            game.Run("click NewMinerPanel/Hire");
            game.Until(() => MinerManager.Instance.miners.Values.Any(m => m.name == "Zed"));
            // Opens spot 2's panel; pressing Place with no row selected only reports the error.
            game.Run("mouse 500 100 click");
            game.Run("click PlaceMinerPanel/Place");
            Assert.Equal("Miner not selected", Game.Text("ErrorPopup(Clone)/Message"));

            // With Gold, Idle and Busy toggled, Jack and Zed are listed by name. Duration turns
            // the Name sort off and puts Zed first, and clicking Busy again leaves only Zed.
            foreach (string filter in new[] { "Gold", "Idle", "Busy" }) game.Run("click PlaceMinerPanel/" + filter);
            Assert.Equal(new[] { "Jack", "Zed" }, Listed("PlaceMinerPanel"));
            game.Run("click PlaceMinerPanel/Duration");
            Assert.False(Game.Find("PlaceMinerPanel/Name").GetComponent<Toggle>().isOn);
            Assert.Equal(new[] { "Zed", "Jack" }, Listed("PlaceMinerPanel"));
            game.Run("click PlaceMinerPanel/Busy");
            Assert.Equal(new[] { "Zed" }, Listed("PlaceMinerPanel"));

            // The filters and order come back on the next visit.
            game.Run("click HUD/Globe");
            game.Run("click Pin1/PinImage");
            game.Run("mouse 500 100 click");
            // On returning, the toggles read Gold, Idle and Duration on and Busy off, the state
            // left before leaving.
            Assert.Equal(new[] { true, true, false, true }, new[] { "Gold", "Idle", "Busy", "Duration" }.Select(t => Game.Find("PlaceMinerPanel/" + t).GetComponent<Toggle>().isOn));
            Assert.Equal(new[] { "Zed" }, Listed("PlaceMinerPanel"));

            game.Run("click PlaceMinerPanel/List/Content/MinerListElement(Clone)");
            // Placing Zed for 2 of his 5 hired hours leaves hireDuration at 3 with AssignedHours
            // 2, marks him busy and takes the spot.
            game.Run("set PlaceMinerPanel/Hours 2");
            Assert.Equal("2", Game.Text("PlaceMinerPanel/HoursValue"));
            game.Run("click PlaceMinerPanel/Place");
            game.Until(() => Game.Find("MineSpot2/Miner(Clone)") != null);
            MinerStats zed = Game.Find("MineSpot2/Miner(Clone)").GetComponent<MinerModel>().miner;
            Assert.Equal("Zed", zed.name);
            Assert.False(zed.isAvailable);
            Assert.Equal(2, zed.AssignedHours);
            Assert.Equal(3, zed.hireDuration);
            Assert.False(Game.Find("MineSpot2").GetComponent<MineSpotScript>().available);
        }
    }

    [Fact]
    public void PlacedMinersPopup()
    {
        using (Game game = Berlin())
        {
            game.Run("mouse 300 100");
            // Hovering over spot 1 shows Carl's jalnelix popup at 6 of 10 collects; moving away
            // removes it.
            game.Until(() => Game.Find("JalnelixMinerPopup(Clone)/Name")?.GetComponent<Text>().text == "Carl");
            Assert.Equal("6/10" + System.Environment.NewLine + "Clicks", Game.Text("JalnelixMinerPopup(Clone)/Collects"));
            Assert.Equal(0.4f, Game.Find("JalnelixMinerPopup(Clone)/Clock").GetComponent<Image>().fillAmount, 3);
            game.Run("mouse 900 900");
            Assert.Null(Game.Find("JalnelixMinerPopup(Clone)"));

            game.Run("mouse 100 100");
            // Hovering over spot 0 shows Jack's popup. Cancel removes his model, frees the spot,
            // makes Jack available and closes the popup.
            game.Until(() => Game.Find("MinerPopup(Clone)/Name")?.GetComponent<Text>().text == "Jack");
            Assert.InRange(Game.Find("MinerPopup(Clone)/TurnProgress").GetComponent<Image>().fillAmount, 0f, 1f);
            game.Run("click MinerPopup(Clone)/Cancel");
            game.Until(() => Game.Find("MineSpot0/Miner(Clone)") == null);
            Assert.True(Game.Find("MineSpot0").GetComponent<MineSpotScript>().available);
            Assert.True(MinerManager.Instance.miners.Values.Single(m => m.name == "Jack").isAvailable);
            Assert.Null(Game.Find("MinerPopup(Clone)"));
        }
    }

    [Fact]
    public void MineAndCollect()
    {
        using (Game game = Berlin())
        {
            // Just after arrival the gold icon is hidden. It appears once Jack holds stock, which
            // is at least 1.5 by then.
            Renderer icon = Game.Find("MineSpot0/Miner(Clone)/GoldIcon").GetComponent<Renderer>();
            game.Run("wait 0.1");
            Assert.False(icon.enabled);
            game.Until(() => icon.enabled, 15);
            float stock = MinerManager.Instance.miners.Values.Single(m => m.name == "Jack").stockInHand;
            Assert.True(stock >= 1.5f);
            // Clicking Jack's model collects his stock, raising HUD gold from 12.5 and his
            // goldFound from 4 by that amount; the HUD shows three decimals.
            game.Run("mouse 100 160 click");
            game.Until(() => Game.Text("HUD/Gold") == (12.5f + stock).ToString("n3"));
            game.Until(() => MinerManager.Instance.miners.Values.Single(m => m.name == "Jack").goldFound == 4 + stock);

            // A gold miner past its assigned time keeps its spot until its stock is collected, then goes idle.
            Hire(game, "Quick", 1, 1);
            game.Run("click NewMinerPanel/Hire");
            game.Until(() => MinerManager.Instance.miners.Values.Any(m => m.name == "Quick"));
            // Quick, hired for one hour, is placed on spot 2 through the Gold and Idle filters.
            game.Run("mouse 500 100 click");
            game.Run("click PlaceMinerPanel/Gold");
            game.Run("click PlaceMinerPanel/Idle");
            game.Run("click PlaceMinerPanel/List/Content/MinerListElement(Clone)");
            game.Run("click PlaceMinerPanel/Place");
            System.Func<MinerStats> quick = () => MinerManager.Instance.miners.Values.Single(m => m.name == "Quick");
            // Once Quick is busy and holds stock, clicking his model at (500, 160) adds that stock
            // to HUD gold, after which he becomes available and leaves the spot.
            game.Until(() => !quick().isAvailable && quick().stockInHand > 0, 15);
            float gold = float.Parse(Game.Text("HUD/Gold"));
            stock = quick().stockInHand;
            game.Run("mouse 500 160 click");
            game.Until(() => Game.Text("HUD/Gold") == (gold + stock).ToString("n3"));
            game.Until(() => quick().isAvailable && Game.Find("MineSpot2/Miner(Clone)") == null);
        }
    }

    [Fact]
    public void MinerPanel()
    {
        using (Game game = Berlin())
        {
            game.Run("click HUD/Miners");
            // With all three filters toggled only Jack is listed. Setting Rank to 2 lists no one,
            // and 0 brings his row back for opening.
            foreach (string filter in new[] { "Gold", "Idle", "Busy" }) game.Run("click MinerPanel/" + filter);
            Assert.Equal(new[] { "Jack" }, Listed("MinerPanel"));
            game.Run("set MinerPanel/Rank 2");
            Assert.Empty(Listed("MinerPanel"));
            game.Run("set MinerPanel/Rank 0");
            game.Run("click MinerPanel/List/Content/MinerListElement(Clone)");
            Assert.Equal("4.000", Game.Text("GoldMinerStatsPanel/GoldFound"));
            Assert.Equal("33.00", Game.Text("GoldMinerStatsPanel/TotalHired"));
            Assert.Equal("Europe, Germany, Berlin", Game.Text("GoldMinerStatsPanel/Location"));
            Assert.Equal("3", Game.Text("GoldMinerStatsPanel/Hours"));
            // Two extra hours are priced $20.000. Paying plays the buy clip, drops cash to 980.00
            // and raises Jack's hireDuration from 3 to 5.
            game.Run("set GoldMinerStatsPanel/AddHoursSlider 2");
            Assert.Equal("$20.000", Game.Text("GoldMinerStatsPanel/Cost"));
            game.Run("click GoldMinerStatsPanel/AddHours");
            AudioSource canvasAudio = Game.Find("LocationCanvas").GetComponent<AudioSource>();
            Assert.True(canvasAudio.isPlaying && canvasAudio.clip.name == "buy");
            game.Until(() => Game.Text("HUD/Cash") == "980.00");
            game.Until(() => MinerManager.Instance.miners.Values.Single(m => m.name == "Jack").hireDuration == 5);

            // Switching the listing from gold to jalnelix and opening Carl's row shows the
            // contract panel in place of the gold stats panel.
            game.Run("click MinerPanel/Jalnelix");
            game.Run("click MinerPanel/Gold");
            game.Run("click MinerPanel/List/Content/MinerListElement(Clone)");
            Assert.Equal("Name: Carl", Game.Text("JalnelixMinerStatsPanel/Contract/Name"));
            Assert.Null(Game.Find("GoldMinerStatsPanel"));

            // After leaving to the map and reopening, the panel still lists only Carl. Switching
            // back to gold and using GoToLocation enters Berlin.
            game.Run("click HUD/Globe");
            game.Run("click HUD/Miners");
            Assert.Equal(new[] { "Carl" }, Listed("MinerPanel"));
            game.Run("click MinerPanel/Jalnelix");
            game.Run("click MinerPanel/Gold");
            game.Run("click MinerPanel/List/Content/MinerListElement(Clone)");
            game.Run("click GoldMinerStatsPanel/GoToLocation");
            Assert.Equal("Berlin", game.Scene);
        }
    }

    [Fact]
    public void Notifications()
    {
        using (var game = new Game())
        {
            // Without entering Berlin, the count reaches 2 once Jack and Carl both have something
            // to collect. Jack's message embeds his current stockInHand in its default string
            // form.
            game.Until(() => Game.Text("HUD/Notifications/Count") == "2", 15);
            game.Run("click HUD/Notifications");
            string[] rows = Object.FindObjectsOfType<UINotificationElement>().Select(e => e.transform.Find("Message").GetComponent<Text>().text).ToArray();
            MinerStats jack = MinerManager.Instance.miners.Values.Single(m => m.name == "Jack");
            Assert.Contains(jack.stockInHand + " gold available to collect - Jack", rows);
            Assert.Contains(rows, r => r.EndsWith(" jalnelix available to collect - Carl"));
            // View on a notification row enters Berlin.
            game.Run("click NotificationElement(Clone)/View");
            Assert.Equal("Berlin", game.Scene);
        }
    }

    [Fact]
    public void Contracts()
    {
        using (var game = new Game())
        {
            game.Run("click HUD/Shop");
            // The shop opens on the Contracts tab, and its one row shows Carl's contract.
            Assert.Equal("tab-selected", Game.Find("ShopPanel/Contracts").GetComponent<Image>().sprite.name);
            Assert.Equal("Name: Carl", Game.Text("ContractListElement(Clone)/Name"));
            Assert.Equal("Value: 12.5", Game.Text("ContractListElement(Clone)/Value"));
            Assert.Equal("Collects Left: 6", Game.Text("ContractListElement(Clone)/CollectsLeft"));
            Assert.Equal("Location: Europe, Germany, Berlin", Game.Text("ContractListElement(Clone)/Location"));
            game.Run("click ShopPanel/Earn");
            Assert.True(Game.Find("ShopPanel/EarnTab") && !Game.Find("ShopPanel/ContractsTab"));
            game.Run("click ShopPanel/Contracts");

            // A form post sent straight to the stub server's portal route buys a contract miner
            // for uid p1. The client announces it in a popup and then holds a third miner.
            game.Post("/portal/contracts", "uid=p1&contractName=Lucky&contractPrice=12.5&totalCollects=5");
            game.Until(() => Game.Find("ErrorPopup(Clone)/Message") != null);
            Assert.Equal("congratulations Ada !!! You have bought contract miner Lucky for 12.500 UVOs", Game.Text("ErrorPopup(Clone)/Message"));
            game.Until(() => MinerManager.Instance.miners.Count == 3);
            // After two more Shop clicks the shop lists two contract rows, and GoToLocation on a
            // row enters Berlin.
            game.Run("click HUD/Shop");
            game.Run("click HUD/Shop");
            Assert.Equal(2, Object.FindObjectsOfType<UIContractListElement>().Length);
            game.Run("click ContractListElement(Clone)/GoToLocation");
            Assert.Equal("Berlin", game.Scene);
        }
    }
}
