/*
 * Fills a stats screen's Text fields from StatsManager. Start writes the time totals, restart and
 * undo counts, the overall star count, and a per-level listing. Update rewrites only the total
 * play time, once per frame, so that one clock keeps running while the rest stays as it was at
 * Start. The two public button methods log an analytics test event or return to the IntroMenu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StatsPage : MonoBehaviour {

    public Text total;
    public Text story;
    public Text gameplay;
    public Text numOfStars;
    public Text restarts;
    public Text undos;
    public Text allLevels;
    public Text allfirstTime;
    public Text allfirstTimeStars;
    public Text allStars;
    public Text allGameplayTime;
    public Text allTries;
    public Text allTimesCompleted;


   public void OnEnable()
    {
    }

   public void OnDisable()
    {
    }

    void Update()
    {
        // Only this field is refreshed each frame; every other field is set once in Start.
        total.text = GetTime(StatsManager.StatMan.GetTotalTimePlayed());
    }

    void Start()
    {
        total.text = GetTime(StatsManager.StatMan.GetTotalTimePlayed());
        story.text = GetTime(StatsManager.StatMan.GetTotalStoryTimePlayed());
        restarts.text = StatsManager.StatMan.GetTotalRestarts().ToString();
        undos.text = StatsManager.StatMan.GetTotalUndos().ToString();
        gameplay.text = GetTime(StatsManager.StatMan.GetTotalGameplayTimePlayed());
        numOfStars.text = GetAllStars();
        PopulateAllLevelandStars();
    }

    string GetAllStars()
    {
        string allProgress = string.Empty;

        // Sums GetNumberOfStars over worlds 1 to NUM_WORLDS. The total is shown over the fixed
        // text 432, which is not computed from the constants.
        int star = 0;
        for (int j = 1; j <= Constants.NUM_WORLDS; j++)
        {
            star += StatsManager.StatMan.GetNumberOfStars(j);

        }
        allProgress += star.ToString() + "/432";

        return allProgress;

    }
    /// <summary>
    /// Reads levelStats directly with zero-based indices for the first three worlds only, each over
    /// a fixed 48. For example, it gives "12/48 30/48 0/48 ".
    /// </summary>
    string populateStars()
    {
        string stars = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            int worldStars = 0;
            for (int j = 0; j < Constants.NUM_LEVELS_PER_WORLD; j++)
            {
                worldStars += StatsManager.StatMan.allSavedStats.levelStats[i][j].numOfStars;

            }
            stars += worldStars.ToString() + "/48 ";
        }
        return stars;
    }

    void PopulateAllLevelandStars()
    {
        // Cleared first because the loop below only appends with +=.
        allLevels.text = string.Empty;
        allStars.text = string.Empty;
        allfirstTime.text = string.Empty;
        allfirstTimeStars.text = string.Empty;
        allGameplayTime.text = string.Empty;
        allTimesCompleted.text = string.Empty;

        for (int i = 1; i <= Constants.NUM_WORLDS; i++)
        {
            // Levels run from 1 to 16 as a literal bound. Each column gets exactly one line per
            // level plus a ===== line per world, which keeps the six columns row-aligned.
            for (int j = 1; j < 17; j++)
            {
                allLevels.text += i.ToString() + "-" + j.ToString() + "\n";

                int stars = StatsManager.StatMan.GetNumberOfStars(i, j);
                allStars.text += (stars).ToString() + "\n";


                System.TimeSpan ts = System.TimeSpan.FromSeconds(StatsManager.StatMan.GetTimeFirstTimeToWin(i, j));
                // For example, 125 seconds gives TotalMinutes 2.08, which casts to 2 and prints
                // "02m:05s". Minute counts above 99 print with more digits.
                allfirstTime.text += string.Format("{0:D2}m:{1:D2}s", (int)ts.TotalMinutes, ts.Seconds) + "\n";
                allfirstTimeStars.text += (StatsManager.StatMan.GetFirstTimeStars(i, j)) + "\n";

                ts = System.TimeSpan.FromSeconds(StatsManager.StatMan.GetGameplayTime(i, j));
                allGameplayTime.text += string.Format("{0:D2}m:{1:D2}s", (int)ts.TotalMinutes, ts.Seconds) + "\n";

                allTimesCompleted.text += (StatsManager.StatMan.GetNumTimesComplete(i, j)) + "\n";
            }
            allLevels.text += "=====\n";
            allStars.text += "=====\n";
            allfirstTime.text += "=====\n";
            allfirstTimeStars.text += "=====\n";
            allGameplayTime.text += "=====\n";
            allTimesCompleted.text += "=====\n";

        }

    }

    //We want our time display to look like a clock
    //Thus, I will write my own function to do this
    string GetTime(float _seconds)
    {
        // Floors seconds/60 for minutes and seconds%60 for seconds, then pads each to two digits.
        // For example, 3725.4 gives 62 and 5, so the result is "62:05s".
        string GetMinutes;
        float Minutes = Mathf.Floor(_seconds / 60);
        GetMinutes = Minutes.ToString("00");


        string GetSeconds = Mathf.Floor(_seconds % 60).ToString("00");

        return (GetMinutes + ":" + GetSeconds + "s");
    }

    public void SubmitDemo()
    {
        // GameObject.Find returns null when no object has that name, and the GetComponent call
        // would then throw a NullReferenceException.
        AnalyticsUtils analyticScript = GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
        analyticScript.LogTestEvent();
    }


    public void ExitButton()
    {
        SceneManager.LoadScene("IntroMenu");
    }
}
