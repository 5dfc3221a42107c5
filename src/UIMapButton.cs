using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Map pin carrying a rank value; Click enters or offers that location.
/// </summary>
public class UIMapButton : MonoBehaviour {
    [SerializeField]
    private Image pinImage;
    public int Rank;
    public void Click()
    {
        FindObjectOfType<UIWorld>().EnterLocation(Rank);
    }
}
