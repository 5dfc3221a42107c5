/*
 * Serializable shapes for a buyer price list, where each BuyerPrice pairs a price with an index,
 * name and record metadata.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuyerPrice
{
	public float price;
	public string _id;
	public string name;
	public int price_index;
	public string updated_at;
	public string created_at;
}

[Serializable]
public class BuyersResponseModel
{
	public List<BuyerPrice> buyerPrice;
}
