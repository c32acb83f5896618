using UnityEngine;

/// <summary>
/// A manager held once in the scene: I finds the scene's T, else makes one, and keeps it.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T I
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
