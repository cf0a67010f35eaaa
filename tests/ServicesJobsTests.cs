using System.Linq;
using Assets.Scripts.Gameplay;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>
/// Achievements, the leaderboard and analytics, played through the example host.
/// </summary>
public class ServicesJobsTests : GameTest
{
    public ServicesJobsTests()
    {
        Analytics.sent.Clear();
        GoogleAnalyticsV4.hits.Clear();
        PlayGamesPlatform.Reset();
    }

    // A player at the last level of world 1 (as the cheat page puts one there) opens it as level
    // selection does. The level is the first tutorial level's board written as 1-16.
    private void OpenLastLevelOfWorldOne()
    {
        Host.Start(savePath);
        WriteFirstLevelAs(1, 16);
        StatsManager.StatMan.BeatSpecificLevel(1, 16);
        GameState.GS.WorldNumber = 1;
        GameState.GS.LevelNumber = 16;
        GameController.GC.StartGameplay();
        Play("wait 2");
    }

    [Fact]
    public void SignInAtStartStarsGoToTheLeaderboardAndAChapterEndedOfflineIsReportedAfterTheNextStatsLoaded()
    {
        OpenLastLevelOfWorldOne();
        Assert.True(Social.localUser.authenticated);

        Play("down 5 4", "drag 3 4", "up", "wait 3");
        Assert.Equal(48, PlayGamesPlatform.scoresReported.Single().score);

        // the world's post story ends (its last panel calls ExitPostStory) with no network
        EngineHost.SetInternetReachable(false);
        GameController.GC.ExitPostStory();
        Assert.Empty(PlayGamesPlatform.achievementsReported);
        Assert.True(AchievementManager.Achievements.AchievementNotReported());

        // the next launch, online
        PlayGamesPlatform.Reset();
        Host.Start(savePath);
        Assert.Equal(new[] { "CHAPTER_1_ACHIEVEMENT_ID_PLACEHOLDER" }, PlayGamesPlatform.achievementsReported.Select(a => a.id));
        Assert.False(AchievementManager.Achievements.AchievementNotReported());
    }

    [Fact]
    public void AnErrorGoesWithItsSceneAndWinsFirstWinsRestartsAndNewBestsWithTheirFigures()
    {
        OpenLastLevelOfWorldOne();
        // the host's scene sends to Google alone, and a restart goes only to Unity Analytics
        GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>().useUnityAnalytics = true;
        Debug.LogError("a slip");
        Assert.StartsWith("Error in Scene: Gameplay. World: 1, Level: 16\na slip\n", GoogleAnalyticsV4.hits.Single().exceptionDescription);
        GoogleAnalyticsV4.hits.Clear();

        // won in three moves (one star), restarted, then won in one (three stars, a new best)
        Play("down 4 4", "drag 5 3", "drag 6 4", "up", "wait 1", "down 6 4", "drag 5 3", "drag 4 4", "up", "wait 1",
            "down 5 4", "drag 3 4", "up", "wait 3");
        float firstTime = StatsManager.StatMan.GetTimeFirstTimeToWin(1, 16);
        Play("press ButtonManager.RestartLevel", "wait 2", "down 5 4", "drag 3 4", "up", "wait 3");
        long lastTime = (long)TimeManager.TM.GetTime(StatsManager.StatMan.gameplayTimeIndex);

        Assert.Equal(new[] { "LevelWonFirstStars Level 01-16 1", "LevelWonFirstPlaytime Level 01-16 " + (long)firstTime,
            "LevelWonStars Level 01-16 1", "LevelWonPlaytime Level 01-16 " + (long)firstTime,
            "NewBestMoves Level 01 - 16 1", "LevelWonStars Level 01-16 3", "LevelWonPlaytime Level 01-16 " + lastTime },
            GoogleAnalyticsV4.hits.Select(h => h.action + " " + h.label + " " + h.value));
        SentEvent restart = Analytics.sent.Single(e => e.name == "Level Restart");
        Assert.Equal("1.16", restart.data["Level"]);
        Assert.Equal(true, restart.data["Already Beaten"]);
        Assert.Equal(firstTime, (float)restart.data["Playtime"], 2);
    }

    // The intermission as its scene holds it, with the persistent scripts of a started game.
    private static IntermissionScript Intermission()
    {
        GameObject root = new GameObject("Intermission");
        root.SetActive(false);
        IntermissionScript intermission = root.AddComponent<IntermissionScript>();
        Scenes.Wire(intermission);
        root.SetActive(true);
        Host.Frames(1);
        return intermission;
    }

    [Fact]
    public void TheIntermissionsReviewAnswerIsSent()
    {
        Host.Start(savePath);
        IntermissionScript yes = Intermission();
        yes.IntermissionYesClicked();
        IntermissionScript noThenYes = Intermission();
        noThenYes.IntermissionNoClicked();
        Assert.True(noThenYes.yesButton2.activeSelf);
        noThenYes.IntermissionYesClicked();
        IntermissionScript noThenNo = Intermission();
        noThenNo.IntermissionNoClicked();
        noThenNo.IntermissionNoClickedAgain();

        Assert.True(yes.confetti.activeSelf);
        Assert.Equal(new[] { "Review ReviewClicked Yes 1", "Review ReviewClicked NoYes 1", "Review ReviewClicked NoNo 1" },
            GoogleAnalyticsV4.hits.Select(h => h.category + " " + h.action + " " + h.label + " " + h.value));
        Assert.True(StatsManager.StatMan.allSavedStats.intermissionAnswered);
    }
}
