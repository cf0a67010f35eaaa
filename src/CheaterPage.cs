/*
 * Button handlers that rewrite saved progress to a chosen point. Each handler passes a world and
 * level to StatsManager.BeatSpecificLevel. It then sets both the current game state and the saved
 * farthest state, and finishes in ExitCheaterPage. ExitCheaterPage saves the stats, points
 * GameState at the farthest world and level, and loads IntroMenu. The three Text fields are read
 * as typed numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CheaterPage : MonoBehaviour {

	public Text worldInput;
	public Text levelInput;
	public Text postWorldDialogue;
	public Text preWorldStory;
	void Start () {
		
	}
	
	/// <summary>
	/// Passes the last world and its last level, then also marks the game complete.
	/// </summary>
	public void BeatAllLevels () {
        StatsManager.StatMan.BeatSpecificLevel(Constants.NUM_WORLDS, Constants.NUM_LEVELS_PER_WORLD);
        GameState.GS.currentGameState = GameState.GameStates.introMenu;
        StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.introMenu;
        StatsManager.StatMan.allSavedStats.gameComplete = true;
        ExitCheaterPage();


    }
	/// <summary>
	/// Wipes all stats and puts both states back to the intro menu.
	/// </summary>
	public void UnBeatAllLevels()
	{
		StatsManager.StatMan.ClearStats ();
        GameState.GS.currentGameState = GameState.GameStates.introMenu;
        StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.introMenu;
        ExitCheaterPage();
    }

	public void BeatSpecificLevels()
	{
            // int.Parse throws a FormatException on blank or non-numeric text, so bad input stops
            // here before any stats change.
            int world =int.Parse(worldInput.text);
            int level = int.Parse(levelInput.text);
            StatsManager.StatMan.BeatSpecificLevel(world, level);
            GameState.GS.currentGameState = GameState.GameStates.introMenu;
            StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.introMenu;
            ExitCheaterPage();

    }

    /// <summary>
    /// Sets level 1 of the typed world with the preStory state.
    /// </summary>
    public void PreWorldStory()
    {
            int world = int.Parse(preWorldStory.text);
            int level = 1;
            StatsManager.StatMan.BeatSpecificLevel(world, level);
            GameState.GS.currentGameState = GameState.GameStates.preStory;
            StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.preStory;
            ExitCheaterPage();

    }
    public void PostStory()
    {

        int world = int.Parse(postWorldDialogue.text);
        // Uses the world's last level, so the world counts as finished and play goes to level
        // selection.
        int level = Constants.NUM_LEVELS_PER_WORLD;
        StatsManager.StatMan.BeatSpecificLevel(world, level);
        GameState.GS.currentGameState = GameState.GameStates.levelSelection;
        StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.levelSelection;
        ExitCheaterPage();

    }

    public void StoryMode(int world)
    {
        int level = 1;
        // World 0 leads to postStory. Any other world leads to preStory. Both cases use level 1.
        if(world==0)
        {
            GameState.GS.currentGameState = GameState.GameStates.postStory;
            StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.postStory;
        }
        else
        {
            GameState.GS.currentGameState = GameState.GameStates.preStory;
            StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.preStory;
        }
        
        StatsManager.StatMan.BeatSpecificLevel(world, level);
        ExitCheaterPage();
        // The story-mode flag is set only after ExitCheaterPage has saved and asked for the scene
        // load.
        GameState.GS.isStoryMode = true;
    }

    /// <summary>
    /// Saves before reading the farthest world and level back out. Callers therefore set
    /// farthestState and beat levels before calling this.
    /// </summary>
    void ExitCheaterPage()
    {
        StatsManager.StatMan.SaveStats();
        GameState.GS.WorldNumber = StatsManager.StatMan.GetFarthestWorld();
        GameState.GS.LevelNumber = StatsManager.StatMan.GetFarthestLevel(GameState.GS.WorldNumber);
        SceneManager.LoadScene("IntroMenu");
    }

}
