using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadBattle : MonoBehaviour
{
	/// <summary>
	/// Loads the battle scene and starts a new match there.
	/// </summary>
	public void EnterBattle(System.Action onEntered)
	{
		SceneManager.LoadScene((int)SceneIndex.BattleScene);
		SingletonMono<InGameManager>.I.StartMatch();
		onEntered();
	}
}
