/*
 * Runs a one-time prompt with yes and no buttons whose answers are logged as review events through
 * AnalyticsUtils. Start shows the object only when the saved stats allow it and then marks it
 * played. A first No swaps in a second pair of buttons; a second No, or any Yes, sets
 * intermissionAnswered and logs NoNo, Yes or NoYes, and Yes also shows confetti and opens a URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntermissionScript : MonoBehaviour {
    public Text reviewText;
    public GameObject reviewText2;
    public GameObject noButton1;
    public GameObject noButton2;
    public GameObject yesButton1;
    public GameObject yesButton2;
    public GameObject confetti;
    private AnalyticsUtils analyticsUtils;
    /// <summary>
    /// Set by the first No so that a later Yes is logged as NoYes rather than Yes.
    /// </summary>
    private bool noClicked;

    // Use this for initialization
    void Start () {
        var ana = GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
        // Asked once: GameController sets intermissionRateApp after level 3-9, and the first showing marks it played
        Stats stats = StatsManager.StatMan.allSavedStats;
        gameObject.SetActive(stats.intermissionRateApp && !stats.intermissionPlayed);
        // If intermissionRateApp is false, intermissionPlayed keeps its value, so the prompt can
        // still appear on a later Start once the flag is set.
        stats.intermissionPlayed = stats.intermissionPlayed || stats.intermissionRateApp;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void IntermissionNoClicked()
    {
        reviewText.text = "你确定你不想答应吗?\n很明显你该答应的.";
        // The first button pair is swapped for the second pair in one step, so only one pair is
        // visible.
        noButton1.SetActive(false);
        noButton2.SetActive(true);
        yesButton1.SetActive(false);
        yesButton2.SetActive(true);
        noClicked = true;
    }
    public void IntermissionNoClickedAgain()
    {
        reviewText.text = "没关系.\n我们依然爱你:)";
        // Only noButton2 is hidden; yesButton2 stays active, so a Yes is still possible and is
        // logged as NoYes because noClicked is true.
        noButton2.SetActive(false);
        StatsManager.StatMan.allSavedStats.intermissionAnswered = true;
        var ana = GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
        ReviewPressedEventArgs eventArgs = new ReviewPressedEventArgs(ReviewPressedEventArgs.ReviewType.NoNo);
        ana.LogReviewEvent(AnalyticsUtils.AnalyticsEventType.ReviewButtonPressed, eventArgs);
    }

    public void IntermissionYesClicked()
    {
        confetti.SetActive(true);
        reviewText2.SetActive(true);
        noButton1.SetActive(false);
        noButton2.SetActive(false);
        yesButton1.SetActive(false);
        // All four buttons are hidden so no further answer can be given.
        yesButton2.SetActive(false);
        reviewText.text = "呀呵呵呵呵呵.\n";
        StatsManager.StatMan.allSavedStats.intermissionAnswered = true;
        ReviewPressedEventArgs eventArgs;
        if (noClicked)
        {
            eventArgs = new ReviewPressedEventArgs(ReviewPressedEventArgs.ReviewType.NoYes);
        }
        else
        {
            eventArgs = new ReviewPressedEventArgs(ReviewPressedEventArgs.ReviewType.Yes);
        }
        var ana = GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
        ana.LogReviewEvent(AnalyticsUtils.AnalyticsEventType.ReviewButtonPressed, eventArgs);
        // Skipped in the editor so that testing Yes does not open the URL.
        if (!Application.isEditor)
        {
            Application.OpenURL(Constants.ANDROID_APPID);
        }
    }
    
}
