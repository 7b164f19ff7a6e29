/*
 * Gives lazy access to the one component of type T in the scene. If none exists, it creates a
 * GameObject holding one that survives scene loads, and it returns null once the quitting flag is
 * set.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	private static object _lock = new object();

	private static bool applicationIsQuitting = false;

	public static T Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return null;
			}
			lock (_lock)
			{
				if (_instance == null)
				{
					_instance = (T)Object.FindObjectOfType(typeof(T));
					// When more than one exists, the first one found is returned and nothing is
					// created.
					if (Object.FindObjectsOfType(typeof(T)).Length > 1)
					{
						return _instance;
					}
					if (_instance == null)
					{
						GameObject singletonObject = new GameObject();
						_instance = singletonObject.AddComponent<T>();
						singletonObject.name = "(singleton) " + typeof(T).ToString();
						Object.DontDestroyOnLoad(singletonObject);
					}
				}
				return _instance;
			}
		}
	}

	public void OnDestroy()
	{
	}
}
