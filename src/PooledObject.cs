/*
 * Records which SimpleObjectPool created an instance, so ReturnObject can check ownership.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
	public SimpleObjectPool pool;
}
