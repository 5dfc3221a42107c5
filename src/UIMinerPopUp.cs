/*
 * A floating status popup for one miner, looked up by id. Each frame it reads the miner from
 * MinerManager.miners, updates the name and the two progress fills, and closes itself through
 * UIManager when the pointer is off the UI and over nothing within 8 units. Cancel asks
 * MinerManager to stop the miner.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinerPopUp : MonoBehaviour {
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image clockFillImage;

    [SerializeField]
    private Image turnProgress;

    private string minerId;

    public void Init(string _minerId) {
        minerId = _minerId;
    }

    void Update () {
        var miner = Singleton<MinerManager>.Instance.miners[minerId];
        if (miner != null) {

            nameText.text = miner.name;

            // A miner with a TotalTime of zero shows a full clock instead of its Progress.
            if (miner.TotalTime == 0)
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
        // This runs every frame, not only on clicks, so moving the cursor off all colliders within
        // 8 units closes the popup.
        if (!Physics.Raycast(ray, out hit, 8f)) {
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
