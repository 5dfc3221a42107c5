using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Pickaxe : MonoBehaviour
{

    public Slider slider;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Turns slider.value × 20 degrees every frame, e.g. 10 degrees per frame at 0.5.
        transform.Rotate(new Vector3(0f, 0f, slider.value * 20f));
    }
}
