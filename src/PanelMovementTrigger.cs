/*
 * Turns a horizontal drag into panel navigation by moving the main camera. OnBeginDrag stores the
 * camera position and PanelMovementArgs, OnDrag shifts the camera against the pointer delta, and
 * OnEndDrag measures the total travel. Travel beyond MinDelta asks IntroMenu or
 * StoryAndSelectionScript to move a panel; shorter travel pans back to the start. While
 * allInputDisabled is set, OnBeginDrag only stores those two and the other handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Tools;

/// <summary>
/// Dragging
/// </summary>
[RequireComponent(typeof(PanelMovementArgs))]
public class PanelMovementTrigger : EventTrigger {

	private Vector3 cameraStartPosition;
	private PanelMovementArgs args;


	public override void OnBeginDrag(PointerEventData data)
	{
		// args and the start are read here only, even while input is disabled, so OnEndDrag has
		// them for the same drag when input comes back before it ends.
		args = GetComponent<PanelMovementArgs> ();


		cameraStartPosition = Camera.main.transform.position;

        if (GameState.GS.allInputDisabled) { return; }

        Debug.Log(gameObject.name);
		Debug.Log("OnBeginDrag called.");
	}

	public override void OnDrag(PointerEventData eventData)
	{
	
        if (GameState.GS.allInputDisabled) { return; }

        //DO NOT move the camera on different levels
        var NoHorizontalPanel = false;
        
        //no panel at intro menu
        if(GameState.GS.currentGameState == GameState.GameStates.introMenu)
	    {
	    }
        //STORY ONLY: on the story menu of the first world
        else if (GameState.GS.waypointNumber == 0 && GameState.GS.currentGameState == GameState.GameStates.preStory)
        {
            // A rightward drag has a positive delta.x, which would move the camera left; it is
            // blocked on the first waypoint so the view cannot go past the first panel.
            if(eventData.delta.x > 0)
            {
                NoHorizontalPanel = true;
            }
        }
        //STORY & PREGAME: on the first world
        else if (GameState.GS.WorldNumber == 0 && GameState.GS.waypointNumber == 0)
        {
            if (eventData.delta.x > 0)
            {
                NoHorizontalPanel = true;
            }
        }                        
		
		if(NoHorizontalPanel == false)
		{
			// The camera moves opposite the pointer, so the content seems to follow the finger.
			Camera.main.transform.position -= new Vector3(eventData.delta.x,0.0f,0.0f);
		}
	}

	public override void OnEndDrag(PointerEventData data)
	{
        if (GameState.GS.allInputDisabled) { return; }


        //Get Delta X
        float deltaX =  cameraStartPosition.x - Camera.main.transform.position.x;

		//if Delta X is greater than x
		if(Mathf.Abs (deltaX) > args.MinDelta)
		{
			//Get the MPS and move panel left or right

            //If at Intro menu move to the story state
            if (GameState.GS.currentGameState == GameState.GameStates.introMenu)
            {
                IntroMenu introRef = FindObjectOfType<IntroMenu>();

                // true means the camera ended to the right of where it started.
                introRef.MovePanel(deltaX < 0);
            }
            //Else move horizantally with story and selection scripts 
            else
            {
	    	    StoryAndSelectionScript storyAndSelectRef = FindObjectOfType<StoryAndSelectionScript>();
                storyAndSelectRef.MovePanel(deltaX < 0);
            }
			
		}
		else
		{
			//Start Couroutine that smoothly moves to original position
			StartCoroutine( CameraUtils.PanCamera(Camera.main, cameraStartPosition, args.SwipeTime, args.MovementCurve));

		}
	}
}
