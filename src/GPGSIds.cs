/// <summary>
/// String constants for one leaderboard and ten achievements: chapters one to nine and finishing
/// the game. As const fields, their values are copied into every assembly that uses them at compile
/// time, so changing one needs those assemblies rebuilt.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_stars_earned = "LEADERBOARD_STARS_EARNED_ID";
    /// <summary>
    /// Chapter achievements follow the pattern achievement_complete_chapter_N, with N from 1 to 9.
    /// </summary>
    public const string achievement_complete_chapter_1 = "ACHIEVEMENT_COMPLETE_CHAPTER_1_ID";
    public const string achievement_complete_chapter_2 = "ACHIEVEMENT_COMPLETE_CHAPTER_2_ID";
    public const string achievement_complete_chapter_3 = "ACHIEVEMENT_COMPLETE_CHAPTER_3_ID";
    public const string achievement_complete_chapter_4 = "ACHIEVEMENT_COMPLETE_CHAPTER_4_ID";
    public const string achievement_complete_chapter_5 = "ACHIEVEMENT_COMPLETE_CHAPTER_5_ID";
    public const string achievement_complete_chapter_6 = "ACHIEVEMENT_COMPLETE_CHAPTER_6_ID";
    public const string achievement_complete_chapter_7 = "ACHIEVEMENT_COMPLETE_CHAPTER_7_ID";
    public const string achievement_complete_chapter_8 = "ACHIEVEMENT_COMPLETE_CHAPTER_8_ID";
    public const string achievement_complete_chapter_9 = "ACHIEVEMENT_COMPLETE_CHAPTER_9_ID";
    public const string achievement_beat_the_game = "ACHIEVEMENT_BEAT_THE_GAME_ID";
}
