/*
 * Uses the same lifecycle as UIMinerPopUp: look up the miner by id every frame, redraw it, close
 * when the pointer is over nothing within 8 units, and stop mining on Cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Jalnelix variant of the miner popup: shows remaining/total collects instead of hours.
/// </summary>
public class UIMinerPopupJalnelix : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image clockFillImage;
    [SerializeField]
    private Text txtClockText;

    [SerializeField]
    private Image turnProgress;

    private string minerId;

    public void Init(string _minerId)
    {
        minerId = _minerId;
    }

    void Update()
    {

        var miner = Singleton<MinerManager>.Instance.miners[minerId];
        if (miner != null)
        {
            // For example, 3 collects remaining out of 10 renders as "3/10", then a line break,
            // then "Clicks".
            txtClockText.text = string.Format("{0}/{1}{2}Clicks",miner.user_product_id.collectsRemaining, miner.user_product_id.totalCollects,System.Environment.NewLine);
            nameText.text = miner.name;

            // With no collects left, the clock shows full whatever Progress holds.
            if (miner.user_product_id.collectsRemaining <= 0)
            {
                clockFillImage.fillAmount = 1;
            }
            else
            {
                clockFillImage.fillAmount = (float)miner.Progress;
                
            }

            turnProgress.fillAmount = (float)miner.TurnProgress;
        }

        // While the pointer is over UI, the popup stays open.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            return;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Checked every frame, so the popup closes as soon as the cursor leaves all colliders
        // within 8 units.
        if (!Physics.Raycast(ray, out hit, 8f))
        {
            Singleton<UIManager>.Instance.CloseMinerPopup();
        }
    }

    public void Cancel()
    {
        var miner = Singleton<MinerManager>.Instance.miners[minerId];
        if (miner != null)
        {
            Singleton<MinerManager>.Instance.StopMining(miner);
        }
    }
}
