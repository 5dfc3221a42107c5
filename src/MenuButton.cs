/*
 * Switches between menu panels found by name in the scene, keeping at most one open and tracking
 * it in curPanel. Start collects the panels in enum order, so each Panel value doubles as an index
 * into panels, then hides them all. Global's slot holds the exit location panel. ChangePanel
 * opens, switches and closes panels by int id, and the hire-miners panel is toggled on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    public enum Panel
    {
        Miner,
        Shop,
        Storage,
        Cashout,
        TierScreen,
        Settings,
        Global
    };

    GameObject minerPanel;
    GameObject shopPanel;
    GameObject storagePanel;
    GameObject globalPanel;
    GameObject cashoutPanel;
    GameObject tierScreenPanel;
    GameObject settingsPanel;
    GameObject exitLocationPanel;
    public GameObject hireNewMinersPanel;

    public List<GameObject> panels;
    public Panel curPanel;

    // Start is called before the first frame update
    void Start()
    {
        // Global means nothing is open. The Add calls below must follow the enum order, because
        // ChangePanel indexes panels with (int)Panel.
        curPanel = Panel.Global;
        panels = new List<GameObject>();
        // GameObject.Find returns null for missing or inactive objects, so the lookups must run
        // before the loop hides the panels. Null results are still added so that the indices line
        // up.
        minerPanel = GameObject.Find("MinerPanel");
        panels.Add(minerPanel);
        shopPanel = GameObject.Find("ShopPanel");
        panels.Add(shopPanel);
        storagePanel = GameObject.Find("StoragePanel");
        panels.Add(storagePanel);
        cashoutPanel = GameObject.Find("CashoutPanel");
        panels.Add(cashoutPanel);
        tierScreenPanel = GameObject.Find("TierScreenPanel");
        panels.Add(tierScreenPanel);
        settingsPanel = GameObject.Find("SettingsPanel");
        panels.Add(settingsPanel);
        exitLocationPanel = GameObject.Find("ExitLocationPanel");
        panels.Add(exitLocationPanel);

        hireNewMinersPanel = GameObject.Find("NewMinersPanel");
        
        
        // Start with every found panel hidden, skipping null slots.
        for (int i = 0; i < panels.Count; i++)
        {
            if (panels[i])
                panels[i].SetActive(false);
        }




    }

    /// <summary>
    /// id must be a Panel value from 0 to 6. For example, with Shop open, ChangePanel(2) hides Shop
    /// and shows Storage, and calling ChangePanel(2) again hides Storage and returns to Global.
    /// </summary>
    public void ChangePanel(int id)
    {
        if (id == (int)Panel.Global && curPanel != Panel.Global)
        {
            panels[(int)curPanel].SetActive(false);
                curPanel = (Panel)id;
                return;
        }
        else if(id == (int)Panel.Global)
        {
            // With nothing open and outside the Map scene, Global shows or hides the panel at index 6.
            if (SceneManager.GetActiveScene().name != "Map")
            {
                panels[(int)Panel.Global].SetActive(!panels[(int)Panel.Global].activeSelf);
                curPanel = Panel.Global;
                return;
            }
        }
        // A different id closes the current panel (for Global, the exit panel where there is one) and
        // opens the new one. The same id again closes it and falls back to Global.
        if (curPanel != (Panel)id)
        {
            if (panels[(int)curPanel])
            {
                panels[(int)curPanel].SetActive(false);
            }
            curPanel = (Panel)id;
            panels[(int)curPanel].SetActive(true);
        }
        else
        {
            panels[(int)curPanel].SetActive(false);

            curPanel = Panel.Global;
        }

    }

    /// <summary>
    /// Reports the hire-new-miners panel's state, not the miner panel's.
    /// </summary>
    public bool minerPanelIsActive()
    {
        return hireNewMinersPanel.activeSelf;
    }

    /// <summary>
    /// This panel is not in panels, so ChangePanel never closes it.
    /// </summary>
    public void HireNewMinerPanel()
    {
        if (!hireNewMinersPanel.activeSelf)
        {
            hireNewMinersPanel.SetActive(true);
        }
        else
        {
            hireNewMinersPanel.SetActive(false);
        }
    }    

    
}
