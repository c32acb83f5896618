using UnityEngine;

public class DialogParams
{
}

public class BuyStarterPackDialogParams : DialogParams
{
}

public class BuyDiamondDialogParams : DialogParams
{
	public int diamond;
}

/// <summary>
/// A window shown over the current view by DialogManager.
/// </summary>
public class Dialog : MonoBehaviour
{
	public virtual void Setup(DialogParams dialogParams)
	{
	}

	public virtual void OnClose()
	{
		gameObject.SetActive(false);
	}
}
