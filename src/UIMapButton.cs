using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Map pin carrying a rank value; Click currently does nothing.
/// </summary>
public class UIMapButton : MonoBehaviour {
    [SerializeField]
    private Image pinImage;
    public int Rank;
    public void Click()
    {
    }
}
