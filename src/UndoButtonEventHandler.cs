/*
 * Repeats undo while the button is held: every frame from pointer down to pointer up it calls
 * GameplayController.GPC.HandleUndoButtonPress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Gameplay;

/// <summary>
/// Controls the hold behaviour of clicking the undo button
/// </summary>
public class UndoButtonEventHandler : EventTrigger {
	private bool ButtonPressed;
	
	void Update () 
	{
		if(ButtonPressed)
		{
			GameplayController.GPC.HandleUndoButtonPress();
		}
	}
    /// <summary>
    /// Pressed - set in update
    /// </summary>
    /// <param name="eventData">Event data.</param>
	public override void OnPointerDown(PointerEventData eventData)
	{
		ButtonPressed = true;
		// The base call still runs any entries set up on this EventTrigger.
		base.OnPointerDown (eventData);
	}

    /// <summary>
    /// unpressed
    /// </summary>
    /// <param name="eventData">Event data.</param>
	public override void OnPointerUp(PointerEventData eventData)
	{
		ButtonPressed = false;

		base.OnPointerUp (eventData);
	}
}
