/*
 * Pairs a miner's stats with a list item. On Start and on each RefreshDisplay call, the scroll
 * list destroys every child of its content panel and then calls AddButtons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HiredMinersScrollListItem
{
    public MinerStats miner;

    public HiredMinersScrollListItem(MinerStats _miner)
    {
        miner = _miner;
    }
}

public class HiredMinersScrollList : MonoBehaviour
{

    public List<HiredMinersScrollListItem> itemList;
    public Transform contentPanel;
    public SimpleObjectPool buttonObjectPool;

    // Use this for initialization
    void Start()
    {
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        // Unity's bool check on this fails for a destroyed component, which skips the clearing,
        // but AddButtons still runs.
        if (this)
        {
            foreach (Transform child in contentPanel)
            {
                // Destroy takes effect at the end of the frame, so destroying children while
                // looping over them does not disturb the loop.
                Destroy(child.gameObject);
            }
        }

        AddButtons();
    }

    private void AddButtons()
    {
    
    }
}
