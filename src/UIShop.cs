/*
 * Switches the shop between two tabs. Each Show method gives its tab button the selected sprite,
 * sets the other button back to the default sprite, and activates only its own content object.
 * Start opens the contracts tab, so that is the tab shown first.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIShop : MonoBehaviour
{
    [SerializeField] private Image earnTabImage;
    [SerializeField] private Image contractsTabImage;
    [SerializeField] private Sprite defaultTabImage;
    [SerializeField] private Sprite selectedTabImage;
    [SerializeField] private GameObject earnTab;
	[SerializeField] private GameObject contractTab;

    private void Start()
    {
        ShowContractsTab();
    }

    public void ShowEarnTab()
    {
        earnTabImage.sprite = selectedTabImage;
        contractsTabImage.sprite = defaultTabImage;
		contractTab.SetActive(false);
        earnTab.SetActive(true);
    }

    public void ShowContractsTab()
    {
        earnTabImage.sprite = defaultTabImage;
        contractsTabImage.sprite = selectedTabImage;
		earnTab.SetActive(false);
        contractTab.SetActive(true);
    }
}
