/*
 * Keeps its GameObject across scene loads, but destroys it at Start when the active scene has
 * build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIScript : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void Start()
    {
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            Destroy(transform.gameObject);
        }
    }
}
