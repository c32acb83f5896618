/*
 * Pause screen: entering it pauses the in-game manager and freezes time with timeScale 0. Resume
 * and exit both set timeScale back to 1 before leaving.
 */
using UnityEngine;

public class PauseView : View
{
    public override bool PreWalkIn()
    {
        SingletonMono<InGameManager>.I.OnPause();
        Time.timeScale = 0;
        return base.PreWalkIn();
    }

    /// <summary>
    /// timeScale stays 0 while the help view is shown.
    /// </summary>
    public void OnHelp()
    {
        ViewManager.SwitchView(ViewIndex.HelpView);
    }

    public void OnExit()
    {
        Time.timeScale = 1;
        SingletonMono<GameManager>.I.ClearToMenu();
        ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, () =>
        {
            SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
        });
    }

    public void OnResume()
    {
        Time.timeScale = 1;
        SingletonMono<InGameManager>.I.OnResume();
        ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, null);
    }
}
