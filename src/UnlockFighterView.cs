/*
 * Shows the picture of the fighter at GameManager's npc index as newly unlocked, and the OK button
 * returns to the arcade view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockFighterView : View
{
	public Image newFighterImage;

	#region Override
	public override void Setup(ViewParams viewParams)
	{
		base.Setup(viewParams);
		// npc must be a valid index into the fighter config records.
		ConfigFighterRecord fighterData = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
		newFighterImage.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterData.image));
	}

	public void OnOK()
	{
		ViewManager.SwitchView(ViewIndex.ArcadeView);
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}
	#endregion
}
