using UnityEngine;

public class BudgetAnimations : MonoBehaviour
{
    public Animator[] anim;
    public GameObject[] extraStuff;
    // Start is called before the first frame update
    void Start()
    {
        // Sets global time scale, so all game time runs five times faster.
        Time.timeScale = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.W))
        {
            goIdle();
        }
    }

    public void goIdle()
    {
        // extraStuff needs at least anim.Length entries.
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i].SetTrigger("Idle");
            extraStuff[i].SetActive(false);
        }
        
    }
}
