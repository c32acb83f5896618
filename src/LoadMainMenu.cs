using UnityEngine;
using UnityEngine.SceneManagement;

public enum SceneIndex
{
	MainScene = 1,
	BattleScene = 2
}

public class LoadMainMenu : MonoBehaviour
{
	/// <summary>
	/// Loads the scene, then shows the main menu.
	/// </summary>
	public void ShowBackground(SceneIndex scene)
	{
		SceneManager.LoadScene((int)scene);
		ViewManager.BackEmptyWithView(ViewIndex.MenuView);
	}
}
