// Stand-in for the Unity engine's UI module (UnityEngine.UI), its events (UnityEngine.Events) and its
// scene manager (UnityEngine.SceneManagement): only the members the game's scripts call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToList()) call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick { get; private set; } = new UnityEvent();
		public Image image => GetComponent<Image>();
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scene files are not part of this code: a load is recorded, and the host reads it.
	/// </summary>
	public static class SceneManager
	{
		public static int loadedScene { get; private set; }

		public static void LoadScene(int sceneBuildIndex) => loadedScene = sceneBuildIndex;
	}
}
