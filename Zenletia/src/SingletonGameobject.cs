using UnityEngine;

/// <summary>
/// A MonoBehaviour reached through a static instance: found in the scene or made on first use, and
/// made again once the previous one was destroyed.
/// </summary>
public class SingletonGameobject<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	protected void _dontDestroyOnLoad()
	{
		DontDestroyOnLoad(gameObject);
	}
}
