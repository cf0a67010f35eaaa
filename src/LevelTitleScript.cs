/*
 * moveToGameplay deactivates the assigned canvass object, and setup raises EventManager's
 * GameplayStarted event; the two are independent.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class LevelTitleScript : MonoBehaviour
{

    public GameObject canvass;

    // Routed to from animation event
    public void moveToGameplay()
    {
        canvass.SetActive(false);
    }

    public void setup()
    {
        EventManager.RaiseEvent(EventManager.Events.GameplayStarted);
    }




}
