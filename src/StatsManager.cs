/*
 * Persistent singleton holding the player's saved progress (allSavedStats) and the figures of the
 * level being played. On waking it reads the save file under Application.persistentDataPath, or
 * starts a new Stats for a new player, and raises StatsLoaded once every object has woken. It
 * counts moves, undos and restarts, turns a win's moves into stars against the loaded level,
 * opens gates, logs the story, level selection and gameplay timers into the totals, and hands
 * wins and new bests on to analytics and achievements.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class StatsManager : MonoBehaviour {

	//INSTANCE
	public static StatsManager StatMan;
	public Stats allSavedStats;

	//the timers kept in TimeManager for each part of the app
	public int storyTimeIndex;
	public int levelSelectionTimeIndex;
	public int gameplayTimeIndex;

	private const string STATS_FILE_NAME = "stats.dat";
	//a world's stars count at most 3 a level, so all stars are 9 worlds x 16 levels x 3
	private const int MAX_STARS_PER_LEVEL = 3;
	private int currentMoveCount;	//moves made in the level being played
	private Level currentLevel;		//the level being played, for its star thresholds

	void Awake(){
		//set up the StatMan pointer. It is only singleton to make sure only one of this game gets created
		if(StatMan != null){
			GameObject.Destroy(this.gameObject);
		}else{
			StatMan = this;
			DontDestroyOnLoad(this);
			LoadStats();
		}
	}

	void Start(){
		//only the live copy keeps time and tells the others that the stats are ready
		if(StatMan != this){
			return;
		}
		storyTimeIndex = TimeManager.TM.CreateTimer();
		levelSelectionTimeIndex = TimeManager.TM.CreateTimer();
		gameplayTimeIndex = TimeManager.TM.CreateTimer();
		EventManager.RaiseEvent(EventManager.Events.StatsLoaded);
	}

	void OnEnable(){
		EventManager.OnLevelLoaded += HandleLevelLoaded;
		EventManager.OnTriangleMoved += HandleTriangleMoved;
		EventManager.OnUndo += HandleUndo;
		EventManager.OnLevelRestart += HandleLevelRestart;
		EventManager.OnTriangleSpeedUpdated += HandleTriangleSpeedUpdated;
		EventManager.OnMusicButtonClicked += HandleMusicButtonClicked;
		EventManager.OnSoundsButtonClicked += HandleSoundsButtonClicked;
	}

	void OnDisable(){
		EventManager.OnLevelLoaded -= HandleLevelLoaded;
		EventManager.OnTriangleMoved -= HandleTriangleMoved;
		EventManager.OnUndo -= HandleUndo;
		EventManager.OnLevelRestart -= HandleLevelRestart;
		EventManager.OnTriangleSpeedUpdated -= HandleTriangleSpeedUpdated;
		EventManager.OnMusicButtonClicked -= HandleMusicButtonClicked;
		EventManager.OnSoundsButtonClicked -= HandleSoundsButtonClicked;
	}

	#region Save and load

	private string GetStatsPath(){
		return Path.Combine(Application.persistentDataPath, STATS_FILE_NAME);
	}

	//reads the saved stats; a save of an older Stats version is built into the new one by the serializer
	private void LoadStats(){
		allSavedStats = null;
		if(File.Exists(GetStatsPath())){
			try{
				allSavedStats = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), File.ReadAllText(GetStatsPath()));
			}catch(System.Exception e){
				Debug.LogError("Could not read the saved stats, starting new ones: " + e.Message);
			}
		}
		//never played before (or the save is unreadable), start from the beginning
		if(allSavedStats == null){
			allSavedStats = new Stats();
		}
	}

	public void SaveStats(){
		File.WriteAllText(GetStatsPath(), StringSerializationAPI.Serialize(typeof(Stats), allSavedStats));
	}

	public void ClearStats(){
		allSavedStats = new Stats();
		SaveStats();
	}

	//scenes can come with their own copy of this manager; make sure StatMan is this live one
	//and that it holds the stats as they were last saved
	public void reInitializeSingleton(){
		StatMan = this;
		LoadStats();
	}

	#endregion

	#region Timers

	public void StartTimer(int timerIndex){
		TimeManager.TM.StartTimer(timerIndex);
	}

	public void StopTimer(int timerIndex){
		LogTime(timerIndex);
		TimeManager.TM.StopTimer(timerIndex);
	}

	public void RestartTimer(int timerIndex){
		LogTime(timerIndex);
		TimeManager.TM.RestartTimer(timerIndex);
	}

	//adds the time a timer counted since it was last logged to its total and to the total time played
	private float LogTime(int timerIndex){
		float time = TimeManager.TM.GetUnloggedTime(timerIndex);
		TimeManager.TM.RestartUnLoggedTime(timerIndex);
		if(timerIndex == storyTimeIndex){
			allSavedStats.totalStoryTime += time;
		}else if(timerIndex == levelSelectionTimeIndex){
			allSavedStats.totalLevelSelectionTime += time;
		}else if(timerIndex == gameplayTimeIndex){
			allSavedStats.totalGameplayTime += time;
		}
		allSavedStats.totalTimePlayed += time;
		return time;
	}

	//the gameplay time not yet logged goes to the level's time as well as to the totals
	public void UpdateGameplayTime(int world, int level){
		GetLevelStat(world, level).UpdateTotalTime(LogTime(gameplayTimeIndex));
	}

	public float GetTotalTimePlayed(){
		return allSavedStats.totalTimePlayed;
	}

	public float GetTotalStoryTimePlayed(){
		return allSavedStats.totalStoryTime;
	}

	public float GetTotalGameplayTimePlayed(){
		return allSavedStats.totalGameplayTime;
	}

	public float GetGameplayTime(int world, int level){
		return GetLevelStat(world, level).totalTimePlayed;
	}

	public float GetTimeFirstTimeToWin(int world, int level){
		return GetLevelStat(world, level).timeForFirstWin;
	}

	#endregion

	#region Moves, undos and restarts

	public void SetUpForNewLevel(){
		currentMoveCount = 0;
	}

	private void HandleLevelLoaded(Level level){
		currentLevel = level;
	}

	private void HandleTriangleMoved(){
		currentMoveCount++;
	}

	public void ModifyMoveCount(int delta){
		currentMoveCount += delta;
	}

	public int GetCurrentMoveCount(){
		return currentMoveCount;
	}

	private void HandleUndo(){
		GetLevelStat(GameState.GS.WorldNumber, GameState.GS.LevelNumber).numOfUndos++;
	}

	private void HandleLevelRestart(){
		LevelStat levelStat = GetLevelStat(GameState.GS.WorldNumber, GameState.GS.LevelNumber);
		levelStat.numOfRestarts++;
		LevelRestartEventArgs eventArgs = new LevelRestartEventArgs(GameState.GS, TimeManager.TM.GetTime(gameplayTimeIndex), levelStat.state == LevelStat.states.complete);
		GetAnalytics().LogGameplayEvent(AnalyticsUtils.AnalyticsEventType.LevelRestart, eventArgs);
	}

	public int GetTotalUndos(){
		return allSavedStats.levelStats.Sum(world => world.Sum(stat => stat.numOfUndos));
	}

	public int GetTotalRestarts(){
		return allSavedStats.levelStats.Sum(world => world.Sum(stat => stat.numOfRestarts));
	}

	#endregion

	#region Stars and wins

	//numStepsToWinN is the most moves that still earn N stars; fewer than numStepsToWin3 is beyond perfect
	public int GetNumberOfStarsForCurrentLevel(){
		if(currentMoveCount < currentLevel.numStepsToWin3){
			return 4;
		}else if(currentMoveCount <= currentLevel.numStepsToWin3){
			return 3;
		}else if(currentMoveCount <= currentLevel.numStepsToWin2){
			return 2;
		}else if(currentMoveCount <= currentLevel.numStepsToWin1){
			return 1;
		}
		return 0;
	}

	//how many fewer moves than the last win would have earned one more star
	public int GetMovesToNextStar(int world, int level, int stars){
		int moves = GetLevelStat(world, level).numOfMoves;
		int movesForNextStar;
		if(stars == 0){
			movesForNextStar = currentLevel.numStepsToWin1;
		}else if(stars == 1){
			movesForNextStar = currentLevel.numStepsToWin2;
		}else if(stars == 2){
			movesForNextStar = currentLevel.numStepsToWin3;
		}else{
			return 0;
		}
		return System.Math.Max(moves - movesForNextStar, 0);
	}

	public void UpdateFirstTimeBeatenStars(int world, int level){
		LevelStat levelStat = GetLevelStat(world, level);
		levelStat.numOfStarsFirstWin = GetNumberOfStarsForCurrentLevel();
		//all the time played on the level until now went into the first win
		levelStat.UpdateTimeForFirstWin(levelStat.totalTimePlayed);
		LevelWonEventArgs eventArgs = new LevelWonEventArgs(GameState.GS, levelStat.numOfStarsFirstWin, levelStat.timeForFirstWin, false, levelStat.numOfUndos);
		GetAnalytics().LogGameplayEvent(AnalyticsUtils.AnalyticsEventType.LevelWonFirstTime, eventArgs);
	}

	//a level keeps its best stars, and its world's stars follow
	public void UpdateStars(int world, int level){
		LevelStat levelStat = GetLevelStat(world, level);
		int stars = GetNumberOfStarsForCurrentLevel();
		if(stars <= levelStat.numOfStars){
			return;
		}
		levelStat.numOfStars = stars;
		UpdateWorldStars(world);

		if(AchievementManager.Achievements != null){
			int allStars = 0;
			for(int i = 1; i <= Constants.NUM_WORLDS; i++){
				allStars += GetNumberOfStars(i);
			}
			AchievementManager.Achievements.StarsUpdated(allStars);
			if(allStars == Constants.NUM_WORLDS * Constants.NUM_LEVELS_PER_WORLD * MAX_STARS_PER_LEVEL){
				AchievementManager.Achievements.GameComplete();
			}
		}
	}

	//a world's stars sum its levels' best at 3 a level at most
	private void UpdateWorldStars(int world){
		allSavedStats.worldStats[GetWorldStatIndex(world)].numOfStars = allSavedStats.levelStats[GetWorldStatIndex(world)].Sum(stat => System.Math.Min(stat.numOfStars, MAX_STARS_PER_LEVEL));
	}

	public int GetNumberOfStars(int world){
		return allSavedStats.worldStats[GetWorldStatIndex(world)].numOfStars;
	}

	public int GetNumberOfStars(int world, int level){
		return GetLevelStat(world, level).numOfStars;
	}

	public int GetFirstTimeStars(int world, int level){
		return GetLevelStat(world, level).numOfStarsFirstWin;
	}

	public void UpdateTimesBeaten(int world, int level){
		LevelStat levelStat = GetLevelStat(world, level);
		bool alreadyBeaten = levelStat.numTimesCompleted > 0;
		if(alreadyBeaten && currentMoveCount < levelStat.fewestMoves){
			GetAnalytics().LogBeatenBestMovesEvent(new BeatenBestEventArgs(GameState.GS, currentMoveCount));
		}
		if(!alreadyBeaten || currentMoveCount < levelStat.fewestMoves){
			levelStat.fewestMoves = currentMoveCount;
		}
		levelStat.numTimesCompleted++;
		levelStat.numOfMoves = currentMoveCount;
		levelStat.aveNumMoves += (currentMoveCount - levelStat.aveNumMoves) / levelStat.numTimesCompleted;

		LevelWonEventArgs eventArgs = new LevelWonEventArgs(GameState.GS, GetNumberOfStarsForCurrentLevel(), TimeManager.TM.GetTime(gameplayTimeIndex), alreadyBeaten, levelStat.numOfUndos);
		GetAnalytics().LogGameplayEvent(AnalyticsUtils.AnalyticsEventType.LevelWon, eventArgs);
	}

	public int GetNumTimesComplete(int world, int level){
		return GetLevelStat(world, level).numTimesCompleted;
	}

	private AnalyticsUtils GetAnalytics(){
		return GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
	}

	#endregion

	#region Gates and progress

	//a gate opens once the world has its stars, and the levels behind it unlock
	public void UpdateGates(int world){
		WorldStat worldStat = allSavedStats.worldStats[GetWorldStatIndex(world)];
		int levelsPerGate = (Constants.NUM_LEVELS_PER_WORLD - Constants.NUM_INITIAL_UNLOCKED_LEVELS) / Constants.NUM_OF_GATES;
		for(int gate = 0; gate < Constants.NUM_OF_GATES; gate++){
			if(worldStat.gateStates[gate] == WorldStat.gateState.locked && worldStat.numOfStars >= worldStat.gateStars[gate]){
				worldStat.gateStates[gate] = WorldStat.gateState.animate;
				int firstLevel = Constants.NUM_INITIAL_UNLOCKED_LEVELS + gate * levelsPerGate;
				for(int i = firstLevel; i < firstLevel + levelsPerGate; i++){
					LevelStat levelStat = allSavedStats.levelStats[GetWorldStatIndex(world)][i];
					if(levelStat.state == LevelStat.states.locked){
						levelStat.state = LevelStat.states.animateUnlocked;
					}
				}
			}
		}
	}

	public int GetFarthestWorld(){
		return allSavedStats.farthestWorld;
	}

	//every level of a world before the farthest one has been reached
	public int GetFarthestLevel(int world){
		if(world < allSavedStats.farthestWorld){
			return allSavedStats.levelStats[GetWorldStatIndex(world)].Count;
		}
		return allSavedStats.farthestLevel;
	}

	//world 0 holds the tutorials, so the world number is its index
	public int GetWorldStatIndex(int world){
		return world;
	}

	public int GetLevelStatIndex(int level){
		return level - 1;
	}

	private LevelStat GetLevelStat(int world, int level){
		return allSavedStats.levelStats[GetWorldStatIndex(world)][GetLevelStatIndex(level)];
	}

	public void SetWorldNewlyCompleted(int world){
		WorldStat worldStat = allSavedStats.worldStats[GetWorldStatIndex(world)];
		worldStat.completed = true;
		worldStat.newlyComplete = true;
		//the tutorials (world 0) are no chapter
		if(world > 0 && AchievementManager.Achievements != null){
			AchievementManager.Achievements.ChapterComplete(world);
		}
	}

	//cheat: every level before this one is complete with 3 stars, and play goes on from this one
	public void BeatSpecificLevel(int world, int level){
		for(int i = 0; i <= world; i++){
			List<LevelStat> row = allSavedStats.levelStats[GetWorldStatIndex(i)];
			int levelsBeaten = row.Count;
			if(i == world){
				levelsBeaten = GetLevelStatIndex(level);
			}else{
				allSavedStats.worldStats[GetWorldStatIndex(i)].completed = true;
			}
			for(int j = 0; j < levelsBeaten; j++){
				row[j].state = LevelStat.states.complete;
				row[j].numOfStars = MAX_STARS_PER_LEVEL;
			}
			UpdateWorldStars(i);
			UpdateGates(i);
			if(levelsBeaten < row.Count){
				row[levelsBeaten].state = LevelStat.states.upnext;
			}
		}
		allSavedStats.farthestWorld = world;
		allSavedStats.farthestLevel = level;
	}

	#endregion

	//the speed slider's value is kept with the stats
	public float TriangleSpeed{
		get{ return allSavedStats.triangleSpeed; }
	}

	private void HandleTriangleSpeedUpdated(float speed){
		allSavedStats.triangleSpeed = speed;
		SaveStats();
	}

	//the music and sound toggles are kept with the stats; the music's sources follow them
	private void HandleMusicButtonClicked(){
		allSavedStats.music = !allSavedStats.music;
		SaveStats();
		EventManager.RaiseEvent(allSavedStats.music ? EventManager.Events.MusicOn : EventManager.Events.MusicOff);
	}

	private void HandleSoundsButtonClicked(){
		allSavedStats.sounds = !allSavedStats.sounds;
		SaveStats();
	}
}
