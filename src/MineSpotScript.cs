/*
 * A numbered mine spot that, on hover while not available and not under UI, asks UIManager for a
 * miner popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MineSpotScript : MonoBehaviour
{
	public int ID;
	public bool available = true;

	private void OnMouseEnter()
	{
		if (!available && !EventSystem.current.IsPointerOverGameObject())
		{
			Singleton<UIManager>.Instance.ShowMinerPopup(this);
		}
	}
}
