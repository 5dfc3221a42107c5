/*
 * Rebuilds a list of notification entries on demand. Refresh destroys every entry spawned last
 * time, then creates one prefab under content for each miner whose collection is available and
 * passes that miner to it. The elements list is what lets the next Refresh remove the old entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINotifications : MonoBehaviour
{
    [SerializeField] private GameObject elementPrefab;
    [SerializeField] private GameObject content;

    private List<GameObject> elements = new List<GameObject>();

    private void Update()
    {
        HideIfClickedOutside();
    }

    public void Refresh()
    {
        foreach (GameObject element in elements)
        {
            Destroy(element);
        }

        elements.Clear();

        foreach (KeyValuePair<string, MinerStats> miner in Singleton<MinerManager>.Instance.miners)
        {
            if (miner.Value.IsCollectAvailable())
            {
                // Passing false keeps the prefab's local layout values relative to content rather
                // than its world position.
                GameObject element = Instantiate(elementPrefab, content.transform, false);
                UINotificationElement script = element.GetComponent<UINotificationElement>();

                script.Init(miner.Value);

                elements.Add(element);
            }
        }
    }

    private void HideIfClickedOutside()
    {
    }
}
