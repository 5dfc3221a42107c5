/*
 * Loads and stores per-user audio settings as JSON in PlayerPrefs, under "Setting" plus the
 * logged-in user's id, so GlobalConfig's loggedInUser must be set first.
 */
using UnityEngine;

[System.Serializable]
public class UserSettings
{
    public bool AudioOn = true;
    public float Volume = 0.75f;

    public static UserSettings Instance
    {
        // Each read builds a new object, so edits take effect only once passed to Save. A missing
        // key or unreadable JSON gives the defaults.
        get
        {
            if (PlayerPrefs.HasKey("Setting" + GlobalConfig.Instance.loggedInUser.id))
            {
                try
                {
                    string prefString = PlayerPrefs.GetString("Setting" + GlobalConfig.Instance.loggedInUser.id);

                    var setting = JsonUtility.FromJson<UserSettings>(prefString);

                    return setting;
                }
                catch
                {
                    return new UserSettings();
                }
            }
            else
            {
                return new UserSettings();
            }
        }
    }

    public static void Save(UserSettings settings)
    {
        PlayerPrefs.SetString("Setting" + GlobalConfig.Instance.loggedInUser.id, JsonUtility.ToJson(settings));
        PlayerPrefs.Save();
    }
}
