/*
 * Holds no fields, and each public method is a one-line forward. It either raises an EventManager
 * event (win screen loaded, invalid move end, camera shake, world complete thud) or calls an exit
 * method on the shared GameController instance, so an animation can set off that step at a chosen
 * moment.
 */
using UnityEngine;

public class StatelessAnimationTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ScoreLoaded() {
		Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.WinScreenLoaded);
	}

	//For queuing on animations
	public void TransitionToNewLevel() {
		Assets.Scripts.Gameplay.GameController.GC.ExitGameplay();
	}

	//Allows movement after done shaking
	public void ScreenShakeEnded() {
		Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.InvalidMoveEnd);
	}

	public void ExitWorldSelection() {
		Assets.Scripts.Gameplay.GameController.GC.ExitWorldSelection();
	}

	public void ExitIntroMenu() {
		Assets.Scripts.Gameplay.GameController.GC.ExitIntroMenu();
	}

	public void StartGameplay() {
		Assets.Scripts.Gameplay.GameController.GC.ExitLevelSelection();
	}

	public void ShakeCamera() {
		Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.CameraShake);
	}

	public void ThudSound() {
		Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.worldCompleteThud);
	}
}
