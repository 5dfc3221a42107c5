/*
 * Crossfades between two audio sources, each playing a clip picked at random, and keeps doing so.
 * Start silences both sources and calls ChangeMusic. ChangeMusic starts a coroutine that plays the
 * idle source, fades it up while fading the other down, then stops the old source and gives it a
 * new random clip. Update counts down the playing clip's remaining time and starts the next fade
 * crossFadeTime seconds before that clip ends.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    AudioSource musicSource1;
    [SerializeField]
    AudioSource musicSource2;

    [SerializeField]
    AudioClip[] musicClips;

    bool music1Active;
    float duration;
    /// <summary>
    /// Fade length in seconds. At 60 frames a second each step moves a volume by about 0.00167, so
    /// a full fade takes about 600 frames.
    /// </summary>
    float crossFadeTime = 10;

    //audio 
    void Start()
    {
        musicSource1.volume = 0f;
        musicSource2.volume = 0f;
        musicSource1.clip = musicClips[Random.Range(0, musicClips.Length)];
        musicSource2.clip = musicClips[Random.Range(0, musicClips.Length)];
        ChangeMusic();
    }

    public void Update()
    {
        duration -= Time.deltaTime;
        if (duration <= crossFadeTime)
        {
            ChangeMusic();
        }
    }

    public void ChangeMusic()
    {
        // Cancels any fade still running, so that two coroutines never change the volumes at once.
        StopAllCoroutines();
        StartCoroutine(ChangeMusicIEnumerator());
    }

    IEnumerator ChangeMusicIEnumerator()
    {
        if (music1Active)
        {
            musicSource2.Play();
        }
        else
        {
            musicSource1.Play();
        }
        music1Active = !music1Active;

        // This runs before the coroutine's first yield, so duration is reset during the
        // ChangeMusic call itself.
        duration = music1Active ? musicSource1.clip.length : musicSource2.clip.length;

        while (music1Active ? musicSource1.volume < 1f : musicSource2.volume < 1)
        {
            musicSource1.volume += Time.deltaTime / crossFadeTime * (music1Active ? 1 : -1);
            musicSource2.volume += Time.deltaTime / crossFadeTime * (music1Active ? -1 : 1);
            yield return null;
        }

        if (music1Active)
        {
            musicSource2.Stop();
            musicSource2.clip = musicClips[Random.Range(0, musicClips.Length)];
        }
        else
        {
            musicSource1.Stop();
            musicSource1.clip = musicClips[Random.Range(0, musicClips.Length)];
        }
    }
}
