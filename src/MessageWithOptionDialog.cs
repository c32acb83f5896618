/*
 * Fills the three labels from the params and keeps them for the buttons, so Setup must run before
 * either button. Each button closes the dialog before its callback, so a callback that shows this
 * dialog again leaves it open.
 */
using UnityEngine.UI;

public class MessageWithOptionDialogParams : DialogParams
{
	public string msg;
	public string option;
	public string defaultOption;
	public System.Action OnOptionButton;
	public System.Action OnBackButton;
}

/// <summary>
/// A message with two buttons: the option, and the default one that goes back.
/// </summary>
public class MessageWithOptionDialog : Dialog
{
	public Text LBL_MSG;
	public Text LBL_OPTION;
	public Text LBL_DEFAULT_OPTION;

	MessageWithOptionDialogParams param;

	public override void Setup(DialogParams dialogParams)
	{
		param = (MessageWithOptionDialogParams)dialogParams;
		LBL_MSG.text = param.msg;
		LBL_OPTION.text = param.option;
		LBL_DEFAULT_OPTION.text = param.defaultOption;
	}

	public void OnOption()
	{
		OnClose();
		param.OnOptionButton();
	}

	public void OnBack()
	{
		OnClose();
		// Only the back callback is optional.
		if (param.OnBackButton != null)
		{
			param.OnBackButton();
		}
	}
}
