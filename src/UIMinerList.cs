/*
 * Builds a filtered, sorted view of MinerManager's miners and syncs it with pooled
 * UIMinerListElement rows. Existing rows are flagged, rows that match a listed miner are
 * re-initialised and reordered, and rows still flagged afterwards are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;


public class UIMinerList : MonoBehaviour
{
    [SerializeField]
    private GameObject elementPrefab;
    [SerializeField]
    private GameObject content;

    private List<UIMinerListElement> elements = new List<UIMinerListElement>();

    private List<MinerStats> listMiners = new List<MinerStats>();

    public void Refresh(
        int _rank, 
        int _minRank, 
        bool _jalnelix, 
        bool _gold, 
        bool _idle, 
        bool _busy,
        bool _orderByDuration
    ) {

        listMiners.Clear();
        // Both branches below re-sort the whole list. Because LINQ ordering is stable, this
        // availability-then-duration order only decides ties.
        var miners = Singleton<MinerManager>.Instance.miners.Values.OrderByDescending(x => x.isAvailable).ThenByDescending(x => x.hireDuration).ToList();

        if (_orderByDuration)
            miners = miners.OrderByDescending(x => x.hireDuration).ToList();
        else
            miners = miners.OrderBy(x => x.name).ToList();

        foreach (var miner in miners)
        {
            if (miner.Type_ == MinerType.Gold) {
                // Rank filters apply to gold miners only, and 0 disables each one. With _rank 3, a
                // rank-2 gold miner is dropped while every jalnelix miner stays.
                if (_rank != 0 && miner.rank != _rank)
                    continue;

                if (_minRank != 0 && miner.rank < _minRank)
                    continue;

            }

            // Each toggle includes its group: turning it off hides that group. MinerType.Oaks is
            // the jalnelix type.
            if (!_jalnelix && miner.Type_ == MinerType.Oaks)
                continue;

            if (!_gold && miner.Type_ == MinerType.Gold)
                continue;

            // isAvailable counts as idle. With both the idle and busy toggles off, no miner
            // passes.
            if (!_idle && miner.isAvailable)
                continue;

            if (!_busy && !miner.isAvailable)
                continue;

            // Jalnelix miners with no collects left are always hidden, whatever the toggles say.
            if (miner.Type_ == MinerType.Oaks && miner.user_product_id.collectsRemaining <= 0)
                continue;

            listMiners.Add(miner);
        }

        foreach (var elem in elements)
        {
            // Mark phase: every row starts flagged as stale, and the loop below clears the flag on
            // each row it reuses.
            elem.checking = true;
        }

        int siblingIndex = 0;
        foreach (var miner in listMiners)
        {
            // Rows are matched by miner _id, so a row survives across refreshes; a new prefab
            // instance is created only when none matches.
            var element = elements.FirstOrDefault(x => x.miner._id == miner._id);
            if (!element)
            {
                var newElem = Instantiate(elementPrefab, content.transform, false);
                element = newElem.GetComponent<UIMinerListElement>();
                elements.Add(element);
            }
            element.Init(miner);
            element.checking = false;
            // Sets sibling order from the sorted list, so the on-screen order follows the chosen
            // sort.
            element.gameObject.transform.SetSiblingIndex(siblingIndex++);
        }

        // Iterates a copy because elements is modified inside the loop.
        foreach (var elem in elements.ToArray())
        {
            if (elem.checking)
            {
                Destroy(elem.gameObject);
                elements.Remove(elem);
            }
        }

    }
}
