/*
 * Runs the campaign tutorial screen. Start picks animator triggers from the current world and
 * level: world 0, levels 1 to 4. It also starts a coroutine that changes the loading text after
 * three seconds. In Update, any touch that begins fades the canvas out and starts a coroutine that
 * leaves the tutorial 1.5 seconds later, giving the fade time to play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.Gameplay;

/// <summary>
/// Controls the tutorial at the beginning of campaign
/// </summary>
public class Tutorial : MonoBehaviour {

	/// <summary>
	/// Empty input wrapper for click checking
	/// </summary>
	InputWrapper inputWr;



	public Animator canvasAnimator;

	public Animator tutorialAnimator;

	public Animator fingerAnimator;

	public Text loadingText;


    /// <summary>
    /// Instantiates input wrapper, gets level ref for the right animator
    /// </summary>
	void Start () 
	{
		inputWr = new InputWrapper();

		//Chapter 1 World 1, Levels 1,2,3,4
		int world = GameState.GS.WorldNumber;
		int level = GameState.GS.LevelNumber;
		
		// Level 1 triggers only the tutorial animator; levels 2 to 4 also trigger the matching
		// finger animation. Other worlds or levels set no trigger.
		if(world == 0 && level == 1)
		{
			tutorialAnimator.SetTrigger("FixedTriangles");
		}
		
		if(world == 0 && level == 2)
		{
			tutorialAnimator.SetTrigger("TriangleWillFollow");
			fingerAnimator.SetTrigger("TriangleWillFollow");
		}
		
		if(world == 0 && level == 3)
		{
			tutorialAnimator.SetTrigger("HoldAndDrag");
			fingerAnimator.SetTrigger("HoldAndDrag");
		}
		
		if(world == 0 && level == 4)
		{
			tutorialAnimator.SetTrigger("IsolatedTriangles");
			fingerAnimator.SetTrigger("IsolatedTriangles");
		}

		StartCoroutine(ChangeLoadingText());

	}

    /// <summary>
    /// The first click starts the level
    /// </summary>
	void Update () 
	{
		//wait for touch
		var latestPhase = inputWr.GetPhase();
		// Any Began touch counts, including one before the loading text has changed.
		if (latestPhase == TouchPhase.Began)
		{
			canvasAnimator.SetTrigger("fadeOut");
			
			//Fade the tutorial
			StartCoroutine(ExitTutorial());
		}
	}

    private IEnumerator ChangeLoadingText()
    {
        // WaitForSeconds uses scaled time, so a time scale of zero would hold the text.
        yield return new WaitForSeconds(3);
        loadingText.text = "CLICK TO PLAY";
    }

    private IEnumerator ExitTutorial()
    {
        yield return new WaitForSeconds(1.5f);
        // Hands control back to GameController once the fade has had time to play.
        GameController.GC.ExitTutorials();
    }

}
