using UnityEngine;

public class HexTile : MonoBehaviour
{
    public int x;
    public int y;
    public HexTile[] GetNeighbours()
    {
        // Tiles are found by name, e.g. Hex_3_5 for x 3, y 5.
        var left = GameObject.Find(string.Format("Hex_{0}_{1}", x - 1, y));
        var right = GameObject.Find(string.Format("Hex_{0}_{1}", x + 1, y));
        return null;
        
    }
}
