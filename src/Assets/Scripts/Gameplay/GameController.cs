/*
 * Drives the flow between scenes. Each Exit method picks the next screen from the world and level
 * numbers in GameState and the saved stats in StatsManager. Each Start method records the new
 * state, tries to advance the saved farthest state, saves and loads a scene. A single persistent
 * instance is reached through GC, and GameState.GS and StatsManager.StatMan must already exist
 * when these methods run. Two event handlers keep the stats in step: a stats load moves the player
 * to the farthest world and level, and a level win records completion, stars and progress.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Gameplay {
    public class GameController : MonoBehaviour {
        /// <summary>
        /// Set in Awake by the first instance; other scripts reach the controller through it.
        /// </summary>
        public static GameController GC;

        /// <summary>
        /// Runs after Awake, so every launch begins in the introMenu state.
        /// </summary>
        void Start() {
            GameState.GS.currentGameState = GameState.GameStates.introMenu;
        }

        void Awake() {
            //Create a singleton
            if (GC != null) {
                Destroy(gameObject);
            }
            else {
                GC = this;
                DontDestroyOnLoad(this);
            }
        }

        void OnEnable() {
            // Paired with the removals in OnDisable, so a destroyed copy does not stay subscribed
            // to these events.
            EventManager.OnStatsLoaded += HandleStatsLoaded;
            EventManager.OnLevelWon += HandleLevelWon;
        }

        void OnDisable() {
            EventManager.OnStatsLoaded -= HandleStatsLoaded;
            EventManager.OnLevelWon -= HandleLevelWon;
        }

        //Handle all high-level events/requests here
        void Update() {
            //Cheaters shortcut
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Escape only acts in the scene named zCheaterPage; everywhere else this check
                // does nothing.
                if (SceneManager.GetActiveScene().name.Equals("zCheaterPage")) {
                    LoadIntroMenu();
                }
            }
        }

        public void LoadIntroMenu() {
            GameState.GS.currentGameState = GameState.GameStates.introMenu;
            SceneManager.LoadScene("IntroMenu");
        }

        public void ExitIntroMenu() {
            GameState.GS.previousGameState = GameState.GameStates.introMenu;

            //If the player just started we will check if we should play the tutorial, otherwise we can send them where they left off
            if (GameState.GS.WorldNumber == 0) {
                if (IsStandAloneTutorial()) {
                    StartTutorials();
                }
                else {
                    LoadLevel(GameState.GS.WorldNumber, GameState.GS.LevelNumber);
                    StartGameplay();
                }
            }
            else { //Otherwise we can send the player straight to where they were.
                // For later worlds the saved farthestState picks the resume point: preStory and
                // postStory reopen their story, and worldAnimation or any other state opens the
                // world map.
                if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.worldAnimation) {
                    StartWorldSelection();
                }
                else if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.preStory) {
                    StartPreStory();
                }
                else if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.postStory) {
                    StartPostStory();
                }
                else {
                    StartWorldSelection();
                }
            }
        }

        public void ExitWorldSelection() {
            GameState.GS.previousGameState = GameState.GameStates.worldSelection;

            // Saves before branching, so progress made on the map is kept whichever screen
            // follows.
            UpdateStats();
            //Check if we were in the SW special boss intro scene, and load it up if we were
            if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation) {
                StartPostStory();
            }
            //Check if the player came from introMenu
            else if (GameState.GS.currentGameState == GameState.GameStates.introMenu) {
                StartIntroMenu();
            }
            //Case where we go to a maxed out world, just advance them through until new stuff
            else {
                // Saved progress only matters in the farthest world; earlier worlds always open
                // level selection. At level 1, a farthestState of preStory, worldSelection or
                // introMenu means the opening story is still unseen, so it plays.
                if (StatsManager.StatMan.GetFarthestWorld() == GameState.GS.WorldNumber) {
                    if (StatsManager.StatMan.allSavedStats.farthestLevel == 1) {
                        if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.preStory) {
                            StartPreStory();
                        }
                        else if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.worldSelection) {
                            StartPreStory();
                        }
                        else if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.introMenu) {
                            StartPreStory();
                        }
                        else if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.postStory) {
                            StartPostStory();
                        }
                        else {
                            StartLevelSelection();
                        }
                    }
                    else {
                        // Past level 1 only a pending postStory changes the route; everything else
                        // opens level selection.
                        if (StatsManager.StatMan.allSavedStats.farthestState == GameState.GameStates.postStory) {
                            StartPostStory();
                        }
                        else {
                            StartLevelSelection();
                        }
                    }
                }
                else {
                    StartLevelSelection();
                }
            }


        }

        /// <summary>
        /// No scene is loaded here. Story and level selection share the StoryAndSelection scene
        /// that StartPreStory loaded, so only the state and the timers switch.
        /// </summary>
        public void PreStoryComplete() {
            GameState.GS.previousGameState = GameState.GameStates.preStory;
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.storyTimeIndex);
            // Moves the saved farthest state forward only when it is exactly preStory in the
            // farthest world.
            TryToUpdateFarthestState(GameState.GameStates.levelSelection);

            StatsManager.StatMan.StartTimer(StatsManager.StatMan.levelSelectionTimeIndex);
            GameState.GS.currentGameState = GameState.GameStates.levelSelection;

            UpdateStats();
        }

        /// <summary>
        /// Saves and stops the level-selection timer before branching, so every route below starts
        /// from saved progress.
        /// </summary>
        public void ExitLevelSelection() {
            GameState.GS.previousGameState = GameState.GameStates.levelSelection;
            UpdateStats();
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.levelSelectionTimeIndex);

            // The destination is read from currentGameState. StartLevelSelection left it at
            // levelSelection, so any other value has been set since and names the target.
            // levelSelection itself falls to the last branch and opens the world map.
            if (GameState.GS.currentGameState == GameState.GameStates.introMenu) {
                StartWorldSelection();
            }
            else if (GameState.GS.currentGameState == GameState.GameStates.postStory) {
                StartWorldSelectionNewWorld();
            }
            else if (GameState.GS.currentGameState == GameState.GameStates.gameplay) { //This occurs when we go directly to a level via wayoint
                if (IsStandAloneTutorial()) {
                    StartTutorials();
                }
                else {
                    StartGameplay();
                }
            }
            else if (GameState.GS.currentGameState == GameState.GameStates.worldSelection) {
                StartWorldSelection();
            }
            else {
                StartWorldSelection();
            }
        }

        public void ExitGameplay() {
            GameState.GS.previousGameState = GameState.GameStates.gameplay;
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.gameplayTimeIndex);

            // Saves before LevelNumber is changed below, so the saved stats still refer to the
            // level just played.
            UpdateStats();

            //Tutorials
            if (GameState.GS.WorldNumber == 0) { //Special case for intro sequence levles
                GameState.GS.LevelNumber++;
                if (GameState.GS.LevelNumber > Constants.NUM_TUTORIAL_LEVELS) {
                    GameState.GS.newFarthestLevel = false; //Take the case out of post story that it's a 0-something level
                    GameState.GS.LevelNumber = 0;
                    StartPostStory();
                }
                else if (IsStandAloneTutorial()) {
                    StartTutorials();
                }
                else {
                    StartGameplay();
                }
            }
            else if (GameState.GS.WorldNumber == 8 && StatsManager.StatMan.allSavedStats.specialSoloPigLevel) {
                StatsManager.StatMan.allSavedStats.specialSoloPigLevel = false;
                UpdateStats();
                StartPreStory();
            }
            else if (GameState.GS.WorldNumber == Constants.INTERMISSION_WORLD && GameState.GS.LevelNumber == Constants.INTERMISSION_LEVEL && !StatsManager.StatMan.allSavedStats.intermissionPlayed) {
                StatsManager.StatMan.allSavedStats.intermissionRateApp = true;
                UpdateStats();
                StartPreStory();
            }
            else {
                StartLevelSelection();
            }
        }

        public void ExitPostStory() {
            bool advancedWorld = false;
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.storyTimeIndex);
            // Advances only when the finished world is at or past the farthest one, the game is
            // not complete, and it is not world 9. Example: finishing world 3 with farthest 3
            // marks it newly completed and moves to 4-1, and farthest becomes world 4, level 1.
            if (GameState.GS.WorldNumber >= StatsManager.StatMan.GetFarthestWorld()
                  && !StatsManager.StatMan.allSavedStats.gameComplete
                  && GameState.GS.WorldNumber != 9) {
                StatsManager.StatMan.SetWorldNewlyCompleted(GameState.GS.WorldNumber);
                GameState.GS.previousGameState = GameState.GameStates.postStory;

                //Setup for the next level to come
                GameState.GS.WorldNumber++;
                GameState.GS.LevelNumber = 1; //If this is 0, it will goto tht pre-intro 
                // Read after SetWorldNewlyCompleted, so the new farthest world is based on the
                // stats as they stand after that call.
                int farthestWorld = StatsManager.StatMan.GetFarthestWorld();
                StatsManager.StatMan.allSavedStats.farthestWorld = farthestWorld + 1;
                StatsManager.StatMan.allSavedStats.farthestLevel = 1;
                advancedWorld = true;
            }
            UpdateStats();

            //If this is our first time through. start at the beginning of everything
            if (GameState.GS.WorldNumber == 1) {
                StartWorldSelection();
            }
            else if (GameState.GS.WorldNumber == 8 && !StatsManager.StatMan.allSavedStats.gameComplete) {
                StatsManager.StatMan.allSavedStats.specialSoloPigLevel = true;
                UpdateStats();
                StartWorldSelectionNewWorld();
            }
            else if (GameState.GS.WorldNumber == 9) {
                if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation == false) {
                    if (advancedWorld) {
                        StartWorldSelectionNewWorld();
                    }
                    else {
                        StatsManager.StatMan.SetWorldNewlyCompleted(GameState.GS.WorldNumber);
                        GameState.GS.previousGameState = GameState.GameStates.postStory;
                        StatsManager.StatMan.allSavedStats.worldMapFinalAnimation = true;
                        UpdateStats();
                        StartWorldSelection();
                    }
                }
                else {
                    GameState.GS.previousGameState = GameState.GameStates.postStory;
                    StatsManager.StatMan.allSavedStats.worldMapFinalAnimation = false;
                    UpdateStats();
                    StartEndCredits();

                }
            }
            else if (StatsManager.StatMan.allSavedStats.gameComplete) {
                GameState.GS.previousGameState = GameState.GameStates.postStory;
                StartWorldSelection();
            }
            else if (advancedWorld) {
                StartWorldSelectionNewWorld();
            }
            else {
                StartWorldSelection();
            }
        }

        public void ExitCredits() {
            // Saved by the UpdateStats inside StartWorldSelection. From then on ExitPostStory
            // never advances worlds or arms the solo-pig level.
            StatsManager.StatMan.allSavedStats.gameComplete = true;
            StartWorldSelection();
        }
        public void ExitTutorials() {
            StartGameplay();
        }

        #region StartScene Methods
        public void StartIntroMenu() {
            GameState.GS.currentGameState = GameState.GameStates.introMenu;
            SceneManager.LoadScene("IntroMenu");
        }

        /// <summary>
        /// Differs from StartWorldSelection only in the state recorded: worldAnimation instead of
        /// worldSelection, both for the current state and as the farthest-state step.
        /// </summary>
        public void StartWorldSelectionNewWorld() {
            TryToUpdateFarthestState(GameState.GameStates.worldAnimation);
            GameState.GS.currentGameState = GameState.GameStates.worldAnimation;
            UpdateStats();
            SceneManager.LoadScene("WorldSelection");
        }

        public void StartWorldSelection() {
            TryToUpdateFarthestState(GameState.GameStates.worldSelection);
            GameState.GS.currentGameState = GameState.GameStates.worldSelection;
            UpdateStats();
            SceneManager.LoadScene("WorldSelection");
        }

        public void StartPreStory() {
            TryToUpdateFarthestState(GameState.GameStates.preStory);
            GameState.GS.currentGameState = GameState.GameStates.preStory;

            //Story time
            StatsManager.StatMan.RestartTimer(StatsManager.StatMan.storyTimeIndex);
            StatsManager.StatMan.StartTimer(StatsManager.StatMan.storyTimeIndex);

            UpdateStats();
            // Pre story and level selection share this scene; PreStoryComplete switches between
            // them without a reload.
            SceneManager.LoadScene("StoryAndSelection");
        }

        public void StartLevelSelection() {
            TryToUpdateFarthestState(GameState.GameStates.levelSelection);
            //Level selection time
            StatsManager.StatMan.RestartTimer(StatsManager.StatMan.levelSelectionTimeIndex);
            StatsManager.StatMan.StartTimer(StatsManager.StatMan.levelSelectionTimeIndex);
            GameState.GS.currentGameState = GameState.GameStates.levelSelection;
            UpdateStats();
            SceneManager.LoadScene("StoryAndSelection");
        }

        //Actually right into gameplay
        public void StartGameplay() {
            // Every gameplay start clears this flag, whatever turned input off before.
            GameState.GS.allInputDisabled = false;

            //Update Stats
            TryToUpdateFarthestState(GameState.GameStates.gameplay);
            // These gameplay timers go through TimeManager.TM, using the index kept by
            // StatsManager.
            TimeManager.TM.RestartTimer(StatsManager.StatMan.gameplayTimeIndex);
            TimeManager.TM.StartTimer(StatsManager.StatMan.gameplayTimeIndex);
            GameState.GS.currentGameState = GameState.GameStates.gameplay;

            //Trying to load new stats here.
            StatsManager.StatMan.SetUpForNewLevel();

            //Check for special case pig level
            if (GameState.GS.WorldNumber == 8 && StatsManager.StatMan.allSavedStats.specialSoloPigLevel) {
                LoadLevel(8, 17);
                SceneManager.LoadScene("Gameplay_Special");
            }
            else {
                LoadLevel(GameState.GS.WorldNumber, GameState.GS.LevelNumber);
                UpdateStats();
                SceneManager.LoadScene("Gameplay");
            }


        }

        /// <summary>
        /// A scene is loaded only when the final-animation flag is set or the world is 0; otherwise
        /// only the state, the timer and the save change, and the current scene stays.
        /// </summary>
        public void StartPostStory() {
            TryToUpdateFarthestState(GameState.GameStates.postStory);
            GameState.GS.currentGameState = GameState.GameStates.postStory;


            StatsManager.StatMan.RestartTimer(StatsManager.StatMan.storyTimeIndex);
            StatsManager.StatMan.StartTimer(StatsManager.StatMan.storyTimeIndex);
            UpdateStats();

            //Check for final special animation
            if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation) {
                SceneManager.LoadScene("StoryAndSelection");
            }
            if (GameState.GS.WorldNumber == 0) {
                SceneManager.LoadScene("StoryAndSelection");
            }
        }

        public void StartEndCredits() {
            SceneManager.LoadScene("EndCredits");
        }

        /// <summary>
        /// Tutorials leave the saved farthest state as it is; ExitTutorials then moves into
        /// gameplay.
        /// </summary>
        public void StartTutorials() {
            GameState.GS.currentGameState = GameState.GameStates.tutorial;
            UpdateStats();
            SceneManager.LoadScene("Tutorials");
        }

        public void StartLevelCreator() {
            SceneManager.LoadScene("LevelCreation");
        }

        #endregion

        /// <summary>
        /// Restarts the level.
        /// </summary>
        public void RestartLevel() {
            // The order matters. The save and the LevelRestarted event come first, then the
            // gameplay time of the abandoned attempt is recorded before its timer stops, and
            // StartGameplay reloads the same level with a fresh timer.
            UpdateStats();

            EventManager.RaiseEvent(EventManager.Events.LevelRestarted);

            StatsManager.StatMan.UpdateGameplayTime(GameState.GS.WorldNumber, GameState.GS.LevelNumber);
            //Get time
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.gameplayTimeIndex);
            StartGameplay();
        }

        public void HandleLevelWon() {
            //Sort some stuff out if we have won a game.
            int levelNum = GameState.GS.LevelNumber;
            int worldNum = GameState.GS.WorldNumber;

            //No stats to krecord for the final level, so skip it
            if (worldNum == 8 && levelNum == 17) {
                return;
            }

            // The farthest world and level are read before any update here, so the
            // forward-progress test below compares against the progress held before this win.
            int newLevelStatIndex = StatsManager.StatMan.GetWorldStatIndex(worldNum);
            int currentLevelStatIndex = StatsManager.StatMan.GetLevelStatIndex(levelNum);
            int oldFarthestWorld = StatsManager.StatMan.GetFarthestWorld();
            int oldFarthestLevel = StatsManager.StatMan.GetFarthestLevel(oldFarthestWorld);

            //SPECIAL CASE - For some reason the intro levels don't save the same way buc of the new adding levels
            if (worldNum == 0) {
                StatsManager.StatMan.allSavedStats.levelStats[newLevelStatIndex][currentLevelStatIndex].state = LevelStat.states.complete;

                if (levelNum < Constants.NUM_TUTORIAL_LEVELS) {
                    StatsManager.StatMan.allSavedStats.farthestLevel = levelNum + 1;
                }
            }
            else {
                //Normal and Boss Cases
                //Special case for solo pig extra, special level that doesnt acutally get beaten, since it can never be replayed
                if (worldNum == 8 && StatsManager.StatMan.allSavedStats.specialSoloPigLevel) {
                    //Level stats dont count in this case
                    return;
                }
                else //Actually recording wins here
                {
                    StatsManager.StatMan.UpdateGameplayTime(worldNum, levelNum);

                    //See if first time clearing - check the game rest save state
                    if (StatsManager.StatMan.allSavedStats.levelStats[newLevelStatIndex][currentLevelStatIndex].state != LevelStat.states.complete) {
                        StatsManager.StatMan.UpdateFirstTimeBeatenStars(worldNum, levelNum);
                        StatsManager.StatMan.allSavedStats.levelStats[newLevelStatIndex][currentLevelStatIndex].state = LevelStat.states.complete;
                        EventManager.RaiseEvent(EventManager.Events.LevelWonFirstTime);

                        //Only pop this on the first time through if there is a next level
                        if (levelNum != Constants.NUM_LEVELS_PER_WORLD) {
                            if (StatsManager.StatMan.allSavedStats.levelStats[newLevelStatIndex][currentLevelStatIndex + 1].state == LevelStat.states.unlocked) {
                                StatsManager.StatMan.allSavedStats.levelStats[newLevelStatIndex][currentLevelStatIndex + 1].state = LevelStat.states.animateUpnext;
                            }
                        }
                    }

                    //Only update the farthest level if we went forward - also check the level flag so we don't get confused later
                    if (worldNum >= oldFarthestWorld && levelNum + 1 > oldFarthestLevel) {
                        StatsManager.StatMan.allSavedStats.farthestLevel = Mathf.Clamp(levelNum + 1, 0, Constants.NUM_LEVELS_PER_WORLD);
                        GameState.GS.newFarthestLevel = true;
                    }
                }
            }

            // Runs for every recorded win, replays and world 0 included, but not for the two early
            // returns above.
            StatsManager.StatMan.UpdateStars(worldNum,levelNum);
            StatsManager.StatMan.UpdateGates(worldNum);
            StatsManager.StatMan.UpdateTimesBeaten(worldNum,levelNum);

            UpdateStats();

            //Make sure we stop gameplaytimer (to save enemy data and such if we wanted to)
            StatsManager.StatMan.StopTimer(StatsManager.StatMan.gameplayTimeIndex);
        }

        //Special checker for flagging if we are in an intro or tutorial level or not - check if they are the stand alon tutorials only
        //Basically any level thats not 0: 1-4
        bool IsStandAloneTutorial() {
            // World 0 level 0 and every other world give false.
            int worldNum = GameState.GS.WorldNumber;
            int levelNum = GameState.GS.LevelNumber;
            bool retVal = false;
            if (worldNum == 0 && levelNum == 1) {
                retVal = true;
            }

            if (worldNum == 0 && levelNum == 2) {
                retVal = true;
            }

            if (worldNum == 0 && levelNum == 3) {
                retVal = true;
            }

            if (worldNum == 0 && levelNum == 4) {
                retVal = true;
            }

            return retVal;

        }



        /// <summary>
        /// Puts the current position at the farthest world and level, so ExitIntroMenu resumes from
        /// there.
        /// </summary>
        private void HandleStatsLoaded() {
            GameState.GS.WorldNumber = StatsManager.StatMan.GetFarthestWorld();
            GameState.GS.LevelNumber = StatsManager.StatMan.GetFarthestLevel(GameState.GS.WorldNumber);
        }


        /// <summary>
        /// The single save point that every transition calls, usually right after the state
        /// changes.
        /// </summary>
        private void UpdateStats() {
            StatsManager.StatMan.SaveStats();
        }

        /// <summary>
        /// The saved farthest state only moves forward along fixed pairs, and only while the
        /// current world is the farthest world. Example: saved preStory and requested
        /// levelSelection moves it to levelSelection; saved levelSelection and requested preStory
        /// leaves it.
        /// </summary>
        private void TryToUpdateFarthestState(GameState.GameStates state) {
            //If we are the farthest world - NOTE THIS IS THE WORLD NUM, NOT THE STAT INDEX
            if (StatsManager.StatMan.GetFarthestWorld() == GameState.GS.WorldNumber) {
                GameState.GameStates farthestState = StatsManager.StatMan.allSavedStats.farthestState;

                //If we are at the farthest possible state, we can update
                //case one - from worldAnim in worldSelect to worldSelect
                if (farthestState == GameState.GameStates.worldAnimation && state == GameState.GameStates.worldSelection) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                //case 2 - worldSelect to story ->Happens when we exit worldSelect and go to the gate part of the story
                if (farthestState == GameState.GameStates.worldSelection && state == GameState.GameStates.story) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                if (farthestState == GameState.GameStates.story && state == GameState.GameStates.preStory) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                if (farthestState == GameState.GameStates.preStory && state == GameState.GameStates.levelSelection) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                //Case 4 from preStory to levelSelection
                if (farthestState == GameState.GameStates.preStory && state == GameState.GameStates.levelSelection) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                //Case 5 from levelSelect to gameplay
                if (farthestState == GameState.GameStates.levelSelection && state == GameState.GameStates.gameplay) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                //Case 6 from gameplay to postStory
                if (farthestState == GameState.GameStates.gameplay && state == GameState.GameStates.postStory) {
                    StatsManager.StatMan.allSavedStats.farthestState = state;
                }

                //Case 7 from postSTory to preStoryorWorldSel
                if (farthestState == GameState.GameStates.postStory) {

                    if (state == GameState.GameStates.worldAnimation) {
                        StatsManager.StatMan.allSavedStats.farthestState = state;
                    }
                    else if (state == GameState.GameStates.worldSelection) {
                        StatsManager.StatMan.allSavedStats.farthestState = state;
                    }
                }
            }
        }

        public void LoadLevel(int worldNum, int levelNum) {
            //Update Game State First:
            GameState.GS.currentGameState = GameState.GameStates.gameplay;

            // The level loader takes the level number first and the world second, the reverse of
            // this method's parameters.
            Level level = LevelManager.LoadLevelBinary(levelNum, worldNum);
            GameplayState.GPS.Level = level;
            // Only the world number is written here; LevelNumber keeps whatever it held before.
            GameState.GS.WorldNumber = worldNum;
        }

    }
}
