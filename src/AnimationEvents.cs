/*
 * Lets an animation event destroy the GameObject holding this component.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {

	public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
