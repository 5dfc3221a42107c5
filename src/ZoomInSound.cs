/*
 * Caches the AudioSource on the same object at Start and plays it when PlaySound is called.
 */
using UnityEngine;

public class ZoomInSound : MonoBehaviour
{

    public AudioSource audio;

    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    public void PlaySound()
    {
        audio.Play();
    }
}
