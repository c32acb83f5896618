using UnityEngine;

public class DetectCheat : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       // On detection the only reaction is showing the global cheat mask.
       CodeStage.AntiCheat.Detectors.InjectionDetector.StartDetection(onDectectCheated);
    }

    void onDectectCheated(){
        SingletonMono<GlobalGUI>.I.cheatMask.SetActive(true);
    }


}
