using UnityEngine;
using System.Collections.Generic;

//stats will keep track of all of the different stats of our game
//such a stats are time played in game and for each individual level, how many moves this player took
//how many stars they got in this level. 

[System.Serializable]
[FullSerializer.fsObject("2", typeof(Stats_v1))]
public class Stats{

	//universal stats
	public float		totalTimePlayed;//this should be how much time you actually 
	public float		totalStoryTime;//how much time has been played in the story part of the app
	public float 		totalGameplayTime;//how much time has been played in the game part of the app
	public float		totalLevelSelectionTime;//how much time has been played in the level selection part of the app
	public float 		triangleSpeed;//speed at which triangles move
	public float		currentSessionTime;//how long this app has run for
	public int			farthestWorld;//which world is the player on
	public int 			farthestLevel;//which level is player on
	public bool			specialSoloPigLevel;//is it time to play the special level
	public bool 		intermissionRateApp;//should we ask them to rate the game
	public bool			intermissionPlayed;//has it been shown
	public bool 		intermissionAnswered;//has it been answered
	public bool			music; //do want Music playing
	public bool 		sounds; //do we want sounds playing
	public bool 		worldMapFinalAnimation;//play full animation on next world map reveal
	public bool 		gameComplete;//is the game all unlocked
	public GameState.GameStates farthestState; //which state is the game in
	public List<WorldStat> worldStats;//stats for each world, including how many stars collected and status of each door
	public List<List<LevelStat>> levelStats = new List<List<LevelStat>>();//stats for each level, such ass, status, restarts, moves, time
	//constructor used the very first time a player plays
	public Stats(){
		//start all starts off at zero
		totalTimePlayed = 0;
		totalStoryTime = 0;
		totalGameplayTime = 0;
		totalLevelSelectionTime = 0;
		currentSessionTime = 0;
		//never player before, set it to be World1 level 1
		farthestWorld = 0;
		farthestLevel = 1;
		triangleSpeed = Constants.DEFAULT_TRIANGLE_SPEED;
		specialSoloPigLevel = false;
		worldMapFinalAnimation = false;
		gameComplete = false;
		//never beleived in intermission, shouldn't be shown
		intermissionRateApp = false;
		intermissionPlayed = false;
		intermissionAnswered = false;
		//music and sounds are on by default
		music = true;
		sounds = true;
		farthestState = GameState.GameStates.introMenu;
		//setup the world stats and level stats
		worldStats = new List<WorldStat>();
		for(int i = 0; i <= Constants.NUM_WORLDS; i++){
			//every world start off with no stars collected and the gates are locked
			worldStats.Add(new WorldStat(i));
			//create a list of status of every level in a world
			List<LevelStat> row = new List<LevelStat>();
			//World 0 is the tutorials
			if(i == 0){
				//4 tutorials in first world
				for(int j = 1; j <= Constants.NUM_TUTORIAL_LEVELS; j++){
					//every level begins with state = locked
					LevelStat level = new LevelStat(i,j);
					//tutorial levels are unlocked right away
						level.state = LevelStat.states.unlocked;
					row.Add(level);
				}
			}
			else{
				for(int j = 1; j <= Constants.NUM_LEVELS_PER_WORLD; j++){
					//every level begins with state = locked
					LevelStat level = new LevelStat(i,j);
					row.Add(level);
				}
			}
			//each world is a list of levelStats
			levelStats.Add(row);
		}
		//now that the levelStats list is in place
		//unlock the first 8 levels of every world and mark the first one as up next
		for(int j = 1; j <= Constants.NUM_WORLDS; j++){
			for(int k = 0; k < Constants.NUM_INITIAL_UNLOCKED_LEVELS; k++){
				levelStats[j][k].state = LevelStat.states.unlocked;
			}
			levelStats[j][0].state = LevelStat.states.upnext;
		}
	}
	//constructor if user has been playing and wants to update version
	//this constructor just takes in and old version stats and builds a new version out of it
	public Stats(Stats_v1 oldStats)
	{
		//There will be some stats that have been made since the update

		//New version stats start here
		worldMapFinalAnimation = false;
		gameComplete = false;
		//end new version stats here

		//These stats are the common between versions
		totalTimePlayed = oldStats.totalTimePlayed;
		totalStoryTime = oldStats.totalStoryTime;
		totalGameplayTime = oldStats.totalGameplayTime;
		totalLevelSelectionTime = oldStats.totalLevelSelectionTime;
		currentSessionTime = oldStats.currentSessionTime;
		farthestWorld = oldStats.farthestWorld;
		farthestLevel = oldStats.farthestLevel;
		triangleSpeed = oldStats.triangleSpeed;
		specialSoloPigLevel = oldStats.specialSoloPigLevel;
		intermissionRateApp = oldStats.intermissionRateApp;
		intermissionAnswered = oldStats.intermissionAnswered;
		intermissionPlayed = oldStats.intermissionPlayed;
		music = oldStats.music;
		sounds = oldStats.sounds;
		farthestState = oldStats.farthestState;
		worldStats = oldStats.worldStats;
		levelStats = oldStats.levelStats;
	}
}
