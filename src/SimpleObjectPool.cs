using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates instances on demand and keeps returned ones inactive under itself for reuse.
/// </summary>
public class SimpleObjectPool : MonoBehaviour
{
	// The prefab that we are going to pool.
	public GameObject prefab;
	Stack<GameObject> inactiveInstances = new Stack<GameObject>();

	// Gets an instance of the prefab.
	public GameObject GetObject()
	{
		GameObject spawnedGameObject;

		// If there is an inactive instance of the prefab ready to return, return that
		if (inactiveInstances.Count > 0)
			// Pop it off the inactive instance stack.
			spawnedGameObject = inactiveInstances.Pop();
		// Otherwise create a new instance.
		else
		{
			spawnedGameObject = GameObject.Instantiate(prefab);
			// Marks the owning pool so ReturnObject can reject objects from elsewhere.
			PooledObject pooledObject = spawnedGameObject.AddComponent<PooledObject>();
			pooledObject.pool = this;
		}

		// Reset its parent, activate it and return it.
		spawnedGameObject.transform.SetParent(null);
		// The object comes back at the scene root and active. The caller sets its parent.
		spawnedGameObject.SetActive(true);
		return spawnedGameObject;
	}

	// Return an instance of the prefab.
	public void ReturnObject(GameObject toReturn)
	{
		PooledObject pooledObject = toReturn.GetComponent<PooledObject>();

		// If the return instance has the right script and it was created by this pool,
		// add it to the top of the inactive instances stack, and parent it to the pool.
		if (pooledObject != null && pooledObject.pool == this)
		{
			// Parented to the pool and deactivated until GetObject hands it out again.
			toReturn.transform.SetParent(transform);
			toReturn.SetActive(false);
			inactiveInstances.Push(toReturn);
		}
		// otherwise, just destroy it.
		else
		{
			Debug.LogWarning(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
			// Objects without a PooledObject or from another pool are destroyed, not pooled.
			Destroy(toReturn);
		}
	}
}
