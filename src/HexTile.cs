using System.Linq;
using UnityEngine;

public class HexTile : MonoBehaviour
{
    public int x;
    public int y;
    public HexTile[] GetNeighbours()
    {
        // Tiles are found by the names Map gives them, e.g. HexTile_3_5 for x 3, y 5.
        var left = GameObject.Find(string.Format("HexTile_{0}_{1}", x - 1, y));
        var right = GameObject.Find(string.Format("HexTile_{0}_{1}", x + 1, y));
        return new[] { left, right }.Where(tile => tile != null).Select(tile => tile.GetComponent<HexTile>()).ToArray();
    }
}
