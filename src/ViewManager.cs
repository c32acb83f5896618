using UnityEngine;

public enum ViewIndex
{
	EmptyView,
	MenuView,
	SelectModeView,
	ArcadeView,
	VersusView,
	PrepareFightView,
	PauseView,
	HelpView,
	RewardView,
	UnlockFighterView,
	ShopView,
	IAPShopView,
	CasinoView,
	TutorialView,
	SettingView,
	CreditView
}

/// <summary>
/// Shows one view at a time. The views are held in ViewIndex order.
/// </summary>
public class ViewManager : SingletonMono<ViewManager>
{
	public View[] views;

	View current;

	public static void SwitchView(ViewIndex index, ViewParams viewParams = null)
	{
		ViewManager manager = SingletonMono<ViewManager>.I;
		if (manager.current != null)
		{
			manager.current.WalkedOut();
			manager.current.gameObject.SetActive(false);
		}
		View view = manager.views[(int)index];
		manager.current = view;
		view.gameObject.SetActive(true);
		view.PreWalkIn();
		view.Setup(viewParams);
		view.WalkedIn();
	}

	/// <summary>
	/// Goes back to the given view, then calls onDone.
	/// </summary>
	public static void BackEmptyWithView(ViewIndex index, ViewParams viewParams = null, System.Action onDone = null)
	{
		SwitchView(index, viewParams);
		if (onDone != null)
		{
			onDone();
		}
	}

	public static void RefreshView()
	{
		View view = SingletonMono<ViewManager>.I.current;
		if (view != null)
		{
			view.Refresh();
		}
	}
}
