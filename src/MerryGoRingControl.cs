/*
 * Shrinks a ring and then deactivates it, either after a win following StartDelay, or at once
 * through TriggerShrink. Once shrinking, Update advances a timer and scales the ring by
 * ShrinkCurve over ShrinkTime.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;

public class MerryGoRingControl : MonoBehaviour 
{
    public float StartDelay;
    public float ShrinkTime = 0.5f;
    public AnimationCurve ShrinkCurve;

    private bool _shrink;
    private float _timer;

    private void OnEnable()
    {
        EventManager.OnLevelWon += LevelWon;
    }

    private void OnDisable()
    {
        EventManager.OnLevelWon -= LevelWon;
    }

    private void Start()
    {
        _timer = 0;
    }

    // Update is called once per frame
    void Update () 
    {
        if (!_shrink) return;

        _timer += Time.deltaTime;
        if (_timer > StartDelay + ShrinkTime)
        {
            gameObject.SetActive(false);
        }

        if (_timer > StartDelay)
        {
            // Example: with StartDelay 1, ShrinkTime 0.5 and a timer of 1.25, the curve is read at
            // 0.5.
            var scale = ShrinkCurve.Evaluate((_timer - StartDelay)/ShrinkTime);
            transform.localScale = Vector3.one*scale;
        }
        
	}

    private void LevelWon()
    {
        _shrink = true;
    }

    public void TriggerShrink()
    {
        _shrink = true;
        // Setting the timer to StartDelay skips the wait, so the curve starts from 0 on the next
        // frame.
        _timer = StartDelay;
    }
}
