/*
 * Intro screen before a fight. Setup loads the player's and the opponent's portraits from
 * Resources by their configured image names and places them at x = -250 and x = 250. After
 * WalkedIn, the two portraits slide past each other and the battle loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PrepareFightView : View
{
    public Image p1Image;
    public Image p2Image;

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
        // player and npc index the fighter records directly; Resources.Load returns null when no
        // sprite exists at UI/Intro/<image>.
        ConfigFighterRecord fighter1 = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
        p1Image.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighter1.image));

        ConfigFighterRecord fighter2 = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        p2Image.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighter2.image));

        p1Image.GetComponent<RectTransform>().anchoredPosition = new Vector3(-250, 0);
        p2Image.GetComponent<RectTransform>().anchoredPosition = new Vector3(250, 0);
    }

    public override void WalkedIn()
    {
        base.WalkedIn();
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.PREPARE);
        StartCoroutine(Effect());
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

    /// <summary>
    /// p1 starts at once and p2 half a second later, each sliding 500 units over one second. The
    /// battle is entered 3.5 seconds after the effect starts.
    /// </summary>
    IEnumerator Effect()
    {
        p1Image.GetComponent<RectTransform>().DOAnchorPosX(250, 1).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.5f);
        p2Image.GetComponent<RectTransform>().DOAnchorPosX(-250, 1).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(3);
        EnterBattle();
    }

    private void EnterBattle()
    {
        SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(() =>
        {
            ViewManager.SwitchView(ViewIndex.EmptyView);
        }
        );
    }
}
