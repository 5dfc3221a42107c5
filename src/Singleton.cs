using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instnace;

	public static T Instance
	{
		get { return instnace; }
	}

	protected virtual void Awake()
	{
		// Later copies are destroyed at once, so the first instance wins. Instance stays null
		// until that first Awake.
		if (instnace != null)
		{
			if (instnace != this)
			{
				DestroyImmediate(gameObject);
			}
		}
		else
		{
			instnace = this as T;
			DontDestroyOnLoad(transform);
		}

	}
}
