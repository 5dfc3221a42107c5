/*
 * Rebuilds the contract list each time it is enabled. Old rows are destroyed, then one row is made
 * for every Oaks miner that still has collects remaining.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class UIContracts : MonoBehaviour {

    [SerializeField]
    private UIContractListElement contractListElementPrefab;

    [SerializeField]
    private GameObject content;

    private void OnEnable()
    {
        RefreshList();
    }

    public void RefreshList()
    {
        foreach (Transform child in content.transform)
        {
            // Unity's Destroy is deferred to the end of the frame, so old rows still exist while
            // the new ones are added.
            Destroy(child.gameObject);
        }
        List<KeyValuePair<string, MinerStats>> filterList = MinerManager.Instance.miners.Where(x => x.Value.Type_ == MinerType.Oaks).ToList();
        foreach(KeyValuePair<string, MinerStats> miner in filterList)
        {
            // Hide the ones that have been completely collected
            if (miner.Value.user_product_id.collectsRemaining <= 0)
            {
                continue;
            }
            UIContractListElement listElement = Instantiate(contractListElementPrefab, content.transform);
            listElement.Init(miner.Value);
        }
    }
}
