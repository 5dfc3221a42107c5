/*
 * When the scene starts, plays its audio and registers its mine spots and itself with the
 * managers. It then shows the location info panel, clears old miner models, loads miners for the
 * last loaded location's rank, and refreshes the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneStats : MonoBehaviour
{
	public GameObject[] locations;

	private void Start()
	{
		GetComponent<AudioSource>().Play();
		Singleton<MinerManager>.Instance.AddMineSpots(locations);
		Singleton<GameManager>.Instance.sceneStats = this;

        Singleton<UIManager>.Instance.locationPanel.ShowLocationInfoPanel(true);

        Singleton<MinerManager>.Instance.minerModels.Clear();
        Singleton<MinerManager>.Instance.LoadMiners(Singleton<LocationManager>.Instance.LastLoadedLocation.rank, locations);

        Singleton<UIManager>.Instance.locationPanel.uiLocationInfoPanel.Refresh();
    }


}
