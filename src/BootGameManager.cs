/*
 * Runs the start-up chain. It sets the frame rate to 30 and initialises DOTween, then initialises
 * ConfigDataManager, DataManager and GameManager in turn, each starting the next from its
 * completion callback. After a 0.5 s wait it shows the main-menu loading background.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootGameManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 30;

        DG.Tweening.DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        SingletonMono<ConfigDataManager>.I.Init(this.EndInitConfig);
    }

    void EndInitConfig()
    {
        SingletonMono<DataManager>.I.Init(this.OnInitDataDone);
    }

    void OnInitDataDone()
    {
        SingletonMono<GameManager>.I.Init(this.OnGameDataDone);
    }

    void OnGameDataDone()
    {
        StartCoroutine(InitGame());
    }

    IEnumerator InitGame()
    {
        yield return new WaitForSeconds(0.5f);
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }
}
