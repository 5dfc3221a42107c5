using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginError : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void retryLoginButtonClickHandler()
    {
        // Sends the player back to the MainMenu scene to retry login.
        SceneManager.LoadScene("MainMenu");
    }
}
