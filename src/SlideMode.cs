using UnityEngine;

public class SlideMode : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	public void ButtonClick() {

		Animator animator = GetComponent<Animator>();

		if(animator.GetBool("Rotate")) {
			Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.SwitchToSlide);
		}
		else {
			Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.SwitchToRotate);
		}
	}
}
