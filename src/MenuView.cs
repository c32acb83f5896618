/*
 * Drives the main menu screen. Setup refreshes the day, the version label, and the daily login,
 * free casino, starter pack and daily task badges. It then queues at most one purchase offer
 * dialog, shown after a one-second delay. The countdown coroutines rewrite their labels once per
 * second until the saved timestamp passes, then switch to their expired state. Button handlers
 * play a click sound and hand a view switch to the loading screen. All saved state is read from
 * the DataManager singleton's saveData. The static firstTime flag outlives this view, so the
 * first-launch rule applies only once per app run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : View
{
    public Button BTN_STARTER_PACK;
    public Text LBL_STARTER_PACK_TIME;
    public GameObject OBJ_STARTER_PACK_NOTE;
    public RectTransform STARTER_PACK_GROUP;

    public DailyTaskPanel OBJ_DAILY_TASK_PANEL;
    public GameObject OBJ_DAILY_TASK_NOTE;

    public Text LBL_DAILY_LOGIN_TIME;
    public GameObject OBJ_DAILY_LOGIN_NOTE;

    public Text LBL_CASINO_TIME;
    public GameObject OBJ_CASINO_NOTE;

    public Text LBL_VERSION;

    /// <summary>
    /// Tracks whether the daily task panel is open so OnDailyMission can toggle it. Setup resets it
    /// to false, so the next click opens the panel.
    /// </summary>
    bool dailyTaskPanelOpen = false;
    /// <summary>
    /// Static, so it keeps its value across Setup calls for the whole run. Setup clears it at its
    /// end or before an early return, so only the very first menu visit of a first launch skips the
    /// starter pack dialog.
    /// </summary>
    static bool firstTime = true;
    static bool reachMainMenu = false;

    public override void Setup(ViewParams viewParams)
    {
        // Called before any saveData field is read below.
        SingletonMono<DataManager>.I.CheckResetNewDay();

        LBL_VERSION.text = "Version: " + Application.version;
        CheckDailyLogin();
        CheckCasino();
        CheckStarterPack();

        bool dailyTaskAvailable = OBJ_DAILY_TASK_PANEL.CheckDailyTask();
        OBJ_DAILY_TASK_NOTE.SetActive(dailyTaskAvailable);
        dailyTaskPanelOpen = false;

        {
            bool show = false;

            // show is true within 48 hours (172800 s) of starterPackTime, or once the starter pack
            // has a positive purchase count. For example, 30 hours after starterPackTime with
            // nothing bought gives show = true; 50 hours with nothing bought falls to the else
            // branch's poor combo offers.
            if (((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds < 2*24*3600) ||
                 (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0))
            {
                show = true;
            }

            if (show)
            {
                // Skipped only on a first launch during the first Setup of the run. In that case,
                // if the starter pack is unbought, the combo checks below offer nothing either,
                // since they need the starter pack bought.
                if (!SingletonMono<DataManager>.I.firstLaunch || !firstTime)
                {
                    //check purchase info, if not -> show starter pack
                    if (!SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] <= 0)
                    {
                        StartCoroutine(CRShowStarterPack());
                        firstTime = false;
                        return;
                    }
                }

                //check purchase info, if not -> show combo pack 1
                if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0)
                {
                    // The offer chain is: starter pack, then the first combo once the starter pack
                    // is bought, then the second combo once the first combo is bought. Each return
                    // stops at the first unbought step, so only one dialog is queued.
                    if (!SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo5.5") || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo5.5"] <= 0)
                    {
                        StartCoroutine(CRShowComboPack1());
                        firstTime = false;
                        return;
                    }
                }

                //check purchase info, if not -> show combo pack 2
                if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo5.5") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo5.5"] > 0)
                {
                    // This last step has no return; the final line of Setup clears firstTime
                    // instead.
                    if (!SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo10.7") || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo10.7"] <= 0)
                    {
                        StartCoroutine(CRShowComboPack2());
                    }
                }
                
            }
            else
            {
                // After 72 hours with nothing bought, the second poor combo is offered first and
                // returns. The first poor combo therefore shows only before 72 hours, or once the
                // second is bought; e.g. at 80 hours with neither bought, only poor combo 2
                // appears.
                if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3*24*3600)
                {
                    if (!SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo1.7") || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo1.7"] <= 0)
                    {
                        StartCoroutine(CRShowPoorComboPack2());
                        firstTime = false;
                        return;
                    }
                }

                if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 2*24*3600)
                {
                    if (!SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo1.5") || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo1.5"] <= 0)
                    {
                        StartCoroutine(CRShowPoorComboPack1());
                    }
                }
            }
        }

        // Reached on every path that does not return early.
        firstTime = false;
    }

    public override void Refresh()
    {
        base.Refresh();
        // Only ever hides the button; nothing in this view shows it again.
        if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0)
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each offer coroutine waits one second of scaled time before opening its dialog. Being
    /// started on this component, it stops if the menu object is deactivated first.
    /// </summary>
    IEnumerator CRShowStarterPack() {
        yield return new WaitForSeconds(1f);
        BuyStarterPackDialogParams param = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    IEnumerator CRShowComboPack1() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyComboPack1Dialog, null);
    }

    IEnumerator CRShowComboPack2() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyComboPack2Dialog, null);
    }

    IEnumerator CRShowPoorComboPack1() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyPoorComboPack1Dialog, null);
    }

    IEnumerator CRShowPoorComboPack2() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyPoorComboPack2Dialog, null);
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.MENU);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(() =>
        {
        }
        );
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
        // DailyLoginCountdown is started by name in CheckDailyLogin, so it has to be stopped by
        // the same name.
        StopCoroutine("DailyLoginCountdown");
    }

    public void OnStartGame()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // The view switch is passed to the loading view as a callback rather than run here.
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.SelectModeView);
        }
        );
    }

    public void OnShop()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.ShopView);
        }
        );
    }

    public void OnHowToPlay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.TutorialView);
        }
        );
    }

    public void OnSetting()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.SettingView);
        }
        );
    }

    public void OnCasino()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.CasinoView);
        }
        );
    }

    public void OnStarterPack() {
        // Clears the starter pack badge, then opens the same dialog the delayed offer uses.
        OBJ_STARTER_PACK_NOTE.SetActive(false);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        BuyStarterPackDialogParams param = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    public void OnDailyMission()
    {
        // Toggles the panel: odd clicks open it with a click sound, even clicks close it with a
        // back sound. The task badge is hidden after either.
        dailyTaskPanelOpen = !dailyTaskPanelOpen;
        if (dailyTaskPanelOpen)
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            OBJ_DAILY_TASK_PANEL.Open();
        }
        else
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
            OBJ_DAILY_TASK_PANEL.Close();
        }
        OBJ_DAILY_TASK_NOTE.SetActive(false);
    }

    public void OnDailyLoginReward()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Only the day of the month is compared with dayLogin.
        int day = DateTimeHelper.GetTimeNow().Day;
        // The reward is granted at most once per day-of-month value. The badge is re-evaluated
        // after either branch, which starts the countdown if dayLogin now matches today.
        if (day != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            SingletonMono<DataManager>.I.UpdateLoginReward(day);
            DialogManager.Show(DialogIndex.DailyLoginDialog);
        }

        CheckDailyLogin();
    }

    private void CheckDailyLogin()
    {
        // On a different day the badge and the ready label text are shown; on the same day a
        // countdown to midnight runs.
        if (DateTimeHelper.GetTimeNow().Day != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            OBJ_DAILY_LOGIN_NOTE.SetActive(true);
            LBL_DAILY_LOGIN_TIME.text = "可获得";
        }
        else
        {
            StartCoroutine("DailyLoginCountdown");
        }
    }

    /// <summary>
    /// Shows the whole seconds left until 23:59:59.999 and rechecks the day every second. Once the
    /// day no longer equals dayLogin, it turns the badge and the ready text back on.
    /// </summary>
    private IEnumerator DailyLoginCountdown()
    {
        OBJ_DAILY_LOGIN_NOTE.SetActive(false);
        DateTime now;
        do
        {
            LBL_DAILY_LOGIN_TIME.text = TimeToString(TimeEndOfDay());
            yield return new WaitForSeconds(1);
            now = DateTimeHelper.GetTimeNow();
        }
        while (now.Day == SingletonMono<DataManager>.I.saveData.dayLogin);

        yield return null;
        OBJ_DAILY_LOGIN_NOTE.SetActive(true);
        LBL_DAILY_LOGIN_TIME.text = "可获得";
    }

    private void CheckCasino()
    {
        // A free spin opens 6 hours (21600 s) after lastFreeCasino. For example, 5 hours after it,
        // the countdown starts at 3600 s, shown as 01:00:00.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds >= 6 * 3600)
        {
            OBJ_CASINO_NOTE.SetActive(true);
            LBL_CASINO_TIME.text = "免费扭蛋";
        }
        else
        {
            StartCoroutine("CasinoCountdown");
        }
    }

    private IEnumerator CasinoCountdown()
    {
        OBJ_CASINO_NOTE.SetActive(false);
        double remainTime = 0;
        do
        {
            // The loop exits only once remainTime goes negative. For example, at 0.4 s left it
            // shows 00:00:00; the next pass, near -0.6 s, ends the loop and turns the badge on.
            remainTime = 6 * 3600 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;
            LBL_CASINO_TIME.text = TimeToString((int)remainTime);
            yield return new WaitForSeconds(1);
        }
        while (remainTime >= 0);

        yield return null;
        OBJ_CASINO_NOTE.SetActive(true);
        LBL_CASINO_TIME.text = "免费扭蛋";
    }

    void CheckStarterPack() {
        //dont show it
        if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0) {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        }
            
        else {
            // With the window over and nothing bought, the button and its timer are hidden, the
            // group is scaled to 1.3, and the group's third child (index 2) is hidden.
            if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 2*24*3600)
            {
                BTN_STARTER_PACK.gameObject.SetActive(false);
                LBL_STARTER_PACK_TIME.gameObject.SetActive(false);
                STARTER_PACK_GROUP.localScale = new Vector3(1.3f, 1.3f, 1);
                STARTER_PACK_GROUP.GetChild(2).gameObject.SetActive(false);
            }
            else {
                StartCoroutine(CRStarterPackCountdown());
            }
        }
    }

    IEnumerator CRStarterPackCountdown() {
        double remainTime = 0;
        do
        {
            // Same 48-hour window as CheckStarterPack. When it expires mid-view, the button is
            // hidden and the layout changes as there.
            remainTime = 2 * 24 * 3600 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            LBL_STARTER_PACK_TIME.text = TimeToString((int)remainTime);
            yield return new WaitForSeconds(1);
        }
        while (remainTime >= 0);

        yield return null;

        BTN_STARTER_PACK.gameObject.SetActive(false);
        LBL_STARTER_PACK_TIME.gameObject.SetActive(false);
        STARTER_PACK_GROUP.localScale = new Vector3(1.3f, 1.3f, 1);
        STARTER_PACK_GROUP.GetChild(2).gameObject.SetActive(false);
    }

    private int TimeEndOfDay()
    {
        DateTime now = DateTimeHelper.GetTimeNow();
        DateTime endOfDay = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);
        // Gives the seconds to the last millisecond of today, truncated; e.g. at 23:00:00 the span
        // is 3599.999 s, so 3599.
        return (int)(endOfDay - now).TotalSeconds;
    }

    /// <summary>
    /// Hours are not wrapped at 24: 90061 s gives 25:01:01, and 3725 s gives 01:02:05.
    /// </summary>
    private string TimeToString(int time)
    {
        int second = time % 60;
        int minute = time / 60 % 60;
        int hour = time / 3600;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }

	void Update() {
        // Unity also reports Escape for the Android back button; each press opens the exit dialog
        // while the menu is enabled.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DialogManager.Show(DialogIndex.ExitGameDialog);
        }
	}
}
