using UnityEngine;

/// <summary>
/// The 2D backgrounds behind the views; one is shown at a time.
/// </summary>
public class UI2DManager : SingletonMono<UI2DManager>
{
	public enum UI2D
	{
		MENU,
		ARCADE,
		SHOP
	}

	public GameObject[] backgrounds;

	public void ShowUI(UI2D ui)
	{
		for (int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(i == (int)ui);
		}
	}
}
