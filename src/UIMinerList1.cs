/*
 * A MonoBehaviour whose Start and Update are both empty, so it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinerList1 : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
