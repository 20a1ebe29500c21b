/*
 * Gives each T a static Instance, found by FindObjectOfType on first use and cached until
 * OnDestroy clears it.
 */
using UnityEngine;

public class Singleton<T> : BaseBehavior
	where T : BaseBehavior
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}

			return instance;
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}

}
