/*
 * Moves toward destination at 2 units per second. Each frame's step is clamped to the remaining
 * distance, so it stops on the target without overshoot.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    public Vector3 destination;
    float speed = 2.0f;

    void Start()
    {
        destination = transform.position;
    }

    void Update()
    {
        var dir = destination - transform.position;
        var vel = dir.normalized * speed * Time.deltaTime;
        vel = Vector3.ClampMagnitude(vel, dir.magnitude);
        transform.Translate(vel);
    }

    void NextTurn()
    {

    }
}
