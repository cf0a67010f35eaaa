/*
 * Persistent singleton holding the current run's position and flags: world and level numbers,
 * current and previous flow states, game mode and story-selection state. GameController reads and
 * writes these on every scene transition, and a loaded level overwrites the world and level
 * numbers.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class GameState : MonoBehaviour {
    public static GameState GS;
    public bool isStoryMode;
    public bool newFarthestLevel;

    public bool allStarsNewlyObtained;
    public bool allInputDisabled;

    /// <summary>
    /// The properties are plain pass-throughs, but HandleLevelLoaded writes these fields directly.
    /// </summary>
    private int _levelNumber; //use accessors
    private int _worldNumber;

    public int waypointNumber;

    public GameModes gameMode;
    public GameStates currentGameState;
    public GameStates previousGameState;

    public StorySelectStates currentStorySelectState;

    void Awake()
    {
        //Create a singleton
        if (GS != null) {
            Destroy(gameObject);
        }
        else {
            GS = this;
            DontDestroyOnLoad(this);
        }
    }

    public void OnEnable() {
        EventManager.OnLevelLoaded += HandleLevelLoaded;
    }

    public void OnDisable() {
        EventManager.OnLevelLoaded -= HandleLevelLoaded;
    }

    void Start() {

    }

    /// <summary>
    /// Whenever a level loads, the numbers follow that level and override whatever was set earlier.
    /// </summary>
    public void HandleLevelLoaded(Level level) {
        _levelNumber = level.levelNumber;
        _worldNumber = level.worldNumber;
    }

    #region Getters / Setters
    public int LevelNumber {
        get { return _levelNumber; }
        set { _levelNumber = value; }
    }

    public int WorldNumber {
        get { return _worldNumber; }
        set { _worldNumber = value; }
    }



    #endregion

    public enum GameModes {
        playing, editing, menu
    }

    /// <summary>
    /// The saved farthestState also uses these values, and GameController moves it forward only
    /// along certain pairs of them.
    /// </summary>
    public enum GameStates {
        introMenu, worldAnimation, worldSelection, story, preStory, levelSelection, tutorial, gameplay, gameToLevelSelection, levelwon, postStory, specialPreStory, specialLevelSelection, load
    }

    public enum StorySelectStates {
        preStory, preGate1, gate1NotEnoughStarsFirstTime, gate1NotEnoughStars, gate1Unlocked, gate2NotEnoughStars, gate2Unlocking,
        worldNewlyComplete, worldComplete
    };
}
