using UnityEngine;
using Assets.Scripts.Gameplay;

public class SwitchTo3DScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ButtonClick()
	{
		if (!InputWrapper.IsEnabled()) { return; }
		
		Animator animator = GetComponent<Animator>();

		if(animator.GetBool("3D")) {
			EventManager.RaiseEvent(EventManager.Events.SwitchTo3DStart);
		}
		else {
			EventManager.RaiseEvent(EventManager.Events.SwitchTo2DStart);
		}
	}
}
