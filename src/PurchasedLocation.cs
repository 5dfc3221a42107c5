/*
 * Record of a bought location with its rank, id, status flags, and creation and expiry dates, held
 * in auto-properties.
 */
using System;
using UnityEngine;

public class PurchasedLocation
{
	public int locationRank { get; set; }
    public string _id { get; set; }
    public bool isDeleted { get; set; }
    public bool isActive { get; set; }

    public DateTime createdDate { get; set; }

    public DateTime locationExpiryDate { get; set; }
}
