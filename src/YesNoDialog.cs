/*
 * Shows a message with yes and no: yes closes, then runs the stored OnYesOption, and no only
 * closes.
 */
using UnityEngine.UI;

public class YesNoDialogParams : DialogParams
{
	public string msg;
	public System.Action OnYesOption;
}

public class YesNoDialog : Dialog
{
	public Text LBL_MSG;

	YesNoDialogParams param;

	public override void Setup(DialogParams dialogParams)
	{
		param = (YesNoDialogParams)dialogParams;
		LBL_MSG.text = param.msg;
	}

	public void OnYes()
	{
		OnClose();
		param.OnYesOption();
	}

	public void OnNo()
	{
		OnClose();
	}
}
