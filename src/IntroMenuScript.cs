/*
 * Sets anti-aliasing to 4 samples at Start and passes ExitIntroMenu on to
 * GameController.GC.ExitIntroMenu; with isDemo set it goes through StartDemo, which makes the same
 * call.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class IntroMenuScript : MonoBehaviour
{
    public bool isDemo = false;

    // Use this for initialization
    void Start()
    {
        QualitySettings.antiAliasing = 4;
    }

    public void ExitIntroMenu()
    {
        if (isDemo)
        {
            StartDemo();
            return;
        }
        GameController.GC.ExitIntroMenu();
    }

    public void StartDemo()
    {
        GameController.GC.ExitIntroMenu();
    }
}
