/*
 * Blinks a UI element by swapping the Image sprite on this object every interval seconds, after
 * startDelay. isBlinking keeps StartBlink from scheduling a second repeat, and nothing is
 * scheduled while imageToToggle is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFlash : MonoBehaviour
{
    public Sprite[] images;

    bool isBlinking;

    int blinkImage;
    public float interval = 1f;
    public float startDelay = 0.5f;
    public bool currentState = true;
    public bool defaultState = true;

    public MaskableGraphic imageToToggle;

    void Start()
    {
        imageToToggle.enabled = defaultState;
        StartBlink();
    }

    public void StartBlink()
    {
        if (isBlinking)
            return;

        if (imageToToggle != null)
        {
            isBlinking = true;
            InvokeRepeating("ToggleState", startDelay, interval);
        }
    }

    public void ToggleState()
    {
        GetComponent<Image>().sprite= images[blinkImage];
        blinkImage++;
        // The modulo keeps the index at 0 or 1, so only images[0] and images[1] alternate: 0, 1,
        // 0, 1.
        blinkImage %= 2;
    }
}
