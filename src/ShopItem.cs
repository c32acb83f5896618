/*
 * One shop entry for a fighter. SetUnlocked switches between the unlock button, an unlocked marker
 * and a store link, and SetPrice shows the currency icon and the price text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public Button BTN_UNLOCK;
	public Image IMG_FIGHTER;
	public Text LBL_PRICE;
	public Image IMG_ZENIE;
	public Image IMG_DIAMOND;
	public GameObject OBJ_UNLOCKED;
	public GameObject OBJ_GOTOSTORE;
	[HideInInspector]
	public int fighterIndex;

	public void SetUnlocked(bool isUnlocked)
	{
		BTN_UNLOCK.gameObject.SetActive(!isUnlocked);
		OBJ_UNLOCKED.SetActive(isUnlocked);
		OBJ_GOTOSTORE.SetActive(!isUnlocked);
	}

	public void SetPrice(CurrencyType type, int amount)
	{
		IMG_ZENIE.gameObject.SetActive(type == CurrencyType.ZENIE);
		IMG_DIAMOND.gameObject.SetActive(type == CurrencyType.DIAMOND);
		// Ad prices show neither currency icon and move the label to x = 19; an amount of 3 reads
		// "3 ads".
		if (type == CurrencyType.ADS)
		{
			Vector3 pos = LBL_PRICE.transform.localPosition;
			pos.x = 19;
			LBL_PRICE.transform.localPosition = pos;
			LBL_PRICE.text = string.Format("{0} ads", amount);
		}
		else
		{
			LBL_PRICE.text = string.Format("x{0}", amount);
		}
	}
}
