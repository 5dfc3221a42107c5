using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void logoutButtonClick()
    { 
        // Wipes every saved PlayerPrefs key, not only login data.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("MainMenu");
    }

}
