/*
 * Lists the locations that match the search box. Rows are rebuilt on enable and whenever the miner
 * or location list reports a refresh. Handlers are added in OnEnable and removed in OnDisable, and
 * OnDestroy removes them again through OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILocationList : MonoBehaviour {

    [SerializeField]
    private GameObject elementPrefab;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private InputField searchIF;

    private List<UILocationListElement> elements = new List<UILocationListElement>();

    private void OnEnable()
    {
        Refresh();
        MinerManager.Instance.OnMinerListRefreshed += Instance_OnMinerListRefreshed;
        LocationManager.Instance.OnLocationListRefreshed += Instance_OnLocationListRefreshed;
    }

    private void OnDisable()
    {
        MinerManager.Instance.OnMinerListRefreshed -= Instance_OnMinerListRefreshed;
        LocationManager.Instance.OnLocationListRefreshed -= Instance_OnLocationListRefreshed;
    }

    private void Instance_OnLocationListRefreshed()
    {
        Refresh();
    }

    private void Instance_OnMinerListRefreshed()
    {
        Refresh();
    }

    public void Refresh()
    {
        // A blank search matches every location. Otherwise a location matches when its continent,
        // country or city equals the search text, ignoring case and outer spaces, so " paris "
        // matches "Paris" but "Par" does not. Unpurchased locations sort before purchased ones,
        // then by rank.
        IEnumerable<Location> query = LocationManager.Instance.locations.Where(x => (string.IsNullOrWhiteSpace(searchIF.text)) ||
                               (x.Continent.ToLower().Trim() == searchIF.text.ToLower().Trim() ||
                                x.Country.ToLower().Trim() == searchIF.text.ToLower().Trim() ||
                                x.City.ToLower().Trim() == searchIF.text.ToLower().Trim()))
                       .OrderBy(x => x.purchased).ThenBy(x => x.rank);
        List<Location> list = query.ToList();
        // Old rows are destroyed and the list is cleared before new rows are built, so repeated
        // refreshes don't pile up rows.
        foreach (UILocationListElement element in elements)
        {
            Destroy(element.gameObject);
        }
        elements.Clear();
        foreach (Location location in list)
        {
            // Each row is parented keeping world position, then its scale is set to 1 on x and y.
            GameObject go = Instantiate(elementPrefab, content.transform, true);
            go.transform.localScale = new Vector3(1f, 1f, 0f);
            UILocationListElement element = go.GetComponent<UILocationListElement>();
            elements.Add(element);
            element.Init(location);
            // Each new row moves to the top, so the display reverses the sort: purchased locations
            // come first, with the highest rank at the very top.
            element.gameObject.transform.SetAsFirstSibling();
        }
    }

    public void CollectAll()
    {
        MinerManager.Instance.CollectAll();
    }

    private void OnDestroy()
    {
        OnDisable();
    }
}
