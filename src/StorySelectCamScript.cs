/*
 * Listens for EventManager's camera-shake event while enabled and plays the shake by enabling the
 * camera Animator and firing cam_shake; ShakeCamDone disables the Animator again.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class StorySelectCamScript : MonoBehaviour {

	public Animator camAnimator;

	public void OnEnable()
	{
		EventManager.OnCameraShake += ShakeCam;
	}

	public void OnDisable()
	{
		EventManager.OnCameraShake -= ShakeCam;
	}

	void Start () {



	}
	
	void ShakeCam () {
		camAnimator.enabled = true;
		camAnimator.SetTrigger ("cam_shake");
	}

	public void ShakeCamDone ()
	{
		camAnimator.enabled = false;
	}

	void Update () {
	
	}
}
