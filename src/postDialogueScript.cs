/*
 * Forwards two calls to EventManager: nonTextDiaogueFinished raises PostDialoguAnimComplete and
 * world1PigRessurection raises worldOnePigRessurection; the class holds no state.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class postDialogueScript : MonoBehaviour {

    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void nonTextDiaogueFinished()
	{
		EventManager.RaiseEvent (EventManager.Events.PostDialoguAnimComplete);
	}
    
    public void world1PigRessurection()
    {
        EventManager.RaiseEvent(EventManager.Events.worldOnePigRessurection);
    }
}
