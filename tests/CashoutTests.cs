/*
 * Drives a running game through text commands (click, set, type, wait) and polling with Until,
 * then reads UI text and engine state. It checks selling gold and Jalnelix, the settings panel,
 * leaving a location or the game, panel switching in MenuButton, and server events raised through
 * the socket. Each test builds its own Game in a using block, so it is disposed when the test
 * ends, even if an assertion fails.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Cash out, settings and leaving, server messages.</summary>
public class CashoutTests
{
    [Fact]
    public void CashOut()
    {
        using (var game = new Game())
        {
            game.Run("click HUD/Cashout");
            // The buyer is read from the UICashout component, so the later expected texts are
            // computed from the same price the panel shows. The buyer's location must come from a
            // fixed list.
            BuyerPrice buyer = Object.FindObjectOfType<UICashout>().CurrentGoldBuyer;
            Assert.Equal(buyer.name, Game.Text("GoldTab/BuyerName"));
            Assert.Equal(buyer.price.ToString("n3"), Game.Text("GoldTab/BuyerPrice"));
            Assert.Contains(Game.Text("GoldTab/BuyerLocation"), new[] { "Germany", "Italy", "USA", "China", "Japan", "UK", "Russia", "Australia" });
            game.Run("set GoldTab/Amount 20");
            // Asking for 20 shows 12.500, the gold held at the start (HUD/Gold, asserted below),
            // so set caps the amount at the holding.
            Assert.Equal("12.500", Game.Text("GoldTab/AmountInput"));
            game.Run("set GoldTab/Amount 10");
            Assert.Equal("$" + (buyer.price * 10).ToString("n2"), Game.Text("GoldTab/Worth"));

            game.Run("click GoldTab/Sell");
            // The amount is shown with three decimals (10.000) and the cash with two, in the n2
            // format of price times 10.
            Assert.Equal("Ada you are selling 10.000 Gold for " + (buyer.price * 10).ToString("n2") + " game cash please confirim", Game.Text("ConfirmPopup(Clone)/Message"));
            Assert.Equal("sell", Game.Find("LocationCanvas").GetComponent<AudioSource>().clip.name);
            // After Cancel and half a second, neither the gold nor the chosen amount may have
            // changed.
            game.Run("click ConfirmPopup(Clone)/Cancel");
            game.Run("wait 0.5");
            Assert.Equal("12.500", Game.Text("HUD/Gold"));
            Assert.Equal("10.000", Game.Text("GoldTab/AmountInput"));

            game.Run("click GoldTab/Sell");
            // Overwriting the buyer name with "-" lets the wait at the end of this block see the
            // name replaced once the sale completes.
            game.Run("type GoldTab/BuyerName -");
            game.Run("click ConfirmPopup(Clone)/Ok");
            // Selling 10 of 12.500 leaves 2.500 and adds price × 10 to the starting 1000 cash.
            game.Until(() => Game.Text("HUD/Gold") == "2.500");
            Assert.Equal((1000 + buyer.price * 10).ToString("n2"), Game.Text("HUD/Cash"));
            game.Until(() => Game.Text("GoldTab/BuyerName") != "-");

            // Typing 5 with only 2.500 held must give the "Not enough gold" popup and leave the
            // gold unchanged, so the typed amount is not capped as the one set above was.
            game.Run("type GoldTab/AmountInput 5");
            game.Run("click GoldTab/Sell");
            game.Run("click ConfirmPopup(Clone)/Ok");
            game.Until(() => Game.Find("ErrorPopup(Clone)/Message") != null);
            Assert.Equal("Not enough gold", Game.Text("ErrorPopup(Clone)/Message"));
            Assert.Equal("2.500", Game.Text("HUD/Gold"));

            // Switching to the Jalnelix tab removes the gold tab and gives the tab button the
            // selected sprite.
            game.Run("click CashoutPanel/Jalnelix");
            Assert.Null(Game.Find("CashoutPanel/GoldTab"));
            Assert.Equal("tab-selected", Game.Find("CashoutPanel/Jalnelix").GetComponent<Image>().sprite.name);
            Assert.Equal("Steven", Game.Text("JalnelixTab/BuyerName"));
            Assert.Equal("1 = 0.050", Game.Text("JalnelixTab/BuyerPrice"));
            game.Run("set JalnelixTab/Amount 2");
            // At 0.050 UVO per unit, 2 units are worth 0.100. Selling them takes the balance down
            // to the 1.000 awaited below, so it started at 3.
            Assert.Equal("UVO 0.100", Game.Text("JalnelixTab/Worth"));
            game.Run("click JalnelixTab/Sell");
            Assert.Equal("Ada you are selling 2.000 Jalnelix for 0.100 UVO please confirim", Game.Text("ConfirmPopup(Clone)/Message"));
            game.Run("click ConfirmPopup(Clone)/Ok");
            game.Until(() => Game.Text("HUD/Jalnelix") == "1.000");

            // Under de-DE the decimal separator is a comma, so this checks that "0.5" still counts
            // as one half: 1 − 0.5 leaves 0.5. The culture is restored in finally, so later code
            // on this thread keeps the old one.
            CultureInfo old = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                game.Run("set JalnelixTab/Amount 0.5");
                game.Run("click JalnelixTab/Sell");
                game.Run("click ConfirmPopup(Clone)/Ok");
                game.Until(() => GameManager.Instance.jalnelix == 0.5f);
            }
            finally
            {
                CultureInfo.CurrentCulture = old;
            }
        }
    }

    [Fact]
    public void SettingsAndLeaving()
    {
        using (var game = new Game())
        {
            // Audio starts on. Turning it off pauses the AudioListener and the slider sets the
            // volume to 0.3. Both must reach UserSettings and be stored under the Settingp1 key.
            game.Run("click HUD/Settings");
            Assert.True(Game.Find("SettingsPanel/Audio").GetComponent<Toggle>().isOn);
            game.Run("click SettingsPanel/Audio");
            game.Run("set SettingsPanel/Volume 0.3");
            Assert.True(AudioListener.pause);
            Assert.Equal(0.3f, AudioListener.volume, 3);
            Assert.False(UserSettings.Instance.AudioOn);
            Assert.True(PlayerPrefs.HasKey("Settingp1"));

            // The listener is reset by hand. Clicking a map pin must then bring back the stored
            // pause and volume, and the reopened panel must show them.
            AudioListener.pause = false;
            AudioListener.volume = 1;
            game.Run("click Pin1/PinImage");
            Assert.True(AudioListener.pause);
            Assert.Equal(0.3f, AudioListener.volume, 3);
            game.Run("click HUD/Settings");
            Assert.False(Game.Find("SettingsPanel/Audio").GetComponent<Toggle>().isOn);
            Assert.Equal(0.3f, Game.Find("SettingsPanel/Volume").GetComponent<Slider>().value, 3);

            // Cancel must close the exit panel, and Exit must load the Map scene.
            game.Run("click HUD/Exit");
            game.Run("click ExitPanel/Cancel");
            Assert.Null(Game.Find("Popups/ExitPanel"));
            game.Run("click HUD/Exit");
            game.Run("click ExitPanel/Exit");
            Assert.Equal("Map", game.Scene);

            // Quit only raises the StandIn flag. Logout returns to MainMenu and must delete both
            // the auth token and the stored settings.
            game.Run("click HUD/Settings");
            game.Run("click SettingsPanel/Quit");
            Assert.True(StandIn.QuitRequested);
            game.Run("click SettingsPanel/Logout");
            Assert.Equal("MainMenu", game.Scene);
            Assert.False(PlayerPrefs.HasKey("PG_auth_token") || PlayerPrefs.HasKey("Settingp1"));
        }
    }

    [Fact]
    public void MenuButtonSwitchesPanels()
    {
        using (var game = new Game(false))
        {
            var names = new[] { "MinerPanel", "ShopPanel", "StoragePanel", "CashoutPanel", "TierScreenPanel", "SettingsPanel", "ExitLocationPanel", "NewMinersPanel" };
            // The panels are made up front under these names, and the asserts below expect
            // MenuButton to activate these very objects.
            Dictionary<string, GameObject> panels = names.ToDictionary(n => n, n => new GameObject(n));
            GameObject menu = new GameObject("Menu");
            // Menu stays inactive while the components are added and place.Panel is assigned. In
            // Unity, Awake of a component added to an inactive object waits until the object is
            // activated.
            menu.SetActive(false);
            MenuButton buttons = menu.AddComponent<MenuButton>();
            PlaceMinerPanel place = menu.AddComponent<PlaceMinerPanel>();
            place.Panel = new GameObject("PlaceMiner");
            menu.SetActive(true);
            game.Run("wait 0.05");
            // The first seven panels must start inactive. NewMinersPanel, the eighth, is not
            // checked.
            Assert.All(names.Take(7), n => Assert.False(panels[n].activeSelf));

            buttons.ChangePanel((int)MenuButton.Panel.Shop);
            Assert.True(panels["ShopPanel"].activeSelf);
            buttons.ChangePanel((int)MenuButton.Panel.Cashout);
            Assert.True(panels["CashoutPanel"].activeSelf && !panels["ShopPanel"].activeSelf);
            // Choosing the open panel again closes it and sets curPanel back to Global.
            buttons.ChangePanel((int)MenuButton.Panel.Cashout);
            Assert.False(panels["CashoutPanel"].activeSelf);
            Assert.Equal(MenuButton.Panel.Global, buttons.curPanel);
            buttons.ChangePanel((int)MenuButton.Panel.Global);
            Assert.True(panels["ExitLocationPanel"].activeSelf);

            // HireNewMinerPanel flips the miner panel: inactive after the first call, active after
            // the second.
            buttons.HireNewMinerPanel();
            Assert.False(buttons.minerPanelIsActive());
            buttons.HireNewMinerPanel();
            Assert.True(buttons.minerPanelIsActive());

            // After one Miner choice, showPanel leaves PlaceMiner hidden. After choosing Miner
            // again, showPanel must show it after a short wait.
            buttons.ChangePanel((int)MenuButton.Panel.Miner);
            place.showPanel();
            Assert.False(place.Panel.activeSelf);
            buttons.ChangePanel((int)MenuButton.Panel.Miner);
            place.showPanel();
            game.Run("wait 0.05");
            Assert.True(place.Panel.activeSelf);
        }
    }

    [Fact]
    public void ServerMessages()
    {
        using (var game = new Game())
        {
            // Emitting gold:sell for buyer 0 and 2 gold takes the gold from 12.500 to 10.500 and
            // the cash from 1000 to 1,003.00, a price of 1.5 per gold.
            GlobalConfig.Instance.mySocket.Socket.Emit("gold:sell", new Dictionary<string, string> { { "BuyerIndex", "0" }, { "amount", "2" } });
            game.Until(() => Game.Text("HUD/Gold") == "10.500");
            Assert.Equal("1,003.00", Game.Text("HUD/Cash"));
            // Entering the location of rank 3 without enough cash must raise an error popup naming
            // Denver, and clicking Ok must remove it.
            GlobalConfig.Instance.mySocket.Socket.Emit("player:enterLocation", new Dictionary<string, string> { { "locationRank", "3" } });
            game.Until(() => Game.Find("ErrorPopup(Clone)/Message") != null);
            Assert.Equal("Not enough cash to buy Denver", Game.Text("ErrorPopup(Clone)/Message"));
            game.Run("click ErrorPopup(Clone)/Ok");
            Assert.Null(Game.Find("ErrorPopup(Clone)"));
        }
    }
}
