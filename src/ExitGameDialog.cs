using UnityEngine;

/// <summary>
/// Asks before leaving the game: yes quits, no is the base OnClose.
/// </summary>
public class ExitGameDialog : Dialog
{
	public void OnYes()
	{
		Application.Quit();
	}
}
