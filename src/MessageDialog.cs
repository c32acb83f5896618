/*
 * Shows a message given in MessageDialogParams; any other params type fails Setup's cast.
 */
using UnityEngine.UI;

public class MessageDialogParams : DialogParams
{
	public string msg;
}

public class MessageDialog : Dialog
{
	public Text LBL_MSG;

	public override void Setup(DialogParams dialogParams)
	{
		LBL_MSG.text = ((MessageDialogParams)dialogParams).msg;
	}
}
