/*
 * Once the animator's base layer is in the Car state, hides the miner and starts an endless loop
 * that drives the car around the triangle pointA, pointB, left. Update checks the state every
 * frame, but the move flag lets the loop start only once. Move chains MoveObject and RotateObject,
 * each running for three seconds, and waits for each to finish before starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnionScript : MonoBehaviour
{
    public GameObject miner;
    public GameObject car;
    public Transform pointA;
    public Transform pointB;
    public Transform left;
    bool move;
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Layer 0 is the base layer. The check repeats every frame, so the miner is deactivated
        // again each frame while the state is Car.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Car"))
        {
            miner.gameObject.SetActive(false);
            if (!move)
            {
                //Move Car
                StartCoroutine(Move());
                move = true;
            }
        }
    }

    IEnumerator Move()
    {
        while (true)
        {
            // After each leg the car turns toward the next corner: it drives to pointB, faces
            // left, drives to left, faces pointA, drives back, then faces pointB.
            yield return StartCoroutine(MoveObject(car.transform, pointA.position,
                    pointB.position, 3.0f));
            yield return StartCoroutine(RotateObject(car.transform, left, 3.0f));
            yield return StartCoroutine(MoveObject(car.transform, pointB.position,
                    left.position, 3.0f));
            yield return StartCoroutine(RotateObject(car.transform, pointA, 3.0f));
            yield return StartCoroutine(MoveObject(car.transform, left.position,
                    pointA.position, 3.0f));
            yield return StartCoroutine(RotateObject(car.transform, pointB, 3.0f));
        }
    }

    IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        var i = 0.0f;
        var rate = 1.0f / time;
        while (i < 1.0f)
        {
            // i can pass 1 on the last frame, but Vector3.Lerp clamps it, so the car ends exactly
            // at endPos.
            i += Time.deltaTime * rate;
            thisTransform.position = Vector3.Lerp(startPos, endPos, i);
            yield return null;
        }
    }

    IEnumerator RotateObject(Transform thisTransform, Transform endPos, float time)
    {
        var i = 0.0f;
        var rate = 1.0f / time;
        // The direction is taken once, from the car's position when the rotation starts.
        Vector3 _direction = (endPos.position - thisTransform.position).normalized;
        //create the rotation we need to be in to look at the target
        Quaternion _lookRotation = Quaternion.LookRotation(_direction);
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // The target mixes x and z from the current local rotation with y and w from the look
            // rotation. Slerp starts each frame from the already updated rotation, so the turn
            // eases out, and it lands on the target once i reaches 1.
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, new Quaternion(thisTransform.localRotation.x, _lookRotation.y, thisTransform.localRotation.z, _lookRotation.w), i);
            yield return null;
        }
    }
}
