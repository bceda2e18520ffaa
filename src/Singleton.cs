using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	// The scene's T, else a new GameObject with one.
	public static T Instance
	{
		get
		{
			var instance = FindObjectOfType<T>();
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
