using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerConnectionError : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void TryAgainButtonHandler()
    {
        // The scene name must be in the build settings, or loading fails.
        SceneManager.LoadScene("ServerConnect");
    }

}
