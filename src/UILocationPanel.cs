/*
 * The location scene's HUD. On Awake it registers itself with UIManager and asks MinerManager to
 * fetch hired miners. Each frame it turns a left click into a mine-spot selection or into closing
 * popups, and it redraws the clock, the currencies and the count of miners ready to collect.
 * SwitchPanel keeps the popups in popupPanels mutually exclusive, and ShowMinerPanelSubPanel picks
 * one of the miner panel's three views. Error and confirm popups are created as children, with at
 * most one of each kept alive. Globe returns to the world map.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class UILocationPanel : MonoBehaviour
{
    public UILocationInfoPanel uiLocationInfoPanel
    { get; set; }

    [SerializeField]
    private Text clock;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private Text oaksText;
    [SerializeField]
    private Text cashText;

    [SerializeField]
    private Text continentName;
    [SerializeField]
    private Text countryName;
    [SerializeField]
    private Text cityName;
    [SerializeField]
    private Text locationName;
    [SerializeField]
    private UINotifications notificationsPanel;
    [SerializeField]
    private Text notificationCountTxt;
    [SerializeField]
    private Button exitButton;
    [Header("Popups")]

    [SerializeField]
    private GameObject[] popupPanels;

    [SerializeField]
    private GameObject locationInfoPanel;

    /// <summary>
    /// Index into popupPanels of the open popup, or -1 when none is open. SwitchPanel compares
    /// against it so that asking for the open popup again closes it.
    /// </summary>
    private int currentPopup = -1;

    [Header("Place Miner Panel")]
    [SerializeField]
    private GameObject placeMinerPanel;

    [Header("Miner Panel")]
    [SerializeField]
    private GameObject minerPanel;
    [SerializeField]
    private GameObject goldMinerStatsPanel;
    [SerializeField]
    private GameObject jalnelixMinerStatsPanel;
    [SerializeField]
    private GameObject newMinerPanel;

    [Header("Locations Panel")]
    private GameObject locationListPanel;

    [Header("Error Popup")]
    [SerializeField]
    private UIErrorPopup errorPrefab;

    [Header("Confirm Popup")]
    [SerializeField]
    private UIConfirmMsg confirmPrefab;

    private UIErrorPopup lastErrorPopup;

    private UIConfirmMsg lastConfirmPopup;

    private DateTime startTime = DateTime.Now;

    private void OnEnable()
    {
        // Applies the saved volume and mute setting every time the panel is enabled, not only on
        // the first load.
        AudioListener.volume = UserSettings.Instance.Volume;
        AudioListener.pause = !UserSettings.Instance.AudioOn;
    }

    private void Awake()
    {
        // Lets other components reach this panel through UIManager. UIMinerListElement.Click
        // depends on this being set before any row is clicked.
        Singleton<UIManager>.Instance.locationPanel = this;
        Singleton<MinerManager>.Instance.GetHiredMinersFromServer();
        // locationInfoPanel must be assigned in the inspector, because the cached component is
        // read from it here.
        uiLocationInfoPanel = locationInfoPanel.GetComponent<UILocationInfoPanel>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A click on a UI element is ignored here, so pressing a button neither selects a spot
            // nor closes the open popup.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // A hit on a collider not tagged MineSpot does nothing. Only a click that hits nothing
            // at all closes every popup.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag == "MineSpot")
                {
                    // The spot is stored as selected even when it is unavailable, but the hire
                    // popup only opens for an available spot. If the hire popup is already open,
                    // SwitchPanel toggles it closed instead.
                    Singleton<GameManager>.Instance.selectedSpot = hit.collider.gameObject;
                    if(hit.collider.gameObject.GetComponent<MineSpotScript>().available)
                        SwitchPanel((int)LocationPopup.HireMiner);
                }
            }
            else 
            {
                SwitchPanel(-1);
            }
        }

        // Shows day/month/year with 12-hour time and an AM/PM marker, refreshed every frame.
        clock.text = DateTime.Now.ToString("d/M/yyyy h:mm:ss tt");
        // "n3" adds group separators and three decimals, so 1234.5 shows as 1,234.500 in an
        // English culture.
        goldText.text = Singleton<GameManager>.Instance.greenGold.ToString("n3");
        oaksText.text = Singleton<GameManager>.Instance.jalnelix.ToString("n3");
        cashText.text = Singleton<GameManager>.Instance.cash.ToString("n2");

        // Recounted every frame from all miners whose IsCollectAvailable returns true.
        notificationCountTxt.text = Singleton<MinerManager>.Instance.miners.Where(x => x.Value.IsCollectAvailable()).Count().ToString();

    }

    public void ShowError(string error)
    {
        // Keeps a single error popup: the previous one is destroyed before the new one is created
        // under this panel.
        if (lastErrorPopup)
        {
            Destroy(lastErrorPopup.gameObject);
        }

        lastErrorPopup = Instantiate(errorPrefab, transform);
        // anchoredPosition is an offset from the prefab's anchors, so the popup lands half a unit
        // from wherever those anchors place it.
        lastErrorPopup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, 0.5f);

        lastErrorPopup.SetError(error);
    }

    /// <summary>
    /// 0 shows the new-miner form, 1 gold miner stats, 2 jalnelix miner stats; other values leave
    /// panels unchanged.
    /// </summary>
    public void ShowMinerPanelSubPanel(int index)
    {
        // Each case hides the other two views before showing its own, so exactly one is active
        // after 0, 1 or 2.
        switch (index)
        {
            case 0:
                goldMinerStatsPanel.SetActive(false);
                jalnelixMinerStatsPanel.SetActive(false);
                newMinerPanel.SetActive(true);
                break;
            case 1:
                newMinerPanel.SetActive(false);
                jalnelixMinerStatsPanel.SetActive(false);
                goldMinerStatsPanel.SetActive(true);
                break;
            case 2:
                newMinerPanel.SetActive(false);
                goldMinerStatsPanel.SetActive(false);
                jalnelixMinerStatsPanel.SetActive(true);
                break;
        }
    }

    public void RefreshLists()
    {
        // Rebuilds both the place-miner list and the miner panel's list. Both objects must carry
        // these components.
        placeMinerPanel.GetComponent<UIPlaceMiner>().Refresh();
        minerPanel.GetComponent<UIMinerPanel>().Refresh();
    }

    public void MinerListElementClick(MinerStats miner)
    {
        Singleton<MinerManager>.Instance.selectedMiner = miner;
        // The selection always changes, but the view only switches while the miner panel is open.
        // A Gold miner maps to view 1, and any other type maps to view 2.
        if (minerPanel.activeSelf)
        {
            ShowMinerPanelSubPanel(miner.Type_ == MinerType.Gold ? 1 : 2);
        }
    }

    public void SwitchPanel(int index)
    {
        // Hides every popup first, so at most one is visible when the call returns.
        foreach (var panel in popupPanels)
        {
            panel.SetActive(false);
        }

        // For example, with currentPopup 2, a second SwitchPanel(2) hides everything and resets to
        // -1. ToggleNotifications relies on this toggle behaviour.
        if (index == currentPopup || index == -1)
        {
            currentPopup = -1;
            return;
        }
        
        var panelId = (LocationPopup)index;
        currentPopup = index;
        // The index must match both the LocationPopup order and a slot in popupPanels. Any other
        // value apart from -1 throws at this line.
        popupPanels[index].SetActive(true);

        switch (panelId)
        {
            case LocationPopup.HireMiner:
                break;
            case LocationPopup.PlaceMiner:
                break;
            case LocationPopup.Notification:
                // Only the notifications popup does extra work when it opens: it reloads its list.
                notificationsPanel.Refresh();
                break;
        }

    }

    public void ShowLocationInfoPanel(bool show) {
        locationInfoPanel.SetActive(show);
    }

    public void ToggleNotifications()
    {
        SwitchPanel((int)LocationPopup.Notification);
    }

    public void Globe() {

        // In the Map scene this zooms out one level, treating location 1 as the top. If either
        // continent map is past 1, both continent maps reset; otherwise the main map resets.
        if (SceneManager.GetActiveScene().name == "Map") {
            var ui = FindObjectOfType<UIWorld>();
            if (ui.mainMap.currentLocation > 1) {

                if (ui.europeMap.currentLocation > 1 || ui.northAmericaMap.currentLocation > 1) {
                    ui.europeMap.changeLocation(1);
                    ui.northAmericaMap.changeLocation(1);
                }
                else {
                    ui.mainMap.changeLocation(1);
                }
            }
            
            // Closes popups on whichever UILocationPanel FindObjectOfType returns, not necessarily
            // this instance.
            FindObjectOfType<UILocationPanel>().SwitchPanel(-1);

        }
        else {
            // From any other scene it simply loads the Map scene.
            SceneManager.LoadScene("Map");
        }
    }

    public void ShowConfirmMessage(Action<bool> dialogResult, string msg)
    {
        // Uses the same single-instance rule as ShowError. The result callback and message go to
        // the new popup's Init.
        if (lastConfirmPopup)
        {
            Destroy(lastConfirmPopup.gameObject);
        }

        lastConfirmPopup = Instantiate(confirmPrefab, transform);
        lastConfirmPopup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, 0.5f);
        lastConfirmPopup.Init(dialogResult,msg);
    }
}
