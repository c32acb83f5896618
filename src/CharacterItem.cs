using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fighter tile in VersusView.
/// </summary>
public class CharacterItem : MonoBehaviour
{
	public Button BTN_CHOOSE;
	public Image IMG_FIGHTER;
	public GameObject OBJ_CHOOSED;
	public GameObject OBJ_LOCK;

	public void SetChoosed(bool isChoosed)
	{
		OBJ_CHOOSED.SetActive(isChoosed);
	}

	/// <summary>
	/// The lock shows while the fighter is not unlocked.
	/// </summary>
	public void ShowData(string image, bool unlocked)
	{
		IMG_FIGHTER.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", image));
		OBJ_LOCK.SetActive(!unlocked);
	}
}
