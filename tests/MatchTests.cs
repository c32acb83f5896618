using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
	static RewardView Result => View<RewardView>();
	static InGameManager InGame => I<InGameManager>();
	static MessageWithOptionDialog OptionDialog => (MessageWithOptionDialog)I<DialogManager>().dialogs[(int)DialogIndex.MessageWithOptionDialog];
	static bool Hud => I<InGameGUI>().OBJ_HUD.activeSelf;

	/// <summary>
	/// Into a battle of that mode, as PrepareFightView enters it.
	/// </summary>
	static void Battle(GameMode mode)
	{
		// No frames run in this helper: tests call EndMatch or OnPause straight after it.
		I<GameManager>().gameMode = mode;
		I<GlobalGUI>().loadBattle.EnterBattle(() => ViewManager.SwitchView(ViewIndex.EmptyView));
	}

	/// <summary>
	/// Through mode select to ArcadeView, which Arcade and Survival share.
	/// </summary>
	static ArcadeView Arcade(GameMode mode)
	{
		Enter(ViewIndex.SelectModeView);
		View<SelectModeView>().OnSelectMode((int)mode);
		View<SelectModeView>().OnGo();
		Run();
		return View<ArcadeView>();
	}

	/// <summary>
	/// ArcadeView's play button: the pre-fight intro, then the battle.
	/// </summary>
	static void Play()
	{
		View<ArcadeView>().OnPlay();
		// Four seconds: the PrepareFight test below shows the intro still up after 1.6 s and gone
		// by 3.6 s, so four clears it.
		Run(4);
	}

	[Fact]
	public void ModeAndDifficultyLabelsComeFromTheTableAndTheDifficultyIsKept()
	{
		View<MenuView>().OnStartGame();
		Run();
		SelectModeView select = View<SelectModeView>();
		Assert.Equal("对战模式", select.LBL_MODE_NAME.text);
		Assert.Equal("x 10", select.LBL_REWARD.text);
		select.OnSelectMode((int)GameMode.STORY);
		// Two difficulty steps from the default reach HARD. With STORY selected the reward label
		// changes from x 10 to x 90.
		select.OnDifficultChange();
		select.OnDifficultChange();
		Assert.Equal("故事模式", select.LBL_MODE_NAME.text);
		Assert.Equal("按剧情逐关挑战", select.LBL_RULE.text);
		Assert.Equal("难度: HARD", select.LBL_DIFFICULT.text);
		Assert.Equal("x 90", select.LBL_REWARD.text);
		Assert.Equal(Color.white, select.BTN_MODES[1].image.color);
		Assert.NotEqual(Color.white, select.BTN_MODES[3].image.color);
		select.OnSelectMode((int)GameMode.SURVIVAL);
		Assert.Equal("x???", select.LBL_REWARD.text);

		// Restart rebuilds the world on the same save folder, so HARD must come back from the save
		// file.
		Restart();
		Assert.Equal(GameDifficult.HARD, Save.gameDifficult);
		Enter(ViewIndex.SelectModeView);
		// One step from HARD wraps round to EASY.
		View<SelectModeView>().OnDifficultChange();
		Assert.Equal("难度: EASY", View<SelectModeView>().LBL_DIFFICULT.text);
		View<SelectModeView>().OnBack();
		Run();
		Assert.Equal("MenuView", Shown);
	}

	[Fact]
	public void GoTakesArcadeAndSurvivalToArcadeViewAndTheOthersToVersus()
	{
		Arcade(GameMode.SURVIVAL);
		Assert.Equal("ArcadeView", Shown);
		Assert.Equal(GameMode.SURVIVAL, I<GameManager>().gameMode);
		View<ArcadeView>().OnBack();
		Run();
		Assert.Equal("SelectModeView", Shown);
		Enter(ViewIndex.SelectModeView);
		View<SelectModeView>().OnSelectMode((int)GameMode.STORY);
		View<SelectModeView>().OnGo();
		Run();
		Assert.Equal("VersusView", Shown);
	}

	[Fact]
	public void VersusPicksFightersAndStage()
	{
		Enter(ViewIndex.VersusView);
		VersusView versus = View<VersusView>();
		CharacterItem Tile(int i) => versus.fighterListContent.GetChild(i).GetComponent<CharacterItem>();
		// There is one tile per fighter, 19 in all, and tile i shows sprite fighter_(i+1), as tile
		// 2 gives fighter_3 below. Only the first five lock flags are checked here.
		Assert.Equal(19, versus.fighterListContent.childCount);
		Assert.Equal(new[] { false, false, false, false, true }, Enumerable.Range(0, 5).Select(i => Tile(i).OBJ_LOCK.activeSelf));

		// Clicking a locked tile opens the option dialog, whose option leads to the shop.
		Tile(5).BTN_CHOOSE.onClick.Invoke();
		Assert.Equal("该角色还未解锁！！", OptionDialog.LBL_MSG.text);
		OptionDialog.OnOption();
		Run();
		Assert.Equal("ShopView", Shown);

		Enter(ViewIndex.VersusView);
		Tile(2).BTN_CHOOSE.onClick.Invoke();
		Assert.Equal("fighter_3", versus.P1Image.sprite.name);
		Assert.Equal(2, Save.lastHeroChoose);
		Assert.True(Tile(2).OBJ_CHOOSED.activeSelf);
		Assert.False(Tile(0).OBJ_CHOOSED.activeSelf);
		// Once P1 is done, a tile click picks the opponent, so tiles 2 and 3 give player 2 and npc
		// 3.
		versus.OnP1ChooseDone();
		Tile(3).BTN_CHOOSE.onClick.Invoke();
		Assert.Equal((2, 3), (I<GameManager>().player, I<GameManager>().npc));
		// The first back only undoes P1's done step and keeps the npc pick. The second back below
		// leaves the view.
		versus.OnBack();
		Assert.True(versus.P1DoneBtn.activeSelf);
		Assert.Equal(3, I<GameManager>().npc);

		Assert.Equal(new[] { "城市", "天空竞技场", "荒野" }, Enumerable.Range(0, 3).Select(_ =>
		{
			versus.OnChangeStage();
			return versus.stageName.text;
		}));
		Assert.Equal(0, I<GameManager>().map);
		versus.OnBack();
		Run();
		Assert.Equal("SelectModeView", Shown);
	}

	[Fact]
	public void PrepareFightSlidesThePortraitsThenEntersTheBattle()
	{
		Enter(ViewIndex.VersusView);
		View<VersusView>().OnP1ChooseDone();
		View<VersusView>().OnP2ChooseDone();
		RectTransform p1 = View<PrepareFightView>().p1Image.GetComponent<RectTransform>();
		RectTransform p2 = View<PrepareFightView>().p2Image.GetComponent<RectTransform>();
		// The portraits slide in mirror within 1.6 seconds: P1 from -250 to 250, and P2 to -250.
		// Two seconds later the battle scene is loaded and the HUD is shown.
		Assert.Equal(-250, p1.anchoredPosition.x);
		Run(1.6f);
		Assert.InRange(p1.anchoredPosition.x, 249.9f, 250);
		Assert.InRange(p2.anchoredPosition.x, -250, -249.9f);
		Assert.Equal("PrepareFightView", Shown);
		Run(2);
		Assert.Equal("EmptyView", Shown);
		Assert.Equal((int)SceneIndex.BattleScene, SceneManager.loadedScene);
		Assert.True(Hud);
	}

	[Fact]
	public void PauseFreezesTimeUntilResumeOrExit()
	{
		Battle(GameMode.VERSUS);
		I<InGameGUI>().OnPause();
		Assert.Equal("PauseView", Shown);
		// A time scale of 0 holds the host's DOTween tweens and WaitForSeconds, though frames
		// still run.
		Assert.Equal(0, Time.timeScale);
		Assert.False(Hud);
		View<PauseView>().OnHelp();
		// Help opened from pause returns to pause through its back button, still at time scale 0.
		Act("HelpView/BTN_BACK");
		Assert.Equal(("PauseView", 0f), (Shown, Time.timeScale));
		View<PauseView>().OnResume();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("EmptyView", Shown);
		Assert.True(Hud);
		I<InGameGUI>().OnPause();
		View<PauseView>().OnExit();
		Run();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("MenuView", Shown);
		Assert.Equal((int)SceneIndex.MainScene, SceneManager.loadedScene);
	}

	[Fact]
	public void ResultShowsWinsPerfectWinsBuffgoldAndDefeat()
	{
		Battle(GameMode.VERSUS);
		// A perfect win, the second argument, pays x10 with a x5 bonus.
		InGame.EndMatch(true, true);
		Assert.Equal(("获胜", "x10", "x5"), (Result.LBL_TITLE.text, Result.LBL_REWARD.text, Result.LBL_BONUS.text));
		Assert.True(Result.BTN_CLAIM.activeSelf);
		Assert.False(Result.BTN_REBORN.activeSelf);
		// With buffgold set the win reward doubles from 10 to 20, and a win that is not perfect
		// gives no bonus.
		Save.buffgold = true;
		Battle(GameMode.VERSUS);
		InGame.EndMatch(true, false);
		Assert.Equal(("x20", "x0"), (Result.LBL_REWARD.text, Result.LBL_BONUS.text));
		// Two versus wins count 2 in the daily mission, and the defeat below leaves it at 2.
		Assert.Equal(2, Save.dailyMission[(int)DailyMissionCondition.WIN_VERSUS]);

		Battle(GameMode.VERSUS);
		InGame.EndMatch(false, false);
		Assert.Equal(("DEFEAT", "x0", "x0"), (Result.LBL_TITLE.text, Result.LBL_REWARD.text, Result.LBL_BONUS.text));
		Assert.Equal(new[] { false, true, true, true }, new[] { Result.BTN_CLAIM, Result.BTN_MAIN_MENU, Result.BTN_REBORN, Result.BTN_REBORN_DIAMOND }.Select(b => b.activeSelf));
		Assert.Equal(2, Save.dailyMission[(int)DailyMissionCondition.WIN_VERSUS]);
		// After one Reborn, the next defeat hides both revive buttons.
		InGame.Reborn();
		InGame.EndMatch(false, false);
		Assert.False(Result.BTN_REBORN.activeSelf);
		Assert.False(Result.BTN_REBORN_DIAMOND.activeSelf);
	}

	[Fact]
	public void SurvivalCountsRoundsAndShowsTheRunsResult()
	{
		Arcade(GameMode.SURVIVAL);
		Play();
		InGame.EndMatch(true, true);
		// Survival wins keep the run going in EmptyView and unlock no fighter. Only the loss shows
		// the run's result.
		InGame.EndMatch(true, false);
		Assert.Equal("EmptyView", Shown);
		Assert.Empty(Save.unlockedFighters);
		InGame.EndMatch(false, false);
		Assert.Equal(("RESULT", "x10", "x5"), (Result.LBL_TITLE.text, Result.LBL_REWARD.text, Result.LBL_BONUS.text));
		Assert.True(Result.BTN_CLAIM.activeSelf);
		Assert.Equal(1, Save.dailyMission[(int)DailyMissionCondition.WIN_SURVIVAL]);
		// With the count at 10, claiming skips the video offer, so zeni is just 10 + 5 = 15.
		Save.rewardVideoView = 10;
		Result.OnClaim();
		Run();
		Assert.Equal(15, Save.zeni);
		Assert.Equal("MenuView", Shown);
	}

	[Fact]
	public void ClaimOffersToDoubleTheRewardByVideo()
	{
		Battle(GameMode.VERSUS);
		InGame.EndMatch(true, true);
		Result.OnClaim();
		// Below the cap, claiming asks first, and the message names 30, twice 10 + 5.
		Assert.Equal("观看广告可以获得 x2 的Z币奖励 (30)!!", OptionDialog.LBL_MSG.text);
		OptionDialog.OnBack();
		Run();
		Assert.Equal(15, Save.zeni);
		Assert.Equal("MenuView", Shown);
		Battle(GameMode.VERSUS);
		InGame.EndMatch(true, true);
		Result.OnClaim();
		// Declining paid 15 above. Accepting pays 30 on top, 45 in all, and counts one video both
		// in the save and in the ADS daily mission.
		OptionDialog.OnOption();
		Run();
		Assert.Equal(45, Save.zeni);
		Assert.Equal((1, 1), (Save.rewardVideoView, Save.dailyMission[(int)DailyMissionCondition.ADS]));
		Assert.Equal("MenuView", Shown);
	}

	[Fact]
	public void ClaimAdsDoublesTheRewardUntilTheVideoCap()
	{
		Battle(GameMode.VERSUS);
		InGame.EndMatch(true, true);
		// OnClaimAds doubles both figures in place: x10 becomes x20, and x5 becomes x10.
		Result.OnClaimAds();
		Assert.Equal(("x20", "x10"), (Result.LBL_REWARD.text, Result.LBL_BONUS.text));
		Assert.Equal(1, Save.rewardVideoView);
		Assert.Equal(1, Save.dailyMission[(int)DailyMissionCondition.ADS]);
		Save.rewardVideoView = 10;
		// At 10 views the request gets the no-ads message, and the reward label keeps x20.
		Result.OnClaimAds();
		Assert.Equal("现在没有广告可看！等下再来吧！", Message);
		Assert.Equal("x20", Result.LBL_REWARD.text);
	}

	[Fact]
	public void ReviveWithDiamondsCostsFive()
	{
		Battle(GameMode.VERSUS);
		InGame.EndMatch(false, false);
		Save.diamond = 4;
		// Four diamonds are not enough and the result stays up. Five pay for the revive and leave
		// 0.
		Result.OnRebornDiamond();
		Assert.Equal("钻石不够了！！", Message);
		Assert.Equal("RewardView", Shown);
		Save.diamond = 5;
		Result.OnRebornDiamond();
		Assert.Equal(0, Save.diamond);
		Assert.Equal("EmptyView", Shown);
		Assert.Equal(1, InGame.RebornCounter);
		Assert.True(Hud);
	}

	[Fact]
	public void ReviveByVideoKeepsTheResultUpUntilAVideoIsWatched()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Battle(GameMode.VERSUS);
		InGame.EndMatch(false, false);
		// Offline, the video revive button carries the grayscale material, and pressing it only
		// shows a message.
		Assert.Equal(I<GlobalGUI>().GrayscaleMaterial, Result.BTN_REBORN.GetComponent<Button>().image.material);
		Result.OnReborn();
		Assert.Equal("无法加载广告。等几秒钟吧！！", Message);
		Assert.Equal("RewardView", Shown);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		I<AdsManager>().RequestVideo();
		Assert.Null(Result.BTN_REBORN.GetComponent<Button>().image.material);
		Save.rewardVideoView = 10;
		Result.OnReborn();
		Assert.Equal("现在没有广告可看！等下再来吧！", Message);
		Save.rewardVideoView = 0;
		System.Action<FyberPlugin.AdResult> finished = FyberPlugin.FyberCallback.AdFinished;
		FyberPlugin.FyberCallback.AdFinished = result => finished(new FyberPlugin.AdResult { Status = FyberPlugin.AdStatus.ERROR, AdFormat = result.AdFormat });
		Result.OnReborn();
		FyberPlugin.FyberCallback.AdFinished = finished;
		Assert.Equal(("RewardView", 0), (Shown, Save.rewardVideoView));
		// A normal finish revives the player: the battle resumes, RebornCounter is 1 and one view
		// is counted.
		Result.OnReborn();
		Assert.Equal("EmptyView", Shown);
		Assert.Equal(1, InGame.RebornCounter);
		Assert.Equal(1, Save.rewardVideoView);
	}

	[Fact]
	public void ReplayStartsANewBattleAndMainMenuLeavesIt()
	{
		Battle(GameMode.SURVIVAL);
		InGame.EndMatch(true, true);
		// After a win, a loss, a revive and a loss, RebornCounter is 1. OnReplay sets it, the
		// round and the total bonus back to 0.
		InGame.EndMatch(false, false);
		InGame.Reborn();
		InGame.EndMatch(false, false);
		Result.OnReplay();
		Run();
		Assert.Equal("EmptyView", Shown);
		Assert.Equal(0, InGame.RebornCounter);
		Assert.Equal((0, 0f), (I<GameManager>().round, I<GameManager>().totalBonus));
		InGame.EndMatch(false, false);
		Result.OnMainMenu();
		Run();
		Assert.Equal("MenuView", Shown);
		Assert.Equal((int)SceneIndex.MainScene, SceneManager.loadedScene);
	}

	[Fact]
	public void ArcadeUnlocksEachLockedFighterItBeats()
	{
		ArcadeView arcade = Arcade(GameMode.ARCADE);
		// With the default pick, P1 is fighter_1, and the first opponent, trunks_teen, is still
		// locked.
		Assert.Equal(("fighter_1", "trunks_teen"), (arcade.P1Image.sprite.name, arcade.P2Image.sprite.name));
		Play();
		Assert.True(Hud);
		InGame.EndMatch(true, false);
		Assert.Equal("UnlockFighterView", Shown);
		Assert.Equal("trunks_teen", View<UnlockFighterView>().newFighterImage.sprite.name);
		Assert.False(Hud);
		// The unlock is written to save.json at once, under the upper-case record name.
		Assert.Contains("\"unlockedFighters\":[\"TRUNKS_TEEN\"]", File.ReadAllText(SaveFile));
		View<UnlockFighterView>().OnOK();
		// OK moves on to the next opponent. A defeat against it unlocks nothing.
		Assert.Equal("krillin", arcade.P2Image.sprite.name);
		Play();
		InGame.EndMatch(false, false);
		Assert.Equal("RewardView", Shown);
		Assert.False(I<DataManager>().IsUnlockCharacter("KRILLIN"));

		// Once every fighter is unlocked: the one after P1's, and a win shows the result.
		Save.unlockedFighters.AddRange(ConfigDataManager.configFighter.records.Select(r => r.name));
		// Index 18 is the last of the 19 tiles, so the next fighter wraps to index 0, whose sprite
		// is fighter_1.
		Save.lastHeroChoose = 18;
		Arcade(GameMode.ARCADE);
		Assert.Equal("fighter_1", arcade.P2Image.sprite.name);
		Play();
		InGame.EndMatch(true, false);
		Assert.Equal("RewardView", Shown);
	}
}
