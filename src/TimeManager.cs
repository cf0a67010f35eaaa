using UnityEngine;
using System.Collections.Generic;


//TimeManager keeps track of the time queued up for logging in StatsManager
//the reason I am holding the time local in here is so that StatsManager will not 
//have to constantly update the value in data.
//Thus in the long run, not holding value in here would increase cost and time of stats calculation
public class TimeManager : MonoBehaviour {
	
	
	//INSTANCE
	//wish this could be static, but i cant get a reference in a static function :(
	public static TimeManager TM;
	private int totalTimersCreated;
	private List<TimeStat> timerList;		//list of all the time stats it needs to keep track of

	void Awake(){
		//set up the TM pointer. It is only singleton to make sure only one of this game gets created
		if(TM == null){
			TM = this;
			DontDestroyOnLoad(this);
		}else if(TM != this){
			GameObject.Destroy(this.gameObject);
		}
			timerList = new List<TimeStat>();
			totalTimersCreated = 0;
		
	}

	void Update(){
		//search through all the timers and if it is running then update the values in there
		for(int i = 0; i < timerList.Count; i++){
			if(timerList[i].timerRunning){
				timerList[i].currentTime += Time.deltaTime;
				timerList[i].unLoggedTime += Time.deltaTime;
			}
		}
	}

	//public functions

	public int CreateTimer(){
		//grabs the index that the new timer stat will be in
		int indexInTimerList = timerList.Count;
		timerList.Add(new TimeStat(indexInTimerList));
		return indexInTimerList;
	}

	public void StartTimer(int timerIndex){
		//tell the specified timer to start
		timerList[timerIndex].StartTimer();
	}
	
	public float GetTime(int timerIndex){
		//tells the calling script how much time has passed in tha speecified timer
		if(timerIndex <= timerList.Count - 1){
			return timerList[timerIndex].GetCurrentTime();
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
			return -1;
		}
	}
	
	public float GetUnloggedTime(int timerIndex){
		//tells the calling script how much time has passed in tha speecified timer
		if(timerIndex <= timerList.Count - 1){
			return timerList[timerIndex].GetUnloggedTime();
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
			return -1;
		}
	}
	
	public void RestartUnLoggedTime(int timerIndex){
		if(timerIndex <= timerList.Count - 1){
			timerList[timerIndex].unLoggedTime = 0;
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
		}
	}


	public bool IsTimerRunning(int timerIndex){
		//tells if the specified timer is running
		if(timerIndex <= timerList.Count - 1){
			return timerList[timerIndex].timerRunning;
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
			return false;
		}
	}

	public void StopTimer(int timerIndex){
		//tells the timer to stop keeping time
		if(timerIndex <= timerList.Count - 1){
			timerList[timerIndex].StopTimer();
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
		}
	}

	public void RestartTimer(int timerIndex){
		//sets the current time of the timer to 0
		if(timerIndex <= timerList.Count - 1){
			timerList[timerIndex].RestartTimer();
		}
		else{
			Debug.LogError("tried to get the time from a timer that no longer exists!");
		}
	}


	




}
