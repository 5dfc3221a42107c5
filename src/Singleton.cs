/*
 * Gives each subclass one static Instance. The first Awake claims it and keeps it across scene
 * loads, and later copies immediately destroy their own GameObject.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instance;

	public static T Instance
	{
		get { return instance; }
	}

	protected virtual void Awake()
	{
		if (instance != null)
		{
			if (instance != this)
			{
				DestroyImmediate(gameObject);
			}
		}
		else
		{
			instance = this as T;
			DontDestroyOnLoad(transform);
		}

	}
}
