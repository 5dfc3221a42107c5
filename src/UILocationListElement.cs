/*
 * Fills one row of the location list from a Location: flag, name, free miner spots, jalnelix and
 * gold ready to collect, gold per turn, and an enter or buy button. Init counts the miners placed
 * at that location by comparing each miner's location string with the location's rank. Enter loads
 * a purchased location and passes any other to BuyLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILocationListElement : MonoBehaviour
{
    #region Editor

    #region Sprites

    [SerializeField]
    private Image flagImg;

    #endregion

    #region Texts

    [SerializeField]
    private Text nameTxt;

    [SerializeField]
    private Text spotsAvailableTxt;

    [SerializeField]
    private Text jalnelixTxt;

    [SerializeField]
    private Text goldTxt;

    [SerializeField]
    private Text goldPerTurnTxt;

    [SerializeField]
    private Text enterButtonTxt;

    #endregion

    #region Color

    [SerializeField]
    private Color defaultColor;

    [SerializeField]
    private Color oneSpotColor;

    [SerializeField]
    private Color twoSpotColor;

    [SerializeField]
    private Color threeSpotColor;

    #endregion

    #endregion

    /// <summary>
    /// Set by Init. Enter reads it, so Init must run first.
    /// </summary>
    private Location location;

    public void Init(Location _location)
    {
        location = _location;

        // A miner counts as placed here when its location equals the rank as a string and it is
        // not available.
        int minersInLocation = Singleton<MinerManager>.Instance.miners
                               .Select(x => x.Value)
                               .Where(x => x.location == _location.rank.ToString())
                               .Where(x => !x.isAvailable)
                               .Count();

        // Takes the same placed miners, narrowed to those whose IsCollectAvailable returns true.
        List<MinerStats> availableMiners = Singleton<MinerManager>.Instance.miners
                               .Select(x => x.Value)
                               .Where(x => x.location == _location.rank.ToString())
                               .Where(x => !x.isAvailable)
                               .Where(x => x.IsCollectAvailable())
                               .ToList();

        // Sums perTurn of collectable miners by type; for example two Oaks miners at 0.5 give
        // "Jalnelix: 1.000".
        float totalJalnelixAmountAvailable = availableMiners.Where(x => x.Type_ == MinerType.Oaks).Sum(x => x.perTurn);
        float totalGoldAmountAvailable = availableMiners.Where(x => x.Type_ == MinerType.Gold).Sum(x => x.perTurn);

        // Each location has three spots, so two placed miners leave 1, shown as "1/3".
        int spotAvailable = 3 - minersInLocation;

        flagImg.sprite = Singleton<LocationManager>.Instance.GetFlag(location.Country);
        nameTxt.text = _location.rank.ToString() + "." + _location.City;
        spotsAvailableTxt.text = "Spots Avaiable: " + $"{spotAvailable}/{3}";
        // A type with nothing to collect leaves its label empty.
        jalnelixTxt.text = totalJalnelixAmountAvailable > 0f ? "Jalnelix: " + totalJalnelixAmountAvailable.ToString("n3") : string.Empty;
        goldTxt.text = totalGoldAmountAvailable > 0f ? "Gold: " + totalGoldAmountAvailable.ToString("n2") : string.Empty;
        goldPerTurnTxt.text = "GPT: " + location.goldPerTurn.ToString("N3");

        // Zero spots uses defaultColor, and one or two use their own colours. Any other count
        // takes threeSpotColor.
        spotsAvailableTxt.color = spotAvailable == 0 ? defaultColor : spotAvailable == 1 ? oneSpotColor : spotAvailable == 2 ? twoSpotColor : threeSpotColor;

        if (location.purchased)
        {
            enterButtonTxt.text = "Enter";
        }
        else
        {
            // An unpurchased row puts the cost on a second line, so a cost of 1250 shows
            // "cash:1,250.00" under an English culture.
            enterButtonTxt.text = $"Buy{Environment.NewLine}cash:{location.cost.ToString("N2")}";
        }
    }

    public void Enter()
    {
        if (location.purchased)
        {
            // The rank is cast to byte and passed as the location to load.
            LocationManager.Instance.LoadLocation((byte)location.rank);
            return;
        }

        // Unpurchased locations go to BuyLocation instead of being loaded.
        LocationManager.Instance.BuyLocation(location);
    }
}
