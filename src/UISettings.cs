/*
 * Binds an audio toggle and a volume slider to UserSettings.Instance. Each change is saved and
 * applied to the global AudioListener, and Quit hands off to GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UISettings : MonoBehaviour {
    [SerializeField] private Toggle audioToggle;
    [SerializeField] private Slider volumeSlider;

    /// <summary>
    /// OnEnable clears this guard while it copies the stored values into the controls, so a
    /// ToggleAudio call during that copy is ignored. Without it the setting would be inverted,
    /// since ToggleAudio flips AudioOn instead of reading the toggle.
    /// </summary>
    private bool ok = false;

    void OnEnable()
    {
        ok = false;
        audioToggle.isOn = UserSettings.Instance.AudioOn;
        volumeSlider.value = UserSettings.Instance.Volume;
        ok = true;
    }

    public void ToggleAudio()
    {
        if (!ok)
            return;

        var settings = UserSettings.Instance;
        settings.AudioOn = !settings.AudioOn;
        UserSettings.Save(settings);
        AudioListener.pause = !settings.AudioOn;
    }

    public void ChangeVolume()
    {
        var settings = UserSettings.Instance;
        settings.Volume = volumeSlider.value;
        UserSettings.Save(settings);
        AudioListener.volume = settings.Volume;
    }

    public void Quit()
    {
        Singleton<GameManager>.Instance.Quit();
    }
}
