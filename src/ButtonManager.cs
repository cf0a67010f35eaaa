/*
 * Public methods for UI buttons to call; each forwards to the GameController or GameplayController
 * singletons, raises an EventManager event, or loads a scene by name.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour {

     
    public void ExitWorldSelection()
    {
        GameController.GC.ExitWorldSelection();
    }
    public void ExitGameplay()
    {     
        // Raised before leaving gameplay so listeners such as AudioManager, which turns the trap
        // beat off on it, react first.
        EventManager.RaiseEvent(EventManager.Events.BackButtonClicked);
        GameController.GC.ExitGameplay();
    }

    public void BackToLevelCreation()
    {
        // Scene names must match scenes listed in the build settings.
        SceneManager.LoadScene("LevelCreation");
    }

    public void RestartLevel()
    {
        GameController.GC.RestartLevel();
    }

    /// <summary>
    /// Reuses ExitGameplay without raising BackButtonClicked, so that event's listeners are not
    /// notified.
    /// </summary>
    public void MoveToNextLevel()
    {
        GameController.GC.ExitGameplay();
    }

    public void LoadCheaterPage()
    {
        SceneManager.LoadScene("zCheaterPage");
    }

    public void SaveWinConfig()
    {
        GameplayController.GPC.SaveWinConfiguration();
    }

    public void UndoLastMove()
    {
        GameplayController.GPC.HandleUndoButtonPress();
    }

    public void MenuButtonClicked()
    {
        EventManager.RaiseEvent(EventManager.Events.MenuButtonClicked);
    }

    public void BackButtonClicked()
    {
        EventManager.RaiseEvent(EventManager.Events.BackButtonClicked);
    }

    public void SoundsButtonToggled()
    {
        EventManager.RaiseEvent(EventManager.Events.SoundsButtonClicked);
    }

    public void MusicButtonToggled()
    {
        EventManager.RaiseEvent(EventManager.Events.MusicButtonClicked);
    }

    public void LoadStatsPage()
    {
        SceneManager.LoadScene("zDemoComplete");
    } 

}
