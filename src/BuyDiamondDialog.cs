using UnityEngine.UI;

/// <summary>
/// Shows the diamonds an in-app purchase paid, bonus included.
/// </summary>
public class BuyDiamondDialog : Dialog
{
	public Text LBL_DIAMOND;

	public override void Setup(DialogParams dialogParams)
	{
		LBL_DIAMOND.text = string.Format("x{0}", ((BuyDiamondDialogParams)dialogParams).diamond);
	}
}
