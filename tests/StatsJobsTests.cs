/*
 * Drives StatsManager directly with hand-built scene objects. StartGame creates the persistent
 * managers and gives StatsManager a frame to load the save. Play raises a level's load and move
 * events while the gameplay timer runs, and Win then calls GameController.HandleLevelWon. Each
 * test checks what StatsManager keeps in allSavedStats, what reaches the recorded Unity Analytics
 * events, Google Analytics hits and Play Games calls, and what is written to stats.dat under the
 * save path. The constructor empties those three recorders, so a test sees only its own reports.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Gameplay;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The saved progress through StatsManager and the scripts that call it, wins recorded through
/// GameController.HandleLevelWon.
/// </summary>
public class StatsJobsTests : GameTest
{
    /// <summary>
    /// The file StatsManager saves to and loads from; tests read it back to check what was
    /// persisted, and write it themselves to feed an old or broken save.
    /// </summary>
    private readonly string statsFile;

    public StatsJobsTests()
    {
        statsFile = Path.Combine(savePath, "stats.dat");
        // The recorders are static, so without clearing them a test's exact counts and orders
        // would include reports from earlier tests.
        Analytics.sent.Clear();
        GoogleAnalyticsV4.hits.Clear();
        PlayGamesPlatform.Reset();
    }

    // The first scene's persistent objects; StatsManager raises StatsLoaded in the first frame.
    private static StatsManager StartGame()
    {
        // StatsManager is made after the other managers, so they already exist when it starts; the
        // analytics object has both back ends on, so each report lands in both recorders.
        Make<TimeManager>("TimeManager");
        Make<GameState>("GameState");
        Make<GameplayState>("GameplayState");
        Make<GameController>("GameController");
        AnalyticsUtils analytics = Make<AnalyticsUtils>(Constants.ANALYTICS_OBJECT_NAME);
        analytics.useUnityAnalytics = true;
        analytics.useGoogleAnalytics = true;
        analytics.googleAnalytics = analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
        StatsManager stats = Make<StatsManager>("StatsManager");
        Frames(1);
        return stats;
    }

    // A level loads (stars: 12 moves for 1, 9 for 2, 6 for 3), its gameplay timer runs for 0.1 s
    // and each move is counted.
    private static void Play(int world, int level, int moves)
    {
        // Thresholds used throughout: 12 moves or fewer earn one star, 9 two, 6 three, and the
        // star test shows 5 earning four.
        Level loaded = new Level();
        loaded.worldNumber = world;
        loaded.levelNumber = level;
        loaded.numStepsToWin1 = 12;
        loaded.numStepsToWin2 = 9;
        loaded.numStepsToWin3 = 6;
        EventManager.RaiseEvent(EventManager.Events.LevelLoaded, loaded);
        // SetUpForNewLevel clears the move count before the moves are raised, and the restart
        // makes the timer hold only this play's time.
        StatsManager.StatMan.SetUpForNewLevel();
        TimeManager.TM.RestartTimer(StatsManager.StatMan.gameplayTimeIndex);
        TimeManager.TM.StartTimer(StatsManager.StatMan.gameplayTimeIndex);
        for (int i = 0; i < moves; i++)
        {
            EventManager.RaiseEvent(EventManager.Events.TriangleMoved);
        }
        // These five frames are the 0.1 s of gameplay time each play adds, as the time assertions
        // expect.
        Frames(5);
    }

    private static void Win(int world, int level, int moves)
    {
        Play(world, level, moves);
        // GameState is pointed at the same world and level that Play loaded, so both name the
        // level being won.
        GameState.GS.WorldNumber = world;
        GameState.GS.LevelNumber = level;
        GameController.GC.HandleLevelWon();
    }

    private static Slider MakeSpeedSlider()
    {
        // The range brackets the speeds used here: the 1.15 a new player gets and the 1.6 saved
        // later.
        Slider slider = Make<Slider>("SpeedSlider");
        slider.minValue = 0.7f;
        slider.maxValue = 2f;
        slider.gameObject.AddComponent<TriangleSpeedSliderScript>();
        return slider;
    }

    [Fact]
    public void NewPlayerStartsAtTheTutorialsAndAReturningPlayerGetsTheSavedProgressBack()
    {
        // The slider exists before the game starts, so its script can pick up the loaded speed.
        Slider slider = MakeSpeedSlider();
        StatsManager stats = StartGame();
        // A second StatsManager is gone after one frame, and the first stays as StatMan.
        StatsManager copy = Make<StatsManager>("StatsManager");
        Frames(1);

        Assert.True(copy == null);
        Assert.Same(stats, StatsManager.StatMan);
        // A new player's farthest point is world 0, level 1, and every world-0 tutorial level
        // starts unlocked.
        Assert.Equal(0, stats.GetFarthestWorld());
        Assert.Equal(1, stats.GetFarthestLevel(0));
        Assert.All(stats.allSavedStats.levelStats[0], l => Assert.Equal(LevelStat.states.unlocked, l.state));
        Assert.Equal(1.15f, slider.value);

        slider.GetComponent<TriangleSpeedSliderScript>().UpdateTriangleSpeed(1.6f);
        // Six moves meet the three-star threshold; the win and the speed change reach stats.dat,
        // which is what the restart below reads.
        Win(1, 1, 6);
        // The paths are set again after the reset, so the new start reads the same stats.dat.
        EngineHost.Reset();
        EngineHost.SetPaths(dataPath, savePath);
        slider = MakeSpeedSlider();
        StartGame();

        // The restarted game takes its progress from the save: GameState at world 0 level 2, the
        // 1.6 speed on both StatMan and slider, and 1-1's three stars.
        Assert.Equal(0, GameState.GS.WorldNumber);
        Assert.Equal(2, GameState.GS.LevelNumber);
        Assert.Equal(1.6f, StatsManager.StatMan.TriangleSpeed);
        Assert.Equal(1.6f, slider.value);
        Assert.Equal(3, StatsManager.StatMan.GetNumberOfStars(1, 1));
    }

    [Fact]
    public void WinRecordsStarsFirstTimeStarsTimesBeatenAndBestMovesAndSaves()
    {
        StatsManager stats = StartGame();

        // The first win at 10 moves earns one star, since 10 is over 9; the second at 5 earns
        // four. The level keeps its best of 4, while its first-time stars stay 1.
        Win(2, 5, 10);
        Win(2, 5, 5);

        // levelStats is indexed by world, then level minus one, so [2][4] is level 2-5 and [2][5]
        // is 2-6, now set to animate as up next.
        LevelStat level = stats.allSavedStats.levelStats[2][4];
        Assert.Equal(LevelStat.states.animateUpnext, stats.allSavedStats.levelStats[2][5].state);
        Assert.Equal(6, stats.allSavedStats.farthestLevel);
        Assert.Equal(1, stats.GetFirstTimeStars(2, 5));
        Assert.Equal(0.1f, stats.GetTimeFirstTimeToWin(2, 5), 3);
        // The world total counts this level as 3, though its own best is 4.
        Assert.Equal(4, stats.GetNumberOfStars(2, 5));
        Assert.Equal(3, stats.GetNumberOfStars(2));
        Assert.Equal(2, stats.GetNumTimesComplete(2, 5));
        // Best moves are 5 and the average is (10 + 5) / 2 = 7.5; gameplay time is two plays of
        // 0.1 s.
        Assert.Equal(5, level.fewestMoves);
        Assert.Equal(7.5f, level.aveNumMoves);
        Assert.Equal(0.2f, stats.GetGameplayTime(2, 5), 3);
        // The first win sends the first-time stars and playtime ahead of the usual two hits; the
        // second sends NewBestMoves, for 5 beating 10, then the usual two.
        Assert.Equal(new[] { "LevelWonFirstStars", "LevelWonFirstPlaytime", "LevelWonStars", "LevelWonPlaytime", "NewBestMoves", "LevelWonStars", "LevelWonPlaytime" },
            GoogleAnalyticsV4.hits.Select(h => h.action));
        // The last Level Won event is the second win, so it is flagged as already beaten.
        Assert.Equal(true, Analytics.sent.Last(e => e.name == "Level Won").data["Already Beaten"]);
        // Reading stats.dat back shows the four stars were saved, not just held in memory.
        Stats saved = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), File.ReadAllText(statsFile));
        Assert.Equal(4, saved.levelStats[2][4].numOfStars);
    }

    [Fact]
    public void RestartUndoAndMovesReachTheLevelAndTheStatsPagesShowThem()
    {
        StatsManager stats = StartGame();
        // Four moves, two undos and one move taken off with ModifyMoveCount leave a count of 3,
        // still 3 after the restart event. The undo events add to numOfUndos without changing the
        // count.
        Play(3, 2, 4);
        EventManager.RaiseEvent(EventManager.Events.UndoClicked);
        EventManager.RaiseEvent(EventManager.Events.UndoClicked);
        stats.ModifyMoveCount(-1);
        EventManager.RaiseEvent(EventManager.Events.LevelRestarted);

        Assert.Equal(3, stats.GetCurrentMoveCount());
        Assert.Equal(2, stats.allSavedStats.levelStats[3][1].numOfUndos);
        // Level 3-2 has never been won, so the restart is reported as not already beaten.
        Assert.Equal(false, Analytics.sent.Single(e => e.name == "Level Restart").data["Already Beaten"]);

        StatsPage page = Make<StatsPage>("StatsPage");
        // Several page fields share one Text, since only restarts, undos and stars are checked;
        // Statistics is given its total, node and panel objects for its first frame.
        page.total = page.story = page.gameplay = Make<Text>("Times");
        page.numOfStars = Make<Text>("Stars");
        page.restarts = Make<Text>("Restarts");
        page.undos = Make<Text>("Undos");
        page.allLevels = page.allfirstTime = page.allfirstTimeStars = page.allStars = Make<Text>("Levels");
        page.allGameplayTime = page.allTimesCompleted = Make<Text>("Levels");
        Statistics statistics = Make<Statistics>("Statistics");
        statistics.totalTimePlayed = Make<Text>("Total");
        statistics.timeNode = Make<Image>("TimeNode");
        statistics.levelStatsPanel = new GameObject("Panel");
        statistics.levelStatsPanel.AddComponent<RectTransform>();
        // One frame lets both pages fill in from StatMan: one restart, two undos and no stars out
        // of 432.
        Frames(1);

        Assert.Equal("1", page.restarts.text);
        Assert.Equal("2", page.undos.text);
        Assert.Equal("0/432", page.numOfStars.text);
        // stats.dat is written even though no level was won in this test.
        Assert.True(File.Exists(statsFile));
    }

    [Fact]
    public void CheatPageBeatsLevelsUpToOneAndFarthestLevelCountsWholeEarlierWorlds()
    {
        StatsManager stats = StartGame();
        CheaterPage cheat = Make<CheaterPage>("CheaterPage");
        cheat.worldInput = Make<Text>("World");
        cheat.worldInput.text = "3";
        cheat.levelInput = Make<Text>("Level");
        cheat.levelInput.text = "5";

        // BeatSpecificLevels reads world 3 and level 5 from the two inputs' text.
        cheat.BeatSpecificLevels();

        Assert.Equal(3, GameState.GS.WorldNumber);
        Assert.Equal(5, GameState.GS.LevelNumber);
        // Earlier worlds report their whole length: four tutorial levels in world 0 and sixteen in
        // world 2.
        Assert.Equal(4, stats.GetFarthestLevel(0));
        Assert.Equal(16, stats.GetFarthestLevel(2));
        Assert.Equal(5, stats.GetFarthestLevel(4));
        // Every level before 3-5 is complete with three stars, 4 × 3 = 12 in world 3, and 3-5
        // itself is up next.
        Assert.Equal(LevelStat.states.complete, stats.allSavedStats.levelStats[3][3].state);
        Assert.Equal(LevelStat.states.upnext, stats.allSavedStats.levelStats[3][4].state);
        Assert.Equal(12, stats.GetNumberOfStars(3));
        Assert.True(stats.allSavedStats.worldStats[2].completed);
        // The save is written straight away, and its JSON holds farthestWorld 3.
        Assert.Contains("\"farthestWorld\":3", File.ReadAllText(statsFile));

        // Undoing the cheat sends the player back to 0-1 and clears world 3's stars.
        cheat.UnBeatAllLevels();

        Assert.Equal(0, GameState.GS.WorldNumber);
        Assert.Equal(1, GameState.GS.LevelNumber);
        Assert.Equal(0, stats.GetNumberOfStars(3));
    }

    [Fact]
    public void StarThresholdsAndMovesToTheNextStar()
    {
        StatsManager stats = StartGame();
        // Thirteen moves miss every threshold, so 1-1 is won with 0 stars and 13 moves recorded.
        Win(1, 1, 13);

        // Traced through the thresholds: 13 gives 0, 12 and 10 give 1, 9 and 7 give 2, 6 gives 3
        // and 5 gives 4. SetUpForNewLevel clears the count each time, so ModifyMoveCount sets it
        // outright.
        int[] moves = { 13, 12, 10, 9, 7, 6, 5 };
        int[] stars = { 0, 1, 1, 2, 2, 3, 4 };
        for (int i = 0; i < moves.Length; i++)
        {
            stats.SetUpForNewLevel();
            stats.ModifyMoveCount(moves[i]);
            Assert.Equal(stars[i], stats.GetNumberOfStarsForCurrentLevel());
        }
        // Against the recorded 13 moves: from 0 stars the next star is at 12, one move fewer; from
        // 2 it is at 6, seven fewer; at 3 the answer is 0.
        Assert.Equal(1, stats.GetMovesToNextStar(1, 1, 0));
        Assert.Equal(7, stats.GetMovesToNextStar(1, 1, 2));
        Assert.Equal(0, stats.GetMovesToNextStar(1, 1, 3));
    }

    [Fact]
    public void GatesOpenAtTheirStarsAndUnlockTheLevelsBehindThem()
    {
        StatsManager stats = StartGame();
        WorldStat world = stats.allSavedStats.worldStats[4];
        for (int level = 1; level <= 4; level++)
        {
            // Four wins at 5 moves earn four stars each but count 3 apiece toward the world, 12 in
            // all. That leaves the first gate shut and 4-9 locked.
            Win(4, level, 5);
        }
        Assert.Equal(WorldStat.gateState.locked, world.gateStates[0]);
        Assert.Equal(LevelStat.states.locked, stats.allSavedStats.levelStats[4][8].state);

        // A fifth win at 6 moves brings the world to 15 and opens the first gate. The gate
        // animates open and 4-12 behind it animates unlocked, while 4-13 stays locked.
        Win(4, 5, 6);
        Assert.Equal(WorldStat.gateState.animate, world.gateStates[0]);
        Assert.Equal(LevelStat.states.animateUnlocked, stats.allSavedStats.levelStats[4][11].state);
        Assert.Equal(LevelStat.states.locked, stats.allSavedStats.levelStats[4][12].state);

        // Five more three-star wins make 15 + 15 = 30, which opens the second gate and 4-16 behind
        // it.
        for (int level = 6; level <= 10; level++)
        {
            Win(4, level, 6);
        }
        Assert.Equal(30, stats.GetNumberOfStars(4));
        Assert.Equal(WorldStat.gateState.animate, world.gateStates[1]);
        Assert.Equal(LevelStat.states.animateUnlocked, stats.allSavedStats.levelStats[4][15].state);
    }

    [Fact]
    public void AchievementsHearOfStarsChaptersAndTheWholeGame()
    {
        // The achievement manager is in place before the game starts and before the final win is
        // played.
        Make<AchievementManager>("Achievements");
        StatsManager stats = StartGame();
        // BeatSpecificLevel marks everything up to 9-16 beaten, so winning 9-16 itself finishes
        // the game.
        stats.BeatSpecificLevel(9, 16);

        Win(9, 16, 6);
        stats.SetWorldNewlyCompleted(9);

        // The last leaderboard score is the full 432 stars, and three achievements are reported,
        // beat-the-game first.
        Assert.Equal(432, PlayGamesPlatform.scoresReported.Last().score);
        Assert.Equal(new[] { "BeatGame", "CHALLENGER_ACHIEVEMENT_ID_PLACEHOLDER", "CHAPTER_9_ACHIEVEMENT_ID_PLACEHOLDER" },
            PlayGamesPlatform.achievementsReported.Select(a => a.id));
        Assert.True(stats.allSavedStats.worldStats[9].newlyComplete);
    }

    [Fact]
    public void TimersAddToTheTotalsOnceAndGameplayTimeToItsLevel()
    {
        StatsManager stats = StartGame();
        // Ten frames of story time are 0.2 s; the second stop adds nothing, so the story total
        // stays 0.2.
        stats.RestartTimer(stats.storyTimeIndex);
        stats.StartTimer(stats.storyTimeIndex);
        Frames(10);
        stats.StopTimer(stats.storyTimeIndex);
        stats.StopTimer(stats.storyTimeIndex);

        // Play runs the gameplay timer for 0.1 s, and UpdateGameplayTime gives that much to 1-3.
        // The next five frames reach only the totals when the timer stops, making 0.2 s of
        // gameplay and 0.2 + 0.2 = 0.4 s overall.
        Play(1, 3, 0);
        stats.UpdateGameplayTime(1, 3);
        Frames(5);
        stats.StopTimer(stats.gameplayTimeIndex);

        Assert.Equal(0.2f, stats.GetTotalStoryTimePlayed(), 3);
        Assert.Equal(0.1f, stats.GetGameplayTime(1, 3), 3);
        Assert.Equal(0.2f, stats.GetTotalGameplayTimePlayed(), 3);
        Assert.Equal(0.4f, stats.GetTotalTimePlayed(), 3);
    }

    [Fact]
    public void AnOlderVersionSaveUpgradesAndAnUnreadableOneStartsOver()
    {
        // A save in the first format, with world 4 reached, music off and 4-3 complete, is written
        // where the current format is read.
        Stats_v1 old = new Stats_v1();
        old.farthestWorld = 4;
        old.music = false;
        old.levelStats[4][2].state = LevelStat.states.complete;
        File.WriteAllText(statsFile, StringSerializationAPI.Serialize(typeof(Stats_v1), old));
        StatsManager stats = StartGame();

        // Loading carries the three values over, and the game is not marked complete.
        Assert.Equal(4, stats.GetFarthestWorld());
        Assert.False(stats.allSavedStats.music);
        Assert.Equal(LevelStat.states.complete, stats.allSavedStats.levelStats[4][2].state);
        Assert.False(stats.allSavedStats.gameComplete);

        EngineHost.Reset();
        EngineHost.SetPaths(dataPath, savePath);
        // A save cut off mid-value cannot be parsed. The game starts over at world 0 and sends
        // exactly one exception hit.
        File.WriteAllText(statsFile, "{\"farthestWorld\":");
        stats = StartGame();

        Assert.Equal(0, stats.GetFarthestWorld());
        Assert.Contains("Could not read the saved stats", GoogleAnalyticsV4.hits.Single().exceptionDescription);
    }
}
