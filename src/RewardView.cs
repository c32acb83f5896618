/*
 * End-of-match result screen. Setup computes the zeni reward and bonus from GameManager's outcome,
 * picks the claim, main menu or revive buttons, and records daily mission progress. The claim, ad
 * and revive handlers read the reward and bonus fields Setup left. They allow video ads only while
 * rewardVideoView is below 10, and they either leave the match through ClearToMenu then
 * ChangeScene, or revive through Reborn. The revive button is grayed while no video is available,
 * refreshed through the callback registered in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardView : View
{
    public Text LBL_TITLE;
    public Text LBL_ZENIE;
    public Text LBL_REWARD;
    public Text LBL_BONUS;
    public GameObject BTN_CLAIM;
    public GameObject BTN_MAIN_MENU;
    public GameObject BTN_REBORN;
    public GameObject BTN_REBORN_DIAMOND;

    /// <summary>
    /// Set by Setup, possibly doubled by buffgold and again by OnClaimAds; read when zeni is added.
    /// </summary>
    int reward;
    int bonus;

    int RewardViewForceShowAds = 2;
    int LastAdsOffset = 1;

    /// <summary>
    /// Paired with OnEnable, so the callback registered there is removed while the view is
    /// inactive.
    /// </summary>
    void OnDisable()
    {
        SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback(OnAdsRefresh);
    }

    void OnEnable()
    {
        SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback(OnAdsRefresh);
    }

    public override void Setup(ViewParams viewParams)
    {
        SingletonMono<InGameGUI>.I.HideAll();

        LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
        if (SingletonMono<GameManager>.I.isWin)
        {
            LBL_TITLE.text = "获胜";
            // On a win the bonus is 5 for a perfect win, else 0, and buffgold doubles both values.
            // For example, a reward of 20 on a perfect win becomes 40, with a bonus of 10.
            if (SingletonMono<GameManager>.I.isPrefectWin)
            {
                bonus = 5;
            }
            else
            {
                bonus = 0;
            }
            reward = SingletonMono<GameManager>.I.GetZenieReward();

            if (SingletonMono<DataManager>.I.saveData.buffgold)
            {
                bonus *= 2;
                reward *= 2;
            }

            LBL_REWARD.text = string.Format("x{0}", reward);
            LBL_BONUS.text = string.Format("x{0}", bonus);

            BTN_MAIN_MENU.SetActive(false);
            BTN_REBORN.SetActive(false);
            BTN_REBORN_DIAMOND.SetActive(false);
            BTN_CLAIM.SetActive(true);
        }
        else
        {
            // On a loss the bonus is totalBonus truncated to int, e.g. 7.8 becomes 7 before any
            // doubling.
            bonus = (int)SingletonMono<GameManager>.I.totalBonus;
            reward = SingletonMono<GameManager>.I.GetZenieReward();

            if (SingletonMono<DataManager>.I.saveData.buffgold)
            {
                bonus *= 2;
                reward *= 2;
            }

            // A survival run that earned any zeni is shown as a result to claim. A zero reward, or
            // a loss in any other mode, is a defeat, with revive buttons shown while RebornCounter
            // is below sMaxReborn.
            if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && reward != 0)
            {
                LBL_TITLE.text = "RESULT";
                LBL_REWARD.text = string.Format("x{0}", reward);
                LBL_BONUS.text = string.Format("x{0}", bonus);

                BTN_CLAIM.SetActive(true);
                BTN_MAIN_MENU.SetActive(false);
                BTN_REBORN.SetActive(false);
                BTN_REBORN_DIAMOND.SetActive(false);
            }
            else
            {
                LBL_TITLE.text = "DEFEAT";
                LBL_REWARD.text = "x0";
                LBL_BONUS.text = "x0";

                BTN_CLAIM.SetActive(false);
                BTN_MAIN_MENU.SetActive(true);

                if (SingletonMono<InGameManager>.I.RebornCounter < InGameManager.sMaxReborn)
                {
                    BTN_REBORN_DIAMOND.SetActive(true);
                    BTN_REBORN.SetActive(true);
                }
                else
                {
                    BTN_REBORN_DIAMOND.SetActive(false);
                    BTN_REBORN.SetActive(false);
                }
            }
        }

        // Mission credit goes to a story or versus win, or to a survival run with a nonzero
        // reward, the same test that shows the claim button.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.STORY && SingletonMono<GameManager>.I.isWin)
        {
            SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.WIN_STAGE, 1);
        }
        else
        {
            if (SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS && SingletonMono<GameManager>.I.isWin)
            {
                SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.WIN_VERSUS, 1);
            }
            else
            {
                if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && reward != 0)
                {
                    SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.WIN_SURVIVAL, 1);
                }
            }
        }

        // Sets the revive button's initial gray state.
        OnAdsRefresh(false);
    }

    public override void WalkedIn()
    {
        base.WalkedIn();
    }

    public void OnClaim()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // The watch offer appears only while fewer than 10 videos are counted and one is
        // available. Otherwise zeni is added once and the match is left straight away.
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView < 10 && SingletonMono<AdsManager>.I.IsVideoAvaiable())
        {
            int totalReward = reward + bonus;
            MessageWithOptionDialogParams param = new MessageWithOptionDialogParams();
            param.option = "Watch";
            param.defaultOption = "Claim";
            // The default choice claims reward + bonus once and leaves.
            param.OnBackButton = () =>
            {
                SingletonMono<DataManager>.I.AddZeni(reward + bonus);
                SingletonMono<GameManager>.I.ClearToMenu();
                SingletonMono<InGameManager>.I.ChangeScene();
            };
            param.OnOptionButton = () =>
            {
                SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "0");
                // On a finished video, zeni is added here and again below, giving 2 × (reward +
                // bonus) in total, as the message shows. Any other outcome still adds it once and
                // leaves; e.g. 30 + 5 pays 70 or 35.
                SingletonMono<AdsManager>.I.ShowVideo(error =>
                {
                    if (error == AdsManager.AdsVideoEndError.None)
                    {
                        SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "0");
                        SingletonMono<DataManager>.I.AddZeni(reward + bonus);
                        SingletonMono<DataManager>.I.saveData.rewardVideoView++;
                        SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.ADS, 1);
                    }

                    SingletonMono<DataManager>.I.AddZeni(reward + bonus);
                    SingletonMono<GameManager>.I.ClearToMenu();
                    SingletonMono<InGameManager>.I.ChangeScene();
                });
            };
            param.msg = string.Format("观看广告可以获得 x2 的Z币奖励 ({0})!!", totalReward*2);
            DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
        }
        else
        {
            int totalReward = reward + bonus;
            SingletonMono<DataManager>.I.AddZeni(totalReward);
            SingletonMono<GameManager>.I.ClearToMenu();
            SingletonMono<InGameManager>.I.ChangeScene();
        }
    }

    public void OnClaimAds()
    {
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 10)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "现在没有广告可看！等下再来吧！";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }

        SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "0");
        // A finished video doubles the shown amounts in place; they are paid when OnClaim runs.
        // ShowVideo returning false means no video started, and a wait message is shown.
        bool ready = SingletonMono<AdsManager>.I.ShowVideo(status =>
        {
            if (status == AdsManager.AdsVideoEndError.None)
            {
                SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "0");
                reward *= 2;
                bonus *= 2;
                LBL_REWARD.text = string.Format("x{0}", reward);
                LBL_BONUS.text = string.Format("x{0}", bonus);
                SingletonMono<DataManager>.I.saveData.rewardVideoView++;
                SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.ADS, 1);
            }
        });
        if (!ready)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "无法加载广告。等几秒钟吧！！";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }

    void OnAdsRefresh(bool obj)
    {
        bool avaiable = SingletonMono<AdsManager>.I.IsVideoAvaiable();
        // null restores the default material; the grayscale material marks the revive button while
        // no video is available.
        BTN_REBORN.GetComponent<Button>().image.material = avaiable ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }

    public void OnRebornDiamond()
    {
        // Costs 5 diamonds; with fewer, nothing is spent and a message is shown.
        if (SingletonMono<DataManager>.I.diamond < 5)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "钻石不够了！！";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }

        SingletonMono<DataManager>.I.SpendDiamond(5);
        ViewManager.SwitchView(ViewIndex.EmptyView);
        SingletonMono<InGameManager>.I.Reborn();
    }

    public void OnReborn()
    {
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 10)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "现在没有广告可看！等下再来吧！";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }

        // The player revives only when the video finishes with no error; only then does the view
        // switch, so the result stays up when no video is ready.
        SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "1");
        bool ready = SingletonMono<AdsManager>.I.ShowVideo(status =>
        {
            if (status == AdsManager.AdsVideoEndError.None)
            {
                SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "1");
                SingletonMono<DataManager>.I.saveData.rewardVideoView++;
                SingletonMono<DataManager>.I.UpdateDailyMission((int)DailyMissionCondition.ADS, 1);
                ViewManager.SwitchView(ViewIndex.EmptyView);
                SingletonMono<InGameManager>.I.Reborn();
            }
        });
        if (!ready)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "无法加载广告。等几秒钟吧！！";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }

    public void OnMainMenu()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnReplay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Versus uses its own reset and every other mode starts a new match; the scene then
        // changes as in OnMainMenu.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
        {
            SingletonMono<GameManager>.I.ResetVernusMatch();
        }
        else
        {
            SingletonMono<GameManager>.I.ResetNewMatch();
        }
        SingletonMono<InGameManager>.I.ChangeScene();
    }
}
