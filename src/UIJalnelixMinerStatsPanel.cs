/*
 * Every frame, refills the contract info element with the miner MinerManager currently has
 * selected, so the panel follows selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJalnelixMinerStatsPanel : MonoBehaviour
{
    [SerializeField] private UIContractListElement contractInfo;

    private void Update()
    {
        contractInfo.Init(Singleton<MinerManager>.Instance.selectedMiner);
    }
}
