/*
 * Keeps a UI Slider in step with the saved triangle speed. Loading stats or starting gameplay
 * calls Setup, which writes the stored value to the slider, sets the 0.7 to 2.0 range and
 * broadcasts TriangleSpeedUpdated. UpdateTriangleSpeed broadcasts any speed passed to it.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Gameplay;

/// <summary>
/// Controls the slider for triangle speed 
/// </summary>
public class TriangleSpeedSliderScript : MonoBehaviour {

	/// <summary>
	/// Subscribes to proper events
	/// </summary>
	void OnEnable() 
	{
		//Stats Manager
		EventManager.OnStatsLoaded += Setup;

		//Gameplay
		EventManager.OnGameplayStarted += Setup;

	
	}
	
	/// <summary>
	/// Unsubscribes from events
	/// </summary>
	void OnDisable() 
	{
		//Stats Manager
		EventManager.OnStatsLoaded -= Setup;

		//Gameplay
		EventManager.OnGameplayStarted -= Setup;
	}

	/// <summary>
	/// Sets saved value of stat to the slider choice
	/// </summary>
	public void Setup()
	{
		Slider slider = GetComponent<Slider>();
		slider.value = StatsManager.StatMan.allSavedStats.triangleSpeed;
		slider.maxValue = Constants.MAX_TRIANGLE_SPEED;
		slider.minValue = Constants.MIN_TRIANGLE_SPEED;
		// Broadcasts the stored stat, not a value read back from the slider.
		EventManager.RaiseEvent(EventManager.Events.TriangleSpeedUpdated, StatsManager.StatMan.allSavedStats.triangleSpeed);
	}

	/// <summary>
	/// Fires update for slider change
	/// </summary>
	/// <param name="speed">Triangle speed.</param>
	public void UpdateTriangleSpeed(float speed)
	{
		EventManager.RaiseEvent(EventManager.Events.TriangleSpeedUpdated, speed);
	}
}
