/*
 * Declares the popup identifiers, with None as -1, and two miner kinds.
 */
using UnityEngine;

public enum LocationPopup
{
	None = -1,
	PlaceMiner = 0,
	HireMiner = 1,
	Cashout = 2,
	Shop = 3,
	Setting = 4,
	Exit = 5,
	Notification = 6,
	Locations = 7
}

public enum MinerType
{
	Gold = 0,
	Oaks = 1
}
