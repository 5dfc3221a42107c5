/*
 * Attaches a MinerStats record to a scene object so that components such as RetrieveGold can read
 * it.
 */
using UnityEngine;

public class MinerModel : MonoBehaviour
{
    public MinerStats miner;

    public bool checking = false;
}
