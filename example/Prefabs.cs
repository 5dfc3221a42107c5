// The game's prefabs, built in code as the prefab files would hold them (they are not in the repository):
// the Resources the scripts load by path and the prefabs their serialized fields point at.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Prefabs
{
    public static UIMinerPopUp GoldMinerPopup { get; private set; }
    public static UIMinerPopupJalnelix JalnelixMinerPopup { get; private set; }
    public static UILocationPopup LocationPopup { get; private set; }

    public static void Register()
    {
        // MinerPopup creates the component itself, so the Cancel listener is chosen through this
        // selector once the instance exists. MainMenu and Map read these properties into
        // serialized fields, so they must be set before either scene is built.
        GoldMinerPopup = MinerPopup<UIMinerPopUp>("MinerPopup", popup => popup.Cancel);
        JalnelixMinerPopup = MinerPopup<UIMinerPopupJalnelix>("JalnelixMinerPopup", popup => popup.Cancel);
        LocationPopup = MakeLocationPopup();
        StandIn.RegisterResource("LocationCanvas", LocationCanvas());
        StandIn.RegisterResource("Map/LocationsListPanel", LocationsListPanel());
        StandIn.RegisterResource("Map/ListItemButton", ListItemButton());
        StandIn.RegisterResource("EnterLocationPanel", EnterLocationPanel());
        StandIn.RegisterResource("Miner", MinerModel("Miner"));
        StandIn.RegisterResource("Jalnelix Miner", MinerModel("Jalnelix Miner"));
        StandIn.RegisterResource("AlertBox", AlertBox());
    }

    /// <summary>
    /// Builds a miner popup of component type T with name, clock fill and turn progress. Only the
    /// Jalnelix type also gets a Collects label. A Cancel button is bound through the selector.
    /// </summary>
    static T MinerPopup<T>(string name, System.Func<T, UnityEngine.Events.UnityAction> cancel) where T : MonoBehaviour
    {
        GameObject p = Prefab(name);
        T popup = p.AddComponent<T>();
        // The anonymous members' names must match the component's field names exactly.
        Set(popup, new { nameText = Label("Name", p.transform), clockFillImage = Image("Clock", p.transform), turnProgress = Image("TurnProgress", p.transform) });
        if (popup is UIMinerPopupJalnelix) Set(popup, new { txtClockText = Label("Collects", p.transform) });
        Button("Cancel", p.transform, cancel(popup));
        return popup;
    }

    static UILocationPopup MakeLocationPopup()
    {
        GameObject p = Prefab("LocationPopup");
        UILocationPopup popup = Add<UILocationPopup>(p, new
        {
            nameText = Label("City", p.transform), levelText = Label("Level", p.transform),
            costText = Label("Cost", p.transform), goldPerTurnText = Label("GoldPerTurn", p.transform),
        });
        Button("Buy", p.transform, popup.Buy);
        Button("Cancel", p.transform, popup.Cancel);
        return popup;
    }

    /// <summary>
    /// The location HUD: texts, menu buttons, the info panel and the popup panels in the order of the
    /// LocationPopup enum (a click on a free mine spot opens HireMiner, which holds the place-miner panel).
    /// </summary>
    static GameObject LocationCanvas()
    {
        GameObject canvas = Prefab("LocationCanvas");
        Transform c = canvas.transform;
        LocationSound sound = Add<LocationSound>(canvas, new { clickSound = Clip("click", 0.2f), sellSound = Clip("sell", 0.5f), buySound = Clip("buy", 0.5f) });
        canvas.AddComponent<AudioSource>();
        UILocationPanel panel = canvas.AddComponent<UILocationPanel>();

        GameObject hud = Obj("HUD", c);
        Button notifications = Button("Notifications", hud.transform, panel.ToggleNotifications);
        Button("Globe", hud.transform, panel.Globe);
        // A button's index here is both the SwitchPanel argument and the index into popupPanels
        // below. For example, "Cashout" at 2 opens popupPanels[2], the cashout panel. The null
        // slots, 1 and 6, are the place-miner and notification panels: a mine spot click and the
        // Notifications button open those instead.
        string[] menu = { "Miners", null, "Cashout", "Shop", "Settings", "Exit", null, "Locations" };
        for (int i = 0; i < menu.Length; i++)
            if (menu[i] != null) Button<int>(menu[i], hud.transform, panel.SwitchPanel, i).onClick.AddPersistentListener(sound.SoundOnButton);

        GameObject info = Obj("LocationInfoPanel", c, false);
        Add<UILocationInfoPanel>(info, new { locationText = Label("Location", info.transform), levelOfLocation = Label("Level", info.transform), goldPerTurnText = Label("GoldPerTurn", info.transform) });

        Transform popups = Obj("Popups", c).transform;
        GameObject minerPanel = MinerPanel(popups, panel, sound);
        GameObject placeMiner = PlaceMinerPanel(popups);
        GameObject cashout = CashoutPanel(popups, sound);
        GameObject shop = ShopPanel(popups);
        GameObject settings = SettingsPanel(popups);
        GameObject exit = Obj("ExitPanel", popups, false);
        UIExitLocationPanel exitPanel = exit.AddComponent<UIExitLocationPanel>();
        Button("Exit", exit.transform, exitPanel.Exit);
        Button("Cancel", exit.transform, exitPanel.Cancel);
        GameObject notificationList = Obj("NotificationsPanel", popups, false);
        UINotifications notificationsPanel = Add<UINotifications>(notificationList, new { elementPrefab = NotificationElement(), content = Obj("Content", notificationList.transform) });
        GameObject locations = Obj("LocationsPanel", popups, false);
        UILocationList locationList = locations.AddComponent<UILocationList>();
        Set(locationList, new { elementPrefab = LocationListElement(), content = Obj("Content", locations.transform), searchIF = Input("Search", locations.transform, locationList.Refresh) });
        Button("CollectAll", locations.transform, locationList.CollectAll);

        // This is set last because it refers to every panel built above. popupPanels keeps the
        // order of the menu array and of the LocationPopup enum, so inserting a panel shifts every
        // index after it.
        Set(panel, new
        {
            clock = Label("Clock", hud.transform), goldText = Label("Gold", hud.transform), oaksText = Label("Jalnelix", hud.transform),
            cashText = Label("Cash", hud.transform), notificationCountTxt = Label("Count", notifications.transform), notificationsPanel,
            popupPanels = new[] { minerPanel, placeMiner, cashout, shop, settings, exit, notificationList, locations },
            locationInfoPanel = info, placeMinerPanel = placeMiner, minerPanel,
            goldMinerStatsPanel = minerPanel.transform.Find("GoldMinerStatsPanel").gameObject,
            jalnelixMinerStatsPanel = minerPanel.transform.Find("JalnelixMinerStatsPanel").gameObject,
            newMinerPanel = minerPanel.transform.Find("NewMinerPanel").gameObject,
            errorPrefab = ErrorPopup(), confirmPrefab = ConfirmPopup(),
        });
        return canvas;
    }

    /// <summary>
    /// Each call builds a separate list, so the miner panel and the place-miner panel each get
    /// their own.
    /// </summary>
    static UIMinerList MinerList(Transform parent)
    {
        GameObject list = Obj("List", parent);
        return Add<UIMinerList>(list, new { elementPrefab = MinerListElement(), content = Obj("Content", list.transform) });
    }

    /// <summary>Hired miners with filters, and the new-miner and stats sub-panels.</summary>
    static GameObject MinerPanel(Transform popups, UILocationPanel panel, LocationSound sound)
    {
        GameObject p = Obj("MinerPanel", popups, false);
        UIMinerPanel miners = p.AddComponent<UIMinerPanel>();
        // Every filter and order control calls Refresh when changed.
        Set(miners, new
        {
            list = MinerList(p.transform),
            jalnelixFilterToggle = Toggle("Jalnelix", p.transform, miners.Refresh), goldFilterToggle = Toggle("Gold", p.transform, miners.Refresh),
            idleFilterToggle = Toggle("Idle", p.transform, miners.Refresh), busyFilterToggle = Toggle("Busy", p.transform, miners.Refresh),
            rankSlider = Slider("Rank", p.transform, 0, 3, miners.Refresh), rankText = Label("RankValue", p.transform),
            durationOrderToggle = Toggle("Duration", p.transform, miners.Refresh), nameOrderToggle = Toggle("Name", p.transform, miners.Refresh),
        });
        Button<int>("NewMiner", p.transform, panel.ShowMinerPanelSubPanel, 0);

        // Built inactive, like the two stats panels below. UILocationPanel reaches all three
        // through fields found by name in LocationCanvas.
        GameObject hire = Obj("NewMinerPanel", p.transform, false);
        UINewMinerPanel newMiner = Add<UINewMinerPanel>(hire, new
        {
            nameText = Label("Name", hire.transform), hoursSlider = Slider("Hours", hire.transform, 1, 24), rankSlider = Slider("Rank", hire.transform, 1, 3),
            hourText = Label("HoursValue", hire.transform), rankText = Label("RankValue", hire.transform), costText = Label("Cost", hire.transform),
        });
        // Hire also plays the buy sound, after Hire itself.
        Button("Hire", hire.transform, newMiner.Hire).onClick.AddPersistentListener(sound.SoundOnBuy);

        GameObject stats = Obj("GoldMinerStatsPanel", p.transform, false);
        UIMinerStatsPanel statsPanel = stats.AddComponent<UIMinerStatsPanel>();
        Button("AddHours", stats.transform, statsPanel.AddMoreHours);
        Set(statsPanel, new
        {
            hourSliderText = Label("HoursToAdd", stats.transform), hourSlider = Slider("AddHoursSlider", stats.transform, 1, 24), hoursTxt = Label("Hours", stats.transform),
            costText = Label("Cost", stats.transform), minerClockImage = Image("Clock", stats.transform), goldReadyImage = Image("GoldReady", stats.transform),
            locationText = Label("Location", stats.transform), goldReadyText = Label("GoldReadyText", stats.transform),
            readyToCollectSprite = Sprite("ready"), notReadyToCollectSprite = Sprite("not-ready"),
            totalHiredTime = Label("TotalHired", stats.transform), totalGoldFound = Label("GoldFound", stats.transform),
            totalJalnelixFound = Label("JalnelixFound", stats.transform), goToLocationBtn = Button("GoToLocation", stats.transform, statsPanel.GoToLocation),
        });

        GameObject contract = Obj("JalnelixMinerStatsPanel", p.transform, false);
        Add<UIJalnelixMinerStatsPanel>(contract, new { contractInfo = ContractInfo(Obj("Contract", contract.transform)) });
        return p;
    }

    static GameObject PlaceMinerPanel(Transform popups)
    {
        GameObject p = Obj("PlaceMinerPanel", popups, false);
        UIPlaceMiner place = p.AddComponent<UIPlaceMiner>();
        Set(place, new
        {
            list = MinerList(p.transform),
            minerSlider = Slider("Hours", p.transform, 0, 0, place.SetSliderText), minerSliderText = Label("HoursValue", p.transform),
            jalnelixFilterToggle = Toggle("Jalnelix", p.transform, place.Refresh), goldFilterToggle = Toggle("Gold", p.transform, place.Refresh),
            idleFilterToggle = Toggle("Idle", p.transform, place.Refresh), busyFilterToggle = Toggle("Busy", p.transform, place.Refresh),
        });
        // These two are wired here rather than in Set because each needs a fixed int argument: 0
        // for duration, 1 for name.
        Toggle duration = Toggle("Duration", p.transform), name = Toggle("Name", p.transform);
        duration.onValueChanged.AddPersistentListener<int>(place.SortValueChanged, 0);
        name.onValueChanged.AddPersistentListener<int>(place.SortValueChanged, 1);
        duration.onValueChanged.AddPersistentListener(place.Refresh);
        Set(place, new { durationOrderToggle = duration, nameOrderToggle = name });
        Button("Place", p.transform, place.Place);
        return p;
    }

    static GameObject CashoutPanel(Transform popups, LocationSound sound)
    {
        GameObject p = Obj("CashoutPanel", popups, false);
        UICashout cashout = p.AddComponent<UICashout>();
        // Each tab's controls live under their own object. The two Amount sliders and the two Sell
        // buttons share a name but not a parent.
        GameObject gold = Obj("GoldTab", p.transform), jalnelix = Obj("JalnelixTab", p.transform);
        Set(cashout, new
        {
            goldTab = gold, jalnelixTab = jalnelix,
            goldTabImage = Button("Gold", p.transform, cashout.ShowGoldTab).gameObject.AddComponent<Image>(),
            jalnelixTabImage = Button("Jalnelix", p.transform, cashout.ShowJalnelixTab).gameObject.AddComponent<Image>(),
            defaultTabButton = Sprite("tab"), selectedTabButton = Sprite("tab-selected"),
            goldSlider = Slider("Amount", gold.transform, 0, 0, null, false), goldAmountInput = Input("AmountInput", gold.transform), goldWorthTxt = Label("Worth", gold.transform),
            buyerImage = Image("Buyer", gold.transform), buyerNameTxt = Label("BuyerName", gold.transform),
            buyerLocationTxt = Label("BuyerLocation", gold.transform), buyerPriceTxt = Label("BuyerPrice", gold.transform),
            buyerSprites = new[] { Sprite("buyer-1"), Sprite("buyer-2") },
            jalnelixSlider = Slider("Amount", jalnelix.transform, 0, 0, null, false), jalnelixAmountInput = Input("AmountInput", jalnelix.transform),
            JalnelixWorthTxt = Label("Worth", jalnelix.transform), buyerNameTxtJalnelix = Label("BuyerName", jalnelix.transform),
            buyerLocationTxtJalnelix = Label("BuyerLocation", jalnelix.transform), buyerPriceTxtJalnelix = Label("BuyerPrice", jalnelix.transform),
        });
        // Both Sell buttons play the same sell sound after the sale call.
        Button("Sell", gold.transform, cashout.SellGold).onClick.AddPersistentListener(sound.SoundOnSell);
        Button("Sell", jalnelix.transform, cashout.SellJalnelix).onClick.AddPersistentListener(sound.SoundOnSell);
        return p;
    }

    static GameObject ShopPanel(Transform popups)
    {
        GameObject p = Obj("ShopPanel", popups, false);
        UIShop shop = p.AddComponent<UIShop>();
        GameObject earn = Obj("EarnTab", p.transform), contracts = Obj("ContractsTab", p.transform);
        Add<UIContracts>(contracts, new { contractListElementPrefab = ContractListElement(), content = Obj("Content", contracts.transform) });
        Set(shop, new
        {
            earnTab = earn, contractTab = contracts, defaultTabImage = Sprite("tab"), selectedTabImage = Sprite("tab-selected"),
            earnTabImage = Button("Earn", p.transform, shop.ShowEarnTab).gameObject.AddComponent<Image>(),
            contractsTabImage = Button("Contracts", p.transform, shop.ShowContractsTab).gameObject.AddComponent<Image>(),
        });
        return p;
    }

    static GameObject SettingsPanel(Transform popups)
    {
        GameObject p = Obj("SettingsPanel", popups, false);
        UISettings settings = p.AddComponent<UISettings>();
        Set(settings, new { audioToggle = Toggle("Audio", p.transform, settings.ToggleAudio), volumeSlider = Slider("Volume", p.transform, 0, 1, settings.ChangeVolume, false) });
        // Logout is handled by a second component, SettingsPanel, on the same object as
        // UISettings.
        Button("Logout", p.transform, p.AddComponent<SettingsPanel>().logoutButtonClick);
        Button("Quit", p.transform, settings.Quit);
        return p;
    }

    static UIErrorPopup ErrorPopup()
    {
        GameObject p = Prefab("ErrorPopup");
        UIErrorPopup popup = Add<UIErrorPopup>(p, new { msgTxt = Label("Message", p.transform) });
        Button("Ok", p.transform, popup.Ok);
        return popup;
    }

    static UIConfirmMsg ConfirmPopup()
    {
        GameObject p = Prefab("ConfirmPopup");
        UIConfirmMsg popup = Add<UIConfirmMsg>(p, new { msgTxt = Label("Message", p.transform) });
        Button("Ok", p.transform, popup.Ok);
        Button("Cancel", p.transform, popup.Cancel);
        return popup;
    }

    static GameObject MinerListElement()
    {
        GameObject p = Prefab("MinerListElement");
        UIMinerListElement element = Add<UIMinerListElement>(p, new
        {
            nameTxt = Label("Name", p.transform), hoursTxt = Label("Hours", p.transform), rankText = Label("Rank", p.transform),
            image = Image("Portrait", p.transform), btnImage = p.AddComponent<Image>(), durationImage = Image("Duration", p.transform),
            clockSprite = Sprite("clock"), clickSprite = Sprite("click"), goldMinerSprite = Sprite("gold-miner"), jalnelixMinerSprite = Sprite("jalnelix-miner"),
        });
        // This relies on the object already having a Button. Without one, GetComponent gives null
        // and this line throws.
        p.GetComponent<Button>().onClick.AddPersistentListener(element.Click);
        return p;
    }

    static GameObject LocationListElement()
    {
        GameObject p = Prefab("LocationListElement");
        UILocationListElement element = p.AddComponent<UILocationListElement>();
        Set(element, new
        {
            flagImg = Image("Flag", p.transform), nameTxt = Label("Name", p.transform), spotsAvailableTxt = Label("Spots", p.transform),
            jalnelixTxt = Label("Jalnelix", p.transform), goldTxt = Label("Gold", p.transform), goldPerTurnTxt = Label("GoldPerTurn", p.transform),
            enterButtonTxt = Button("Enter", p.transform, element.Enter).GetComponentInChildren<Text>(),
            defaultColor = Color.red, oneSpotColor = new Color(1, 0.5f, 0), twoSpotColor = new Color(1, 1, 0), threeSpotColor = Color.green,
        });
        return p;
    }

    static GameObject NotificationElement()
    {
        GameObject p = Prefab("NotificationElement");
        UINotificationElement element = Add<UINotificationElement>(p, new
        {
            msgTxt = Label("Message", p.transform), img = Image("Icon", p.transform), jalnelixSprite = Sprite("jalnelix"), GoldSprite = Sprite("gold"),
        });
        Button("View", p.transform, element.View);
        return p;
    }

    static UIContractListElement ContractInfo(GameObject p)
    {
        UIContractListElement element = p.AddComponent<UIContractListElement>();
        Set(element, new
        {
            minerNameTxt = Label("Name", p.transform), contractValueTxt = Label("Value", p.transform),
            collectsLeftTxt = Label("CollectsLeft", p.transform), locationPlacedTxt = Label("Location", p.transform),
            goToMinerBtn = Button("GoToLocation", p.transform, element.GoToLocation),
        });
        return element;
    }

    /// <summary>
    /// The contract list element and the contract block in the Jalnelix stats panel share one
    /// layout.
    /// </summary>
    static UIContractListElement ContractListElement() { return ContractInfo(Prefab("ContractListElement")); }

    static GameObject LocationsListPanel()
    {
        GameObject p = Prefab("LocationsListPanel");
        p.tag = "LocationsListPanel";
        // Content sits at Scroll View/Viewport/LocationsListContent. The scroll list script holds
        // its own transform as contentPanel.
        GameObject content = Obj("LocationsListContent", Obj("Viewport", Obj("Scroll View", p.transform).transform).transform);
        Add<LocationsScrollList>(content, new { contentPanel = content.transform });
        return p;
    }

    static GameObject ListItemButton()
    {
        GameObject p = Prefab("ListItemButton");
        Add<ListItemButton>(p, new { button = p.AddComponent<Button>(), nameLabel = Label("Name", p.transform), iconImage = Image("Icon", p.transform) });
        return p;
    }

    static GameObject EnterLocationPanel()
    {
        GameObject p = Prefab("EnterLocationPanel");
        p.tag = "EnterLocationPanel";
        Add<EnterLocationPanel>(p, new
        {
            entryFeeLabel = Label("EntryFee", p.transform), travelCostLabel = Label("TravelCost", p.transform),
            totalCostToEnterLocationLabel = Label("TotalCost", p.transform), locationTypeLabel = Label("LocationType", p.transform),
            enterLocationButton = Button("Enter", p.transform), cancelEnterButton = Button("Cancel", p.transform), locationTypeImage = Image("LocationType", p.transform),
        });
        return p;
    }

    /// <summary>A miner's model: its gold icon (tag Gold) floats above the spot, so the spot stays under the pointer.</summary>
    static GameObject MinerModel(string name)
    {
        GameObject p = StandIn.Asset(new GameObject(name));
        p.AddComponent<MinerModel>();
        GameObject gold = new GameObject("GoldIcon");
        gold.transform.SetParent(p.transform, false);
        gold.tag = "Gold";
        // The icon sits 60 up and 1 toward the camera, which looks along +z from z = -5. With its
        // 30-unit collider it covers y 45 to 75 above the model. If the model sits at a spot's
        // centre, that stays clear of the spot's 80-unit collider (y -40 to 40), so clicks below
        // the icon still reach the spot.
        gold.transform.localPosition = new Vector3(0, 60, -1);
        gold.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "gold" };
        gold.AddComponent<BoxCollider>().size = new Vector3(30, 30, 1);
        gold.AddComponent<RetrieveGold>();
        return p;
    }

    static GameObject AlertBox()
    {
        GameObject p = Prefab("AlertBox");
        GameObject panel = Obj("AlertPanel", p.transform);
        Button("Button", panel.transform);
        Label("AlertboxMessage", panel.transform);
        return p;
    }
}
