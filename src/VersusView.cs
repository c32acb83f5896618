/*
 * Versus setup screen where player one and then player two pick fighters from a grid and a stage
 * is chosen. Setup builds the grid once and rebinds each item's click handler from its unlock
 * state, and WalkedIn resets the stage and both picks. p1Choose decides whether a pick goes to
 * GameManager.player or GameManager.npc. The done and back buttons move between the two phases,
 * and OnP2ChooseDone starts the match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VersusView : View
{
	public Text LBL_ZENIE;
	public Transform fighterListContent;
	public GameObject characterItem;
	/// <summary>
	/// Built once with one item per fighter record, so a list index equals its config index.
	/// </summary>
	private List<CharacterItem> fighterList;

	private bool p1Choose;
	private int currentIndex;
	private int currentMap;

	#region UI
	public Image P1Image;
	public Image P2Image;
	public Text stageName;

	public GameObject P1DoneBtn;
	public GameObject P2DoneBtn;
	#endregion

	#region Override
	public override void Setup(ViewParams viewParams)
	{
		LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);

		if (fighterList == null)
		{
			InitFighterList();
		}
		CheckUnlockData();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.VERUS);
		ResetData();
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	void ResetData()
	{
		currentMap = 0;
		SingletonMono<GameManager>.I.map = 0;
		stageName.text = ConfigDataManager.configBattleMap.records[0].name;

		p1Choose = false;
		// Player two gets fighter 1 when the last hero was 0, and fighter 0 otherwise, so the two
		// players start on different fighters.
		int tempP2Choose;
		if (SingletonMono<DataManager>.I.saveData.lastHeroChoose == 0)
		{
			tempP2Choose = 1;
		}
		else
		{
			tempP2Choose = 0;
		}
		// P2 is set first with p1Choose false, then P1, so the grid highlight ends on player one's
		// fighter.
		OnChooseFighter(tempP2Choose);
		p1Choose = true;
		OnChooseFighter(SingletonMono<DataManager>.I.saveData.lastHeroChoose);
		P1DoneBtn.SetActive(true);
		P2DoneBtn.SetActive(false);
	}

	void InitFighterList()
	{
		fighterList = new List<CharacterItem>();
		List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
		int len = fighterDataList.Count;
		for (int i = 0; i < len; i++)
		{
			GameObject item = Instantiate(characterItem);
			item.transform.SetParent(fighterListContent);
			item.transform.localScale = Vector3.one;
			fighterList.Add(item.GetComponent<CharacterItem>());
		}
	}

	void CheckUnlockData()
	{
		List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
		int len = fighterDataList.Count;
		for (int i = 0; i < len; i++)
		{
			int fighterIndex = i;
			CharacterItem character = fighterList[i];
			// Old listeners are removed because this runs on every Setup and the items are reused.
			character.BTN_CHOOSE.onClick.RemoveAllListeners();
			character.SetChoosed(false);
			if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name))
			{
				character.ShowData(ConfigDataManager.configFighter.records[i].image, true);
				
				character.BTN_CHOOSE.onClick.AddListener(delegate
				{
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
			    	OnChooseFighter(fighterIndex);
				});
			}
			else
			{
				character.ShowData(ConfigDataManager.configFighter.records[i].image, false);
				// A locked fighter cannot be picked; clicking it opens a dialog with a button to
				// the shop view.
				character.BTN_CHOOSE.onClick.AddListener(delegate
				{
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					MessageWithOptionDialogParams param = new MessageWithOptionDialogParams();
					param.option = "Shop";
					param.OnOptionButton = delegate {
						SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
							ViewManager.SwitchView(ViewIndex.ShopView);
						});
					};
					param.msg = "该角色还未解锁！！";
					DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
				});
			}
		}
	}

	void OnChooseFighter(int chooseIndex)
	{
		ConfigFighterRecord fighterData = ConfigDataManager.configFighter.records[chooseIndex];
		if (p1Choose) 
		{
			SingletonMono<GameManager>.I.player = chooseIndex;
			P1Image.sprite =  Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterData.image));
			// Only player one's pick is kept in save data, and ResetData reads it on the next
			// entry.
			SingletonMono<DataManager>.I.saveData.lastHeroChoose = chooseIndex;
		}
		else
		{
			SingletonMono<GameManager>.I.npc = chooseIndex;
			P2Image.sprite =  Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterData.image));
		}

		// The previous highlight is cleared before the new one is set, so the highlight moves
		// rather than accumulating.
		fighterList[currentIndex].SetChoosed(false);
		fighterList[chooseIndex].SetChoosed(true);
		currentIndex = chooseIndex;
	}
	#endregion

	#region Button handle
	public void OnP1ChooseDone ()
	{
		P1DoneBtn.SetActive(false);
		P2DoneBtn.SetActive(true);
		p1Choose = false;
		// Reselects the stored npc so the highlight and the P2 portrait follow the switch to
		// player two.
		OnChooseFighter(SingletonMono<GameManager>.I.npc);
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnP2ChooseDone ()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.OnPlay();
	}

	public void OnChangeStage ()
	{
		currentMap ++;
		// Wraps back to stage 0 after the last battle map record.
		if (currentMap >= ConfigDataManager.configBattleMap.records.Count)
		{
			currentMap = 0;
		}
		SingletonMono<GameManager>.I.map = currentMap;
		ConfigBattleMapRecord battleMap = ConfigDataManager.configBattleMap.records[currentMap];
		stageName.text = battleMap.name;
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		// During player one's phase, Back leaves for mode selection. During player two's phase, it
		// returns to player one and re-highlights player one's fighter.
		if (p1Choose)
		{
			SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
				ViewManager.SwitchView(ViewIndex.SelectModeView);
			});
		}
		else
		{
			P1DoneBtn.SetActive(true);
			P2DoneBtn.SetActive(false);
			p1Choose = true;
			OnChooseFighter(SingletonMono<GameManager>.I.player);
		}
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}
	#endregion
}
