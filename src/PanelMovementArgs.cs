/*
 * Inspector values for PanelMovementTrigger: the camera travel needed to change panel, plus the
 * time and curve used when snapping back.
 */
using UnityEngine;

/// <summary>
/// Dummy class to hold built in Inspector help
/// </summary>
public class PanelMovementArgs : MonoBehaviour {

	/// <summary>
	/// Minimum drag to cause a next panel movement
	/// </summary>
	public float MinDelta;

	/// <summary>
	/// The time for the move to next item in seconds
	/// </summary>
	public float SwipeTime;

	public AnimationCurve MovementCurve;

}
