/*
 * Serializable shapes for a miner rank list, where each MinerRank holds a rank number, a cost and
 * a bag value with record metadata.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MinerRank
{
	public int rank;
	public float cost;
	public float bag;
	public string _id;
	public string name;
	public string updated_at;
	public string created_at;
}

[Serializable]
public class MinerRankResponseModel
{
	public List<MinerRank> minerRank;
}
