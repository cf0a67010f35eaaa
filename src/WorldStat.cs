using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldStat{
	//the state of the doors is used to animate the gates unlocking and such
	public enum gateState{
		locked,
		animate,
		unlocked
	}

	public bool		completed;				//whether this world was cleared
	public bool		newlyComplete;			//when player has beaten world 
	public int		numOfStars;				//number of stars earned in this world
	public int		worldNum;				//the world number this stat belongs in
	public List<int>		gateStars;		//how many stars needed to unlock gates
	public List<gateState > gateStates;		//state of each gate, locked, unlocked, animateunlocked
	
	public WorldStat(int worldNum)
	{
		this.worldNum = worldNum;
		newlyComplete = false;
		completed = false;
		//number of stars needed to unlock 1st and 2nd gate. By default, 3rd gate is not locked at all.
		gateStars = new List<int>{Constants.GATE_1_MIN_STARS, Constants.GATE_2_MIN_STARS};
		gateStates = new List<gateState>{gateState.locked,gateState.locked};
		numOfStars = 0;
	}
}
