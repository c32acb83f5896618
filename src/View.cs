using UnityEngine;

public class ViewParams
{
}

/// <summary>
/// A screen. ViewManager activates it, then calls PreWalkIn, Setup and WalkedIn; WalkedOut comes
/// before it is hidden.
/// </summary>
public class View : MonoBehaviour
{
	public virtual void Setup(ViewParams viewParams)
	{
	}

	public virtual bool PreWalkIn()
	{
		return true;
	}

	/// <summary>
	/// Ends the loading curtain that the previous screen raised.
	/// </summary>
	public virtual void WalkedIn()
	{
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public virtual void WalkedOut()
	{
	}

	public virtual void Refresh()
	{
	}
}
