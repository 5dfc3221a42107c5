/*
 * A MonoBehaviour with no fields or behaviour beyond an empty public constructor.
 */
using UnityEngine;

public class WatchAdToEarn : MonoBehaviour {

	public WatchAdToEarn () {}

}
