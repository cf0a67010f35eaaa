/*
 * Deactivates its GameObject at start when a level is loaded and the current world number equals
 * WorldNumber.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class DisableInWorld : MonoBehaviour {

	public int WorldNumber;

	// Use this for initialization
	void Start () 
	{
		//If there is a gameplay state (i.e. we are in a level)
		//and the world am in is the world I don't want displayed, disable me
		if (GameplayState.GPS.Level != null && GameState.GS.WorldNumber == WorldNumber)
		{
			gameObject.SetActive(false);
		}

	}

}
