/*
 * Drives the main menu through the shared GameTest host and checks its timers, offers, rewards,
 * navigation, settings and audio. Most tests change the save data and then call Enter to rebuild
 * the menu, because the labels and badges are only recomputed then. Offer closes every dialog
 * before re-entering, so each check sees only the dialog queued by the current save state. The
 * last class tests the date helper without the game host.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static MenuView Menu => View<MenuView>();

	/// <summary>
	/// Closes every dialog, enters the menu again and tells which dialog it queued.
	/// </summary>
	static DialogIndex? Offer()
	{
		// Closing every dialog first keeps one still open from an earlier entry from being
		// reported as the new offer.
		foreach (Dialog dialog in I<DialogManager>().dialogs) dialog.OnClose();
		Enter(ViewIndex.MenuView);
		// The cast to nullable makes FirstOrDefault return null when nothing is open, rather than
		// the enum's first value.
		return Enum.GetValues<DialogIndex>().Where(IsOpen).Cast<DialogIndex?>().FirstOrDefault();
	}

	[Fact]
	public void BootsToTheMainMenuWithItsMusic()
	{
		Assert.Equal("MenuView", Shown);
		Assert.Equal("Version: 1.0.0", Menu.LBL_VERSION.text);
		Assert.Contains("♪ main", Output);
		// Booting already writes the save file, before any purchase or setting change.
		Assert.True(File.Exists(SaveFile));
	}

	[Fact]
	public void OffersFollowTheStarterPackWindowAndPurchases()
	{
		// Run lets startup finish, and no offer dialog opens on first boot. Offers appear only on
		// later menu entries.
		Run();
		Assert.DoesNotContain(Enum.GetValues<DialogIndex>(), IsOpen);
		Assert.Equal(DialogIndex.BuyStarterPackDialog, Offer());
		Save.iapPurchased["com.dragon.starterpack"] = 1;
		Assert.Equal(DialogIndex.BuyComboPack1Dialog, Offer());
		Save.iapPurchased["com.dragon.combo5.5"] = 1;
		Assert.Equal(DialogIndex.BuyComboPack2Dialog, Offer());
		Save.iapPurchased["com.dragon.combo10.7"] = 1;
		Assert.Null(Offer());
		// Clearing purchases and moving the window start back shows the later offers. At 49 hours
		// ago the first cheap combo is offered, and at 73 hours ago the second.
		Save.iapPurchased.Clear();
		Save.starterPackTime = DateTime.Now.AddHours(-49);
		Assert.Equal(DialogIndex.BuyPoorComboPack1Dialog, Offer());
		Save.starterPackTime = DateTime.Now.AddHours(-73);
		Assert.Equal(DialogIndex.BuyPoorComboPack2Dialog, Offer());
		// With the purchase key for the first cheap combo marked as bought at 73 hours, the first
		// cheap combo dialog is queued again rather than the second.
		Save.iapPurchased["com.dragon.combo1.7"] = 1;
		Assert.Equal(DialogIndex.BuyPoorComboPack1Dialog, Offer());
	}

	[Fact]
	public void DailyLoginPaysOnceADayAndANewDateStartsItAgain()
	{
		Assert.True(Menu.OBJ_DAILY_LOGIN_NOTE.activeSelf);
		// The first claim pays 100 coins, replaces the label with an hh:mm:ss countdown and hides
		// the badge. A second claim the same day pays nothing.
		Menu.OnDailyLoginReward();
		Run();
		Assert.True(IsOpen(DialogIndex.DailyLoginDialog));
		Assert.Equal(100, I<DataManager>().zeni);
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Menu.LBL_DAILY_LOGIN_TIME.text);
		Assert.False(Menu.OBJ_DAILY_LOGIN_NOTE.activeSelf);
		Menu.OnDailyLoginReward();
		Assert.Equal(100, I<DataManager>().zeni);

		// The same day of the month, a month ago: a new date.
		Save.lastPlayDate = DateTime.Today.AddMonths(-1);
		// These counters are set so the check below can show that the date change resets them to
		// zero along with the login label.
		Save.rewardVideoView = 10;
		Save.dailyMission[(int)DailyMissionCondition.ADS] = 3;
		Enter(ViewIndex.MenuView);
		Assert.Equal("可获得", Menu.LBL_DAILY_LOGIN_TIME.text);
		Assert.Equal(0, Save.rewardVideoView);
		Assert.Equal(0, Save.dailyMission.Sum());
	}

	[Fact]
	public void FreeSpinComesBackSixHoursAfterTheLast()
	{
		Assert.Equal("免费扭蛋", Menu.LBL_CASINO_TIME.text);
		// A spin taken 5.5 hours ago leaves 30 minutes of the six-hour wait, so the label reads
		// 00:29:5x once a few seconds have passed.
		Save.lastFreeCasino = DateTime.Now.AddHours(-5.5);
		Enter(ViewIndex.MenuView);
		Assert.StartsWith("00:29:5", Menu.LBL_CASINO_TIME.text);
		Assert.False(Menu.OBJ_CASINO_NOTE.activeSelf);
	}

	[Fact]
	public void StarterPackButtonCountsDownAndHidesWhenTheWindowEnds()
	{
		// A fresh save starts the 48-hour window, so the label shows 47:59:5x.
		Assert.StartsWith("47:59:5", Menu.LBL_STARTER_PACK_TIME.text);
		// Half a second is left. The 600 ms sleep moves past the end, and Run(3) gives the
		// countdown frames to hide the button and label and rescale the group.
		Save.starterPackTime = DateTime.Now.AddHours(-48).AddSeconds(0.5);
		Enter(ViewIndex.MenuView);
		Assert.True(Menu.BTN_STARTER_PACK.gameObject.activeSelf);
		Thread.Sleep(600);
		Run(3);
		Assert.False(Menu.BTN_STARTER_PACK.gameObject.activeSelf);
		Assert.False(Menu.LBL_STARTER_PACK_TIME.gameObject.activeSelf);
		Assert.Equal(1.3f, Menu.STARTER_PACK_GROUP.localScale.x);
		Assert.False(Menu.STARTER_PACK_GROUP.GetChild(2).gameObject.activeSelf);
	}

	[Fact]
	public void DailyMissionBadgeAndPanel()
	{
		Assert.False(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
		// A daily-mission count of 5 for ads makes the badge show. Opening the panel lists that
		// task as 5/5 and clears the badge, and a second call closes the panel.
		Save.dailyMission[(int)DailyMissionCondition.ADS] = 5;
		Enter(ViewIndex.MenuView);
		Assert.True(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
		Menu.OnDailyMission();
		Assert.True(Menu.OBJ_DAILY_TASK_PANEL.gameObject.activeSelf);
		Assert.Contains("观看5个广告 5/5", Menu.OBJ_DAILY_TASK_PANEL.LBL_TASKS.text);
		Assert.False(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
		Menu.OnDailyMission();
		Assert.False(Menu.OBJ_DAILY_TASK_PANEL.gameObject.activeSelf);
	}

	[Fact]
	public void MenuButtonsOpenTheirScreensBehindTheCurtain()
	{
		var buttons = new (Action, string)[] { (Menu.OnStartGame, "SelectModeView"), (Menu.OnShop, "ShopView"), (Menu.OnHowToPlay, "TutorialView"), (Menu.OnSetting, "SettingView"), (Menu.OnCasino, "CasinoView") };
		foreach ((Action press, string view) in buttons)
		{
			Enter(ViewIndex.MenuView);
			press();
			// The curtain is up straight after the press, before Run, and it is down again once
			// the target view is shown.
			Assert.True(I<GlobalGUI>().loadUIView.gameObject.activeSelf);
			Run();
			Assert.Equal(view, Shown);
			Assert.False(I<GlobalGUI>().loadUIView.gameObject.activeSelf);
		}
		Act("CasinoView/BTN_BACK");
		Run();
		Assert.Equal("MenuView", Shown);
		// Back from the credits returns to the settings view, not to the menu.
		Enter(ViewIndex.CreditView);
		Act("CreditView/BTN_BACK");
		Run();
		Assert.Equal("SettingView", Shown);
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndQuittingSavesTheP1Pick()
	{
		var exit = (ExitGameDialog)I<DialogManager>().dialogs[(int)DialogIndex.ExitGameDialog];
		Enter(ViewIndex.VersusView);
		// The fighter chosen at list index 3 is what the save file must hold after quitting.
		Act("VersusView/fighterListContent/3/BTN_CHOOSE");
		Enter(ViewIndex.MenuView);
		Host.Press(KeyCode.Escape);
		// Escape is handled on a frame, so the dialog opens only after Host.Frame.
		Host.Frame();
		Assert.True(IsOpen(DialogIndex.ExitGameDialog));
		exit.OnClose();
		Run();
		Assert.False(IsOpen(DialogIndex.ExitGameDialog));
		Assert.False(Host.quit);

		Host.Press(KeyCode.Escape);
		Host.Frame();
		exit.OnYes();
		Assert.True(Host.quit);
		Assert.Contains("\"lastHeroChoose\":3", File.ReadAllText(SaveFile));
	}

	[Fact]
	public void SettingsSwitchSoundAndMusicAndKeepThem()
	{
		Enter(ViewIndex.SettingView);
		// Reading Output here drains earlier text, which the exact match at the end relies on.
		_ = Output;
		View<SettingView>().OnSoundChange();
		View<SettingView>().OnMusicChange();
		Assert.Equal("OFF", View<SettingView>().LBL_SOUND.text);
		Assert.Equal("OFF", View<SettingView>().LBL_MUSIC.text);
		View<SettingView>().OnClose();
		Run();
		Assert.Equal("MenuView", Shown);
		Assert.DoesNotContain("♪", Output);

		// Both switches persist across a restart, so no music starts on boot. Turning sound back
		// on plays the click at once.
		Restart();
		Assert.DoesNotContain("♪", Output);
		Enter(ViewIndex.SettingView);
		Assert.Equal("OFF", View<SettingView>().LBL_SOUND.text);
		View<SettingView>().OnSoundChange();
		Assert.Equal("♪ click\n", Output);
	}

	[Fact]
	public void TutorialPagesWrapBothWays()
	{
		Enter(ViewIndex.TutorialView);
		TutorialView tutorial = View<TutorialView>();
		int Page() => Array.FindIndex(tutorial.tutorialStep, page => page.activeSelf);
		Assert.Equal(0, Page());
		// There are three pages. Going back from page 0 wraps to page 2, and going forward from
		// page 2 wraps to page 0.
		tutorial.OnPre();
		Assert.Equal(2, Page());
		tutorial.OnNext();
		Assert.Equal(0, Page());
		tutorial.OnNext();
		Assert.Equal(1, Page());
		tutorial.OnBack();
		Run();
		Assert.Equal("MenuView", Shown);
	}

	[Fact]
	public void MenuSoundsMusicAndSound()
	{
		_ = Output;
		I<AudioManager>().PlaySound(MenuSoundIndex.BACK);
		I<AudioManager>().PlayMusic(MusicIndex.ARCADE);
		Assert.Equal("♪ back\n♪ arcade\n", Output);

		AudioSource source = I<AudioManager>().gameObject.AddComponent<AudioSource>();
		// The source takes its volume of 0.5 from the sound data.
		var sound = new Sound(new SoundData { clip = Resources.Load<AudioClip>("Sounds/click"), volume = 0.5f, pitch = 1 });
		sound.SetSource(source);
		sound.Play();
		Assert.True(source.isPlaying);
		Assert.Equal(0.5f, source.volume);
		sound.Pause();
		Assert.False(source.isPlaying);
		sound.Resume();
		// StopSmooth fades rather than stopping. After 0.2 s the source still plays at a reduced
		// volume, and after 0.5 s in all it has stopped.
		sound.StopSmooth();
		Run(0.2f);
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, 0.01f, 0.49f);
		Run(0.3f);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void AnAssemblyLoadedFromMemoryShowsTheCheatMask()
	{
		Assert.False(I<GlobalGUI>().cheatMask.activeSelf);
		// Loading an assembly from a byte array, here the engine's own assembly, is what raises
		// the mask.
		Assembly.Load(File.ReadAllBytes(typeof(Sprite).Assembly.Location));
		Assert.True(I<GlobalGUI>().cheatMask.activeSelf);
	}
}

public class DateTimeHelperTests
{
	[Fact]
	public void SecondsToTheEndOfTheDayAndTimeFromTicks()
	{
		double left = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		// The expected time is taken before the helper runs, so the helper's result is smaller by
		// the few milliseconds between, within 0 to 2 seconds.
		Assert.InRange(left - DateTimeHelper.TimeEndOfDay(), 0, 2);
		Assert.Equal(new DateTime(2020, 1, 2), DateTimeHelper.GetTimeNow(new DateTime(2020, 1, 2).Ticks));
	}
}
