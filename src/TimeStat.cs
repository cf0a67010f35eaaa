using UnityEngine;

public class TimeStat {
	
	public float currentTime;		//the time that is passed
	public float unLoggedTime;		//the time that is passed since logging, used for levelstats
	public bool timerRunning;		//determines if it is keeping time
	public int indexInTimerList;	//holds where this time stat is in the TM's list
	
	
	public TimeStat(int index){
		indexInTimerList = index;
		currentTime = 0;	//when the stat is created, time is zero no matter what
		unLoggedTime = 0;
		timerRunning = false;//timer doesn't run until StartTimer is calld
	}
	public void StartTimer(){
		timerRunning = true;
	}
	
	public void StopTimer(){
		timerRunning = false;
	}
	
	public void RestartTimer(){
		currentTime = 0;
		unLoggedTime = 0;
	}
	
	public float GetCurrentTime(){
		return currentTime;
	}
	public float GetUnloggedTime(){
		return unLoggedTime;
	}
}
