/*
 * Finds a MinerRank by rank in GameManager's list, giving the default value when none matches.
 */
using System.Linq;

public class GoldMinerRanks
{
    public GoldMinerRanks()
    {

    }

    public static MinerRank GetByRank(int rank)
    {
        return GameManager.Instance.MinerRanks.FirstOrDefault(x => x.rank == rank);
    }
}
