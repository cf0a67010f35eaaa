using UnityEngine;
//This holds the level stats for each individual level
[System.Serializable]
public class LevelStat{
	//set up additional state to animate the lock and key
	public enum states{
		locked,
		animateUnlocked,
		unlocked,
		animateUpnext,
		upnext,
		complete
	}

	public float	timeForFirstWin;
	public float 	totalTimePlayed;
	public float 	aveNumMoves;
	public float	fewestMoves;
	public int 		numTimesCompleted;
	public int 		numOfStars;					//state of the star in Level Selection
	public int 		numOfStarsFirstWin;			//number of stars from the first win
	public int		numOfMoves;					//how many moves player took in this level
	public int 		levelNum;
	public int 		worldNum;
	public int 		numOfRestarts;
	public int 		numOfUndos;
	public states state;//state of the level selection
	
	public LevelStat(int worldNum, int levelNum){
		this.levelNum = levelNum;
		this.worldNum = worldNum;
		state = states.locked;//by default, everything begins as locked
		totalTimePlayed = 0;
		numOfStars = 0;
		numOfMoves = 0;
		numTimesCompleted = 0;
		numOfRestarts = 0;
		numOfUndos = 0;
		timeForFirstWin = 0;
		numOfStarsFirstWin = 0;
	}

	public void UpdateTotalTime(float currentTime){
		totalTimePlayed += currentTime;
	}

	public void UpdateTimeForFirstWin(float time){
		timeForFirstWin += time;
	}
}
