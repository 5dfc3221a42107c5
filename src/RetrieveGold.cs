/*
 * Shows this object's renderer only while its miner can collect. On a left click that raycasts
 * onto a Gold-tagged collider of the same miner, it asks MinerManager to collect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RetrieveGold : MonoBehaviour
{
	Renderer rndr;

    MinerModel minerModel;
    
    void Start()
	{
		rndr = GetComponent<Renderer>();
        minerModel = GetComponentInParent<MinerModel>();
        rndr.enabled = false;
    }


    void Update() {

        rndr.enabled = minerModel.miner.IsCollectAvailable();
        
        // Clicks over UI are ignored. Every miner's copy runs this code, so the id check below
        // lets only the copy whose miner was hit call Collect.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			    RaycastHit hit;
			    if(Physics.Raycast(ray, out hit) && hit.collider.tag == "Gold") {
                    if (hit.collider.gameObject.GetComponentInParent<MinerModel>().miner._id != minerModel.miner._id)
                    {
                        return;
                    }
                    Singleton<MinerManager>.Instance.Collect(minerModel.miner);
                }
        }
    }
}
