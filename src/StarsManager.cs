using UnityEngine;
    using UnityEngine.UI;
using Assets.Scripts.Gameplay;

public class StarsManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (GameState.GS.currentGameState != GameState.GameStates.load)
	        {
	            gameObject.SetActive(false);
	    }
    }
}
