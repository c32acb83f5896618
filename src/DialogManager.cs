using UnityEngine;

public enum DialogIndex
{
	MessageDialog,
	YesNoDialog,
	MessageWithOptionDialog,
	ExitGameDialog,
	DailyLoginDialog,
	BuyStarterPackDialog,
	BuyComboPack1Dialog,
	BuyComboPack2Dialog,
	BuyPoorComboPack1Dialog,
	BuyPoorComboPack2Dialog,
	BuyDiamondDialog
}

/// <summary>
/// Opens dialogs over the current view. The dialogs are held in DialogIndex order.
/// </summary>
public class DialogManager : SingletonMono<DialogManager>
{
	public Dialog[] dialogs;

	public static void Show(DialogIndex index, DialogParams dialogParams = null)
	{
		Dialog dialog = SingletonMono<DialogManager>.I.dialogs[(int)index];
		dialog.gameObject.SetActive(true);
		dialog.Setup(dialogParams);
	}
}
