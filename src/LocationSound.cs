/*
 * Plays a click, sell or buy clip on the object's AudioSource. Each method swaps the clip and
 * restarts playback. Start replaces any audioSource set in the inspector with the AudioSource on
 * this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocationSound : MonoBehaviour
{

    public AudioSource audioSource;
    public AudioClip clickSound, sellSound, buySound;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }


    public void SoundOnButton()
    {
        audioSource.clip = clickSound;
        audioSource.Play();
    }

    public void SoundOnSell()
    {
        audioSource.clip = sellSound;
        audioSource.Play();
    }

    public void SoundOnBuy()
    {
        audioSource.clip = buySound;
        audioSource.Play();
    }
}
