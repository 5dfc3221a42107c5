using UnityEngine;

/// <summary>
/// Empty behaviour with no logic.
/// </summary>
public class AnotherScript : MonoBehaviour
{



	// Use this for initialization
	void Start ()
	{
		
	}
	
}
