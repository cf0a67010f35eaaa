using System;
using Assets.Scripts.Gameplay;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class AchievementManager : MonoBehaviour
{
	
	public static AchievementManager Achievements;
	// awaiting Achievement reporting
	private const string ACHIEVEMENT_NOT_REPORTED = "achieve_not_reported";
	private static Action<bool> ake;
	private string leaderboardID = "LEADERBOARD_ID_PLACEHOLDER";
	private string gameCompleteID = "BeatGame";

	void Awake ()
	{
		//set up the Achievements pointer. It is only singleton to make sure only one of this game gets created
		if ( Achievements != null ) {
			GameObject.Destroy( this.gameObject );
		} else {
			Achievements = this;
			DontDestroyOnLoad( this );
		}
	}

	/// <summary>
	/// This method makes sure that the Achievement manager knows when stats are loaded and is ready to
	/// check achievments.
	/// </summary>
	void OnEnable ()
	{
		if ( AchievementNotReported() ) {
			EventManager.OnStatsLoaded += HandleStatsLoaded;
		}
	}

	/// <summary>
	/// Unsubscribe from the OnStatsloaded. Probably not something we need to do but just in case.
	/// </summary>
	void OnDisable ()
	{
		EventManager.OnStatsLoaded -= HandleStatsLoaded;
	}

	/// <summary>
	/// This should only get call if AchievementsNotReported is true.
	/// Event system informs this method that stats are loaded.
	/// </summary>
	private void HandleStatsLoaded ()
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			return;
		}
		
		if ( !Social.localUser.authenticated ) {
			LoginUser();
		}

		// no longer need to defer the reporting, so set to 0
		PlayerPrefs.SetInt( ACHIEVEMENT_NOT_REPORTED, 0 );
		int farthestWorld = StatsManager.StatMan.GetFarthestWorld();
		
		if ( farthestWorld == Constants.NUM_WORLDS && StatsManager.StatMan.allSavedStats.gameComplete ) {
			for ( int i = 1; i <= farthestWorld; i++ ) {
				ChapterComplete( i );
			}
		} else if ( farthestWorld > 0 && farthestWorld <= Constants.NUM_WORLDS ) {
			// use ChapterComplete to calculate all existing rewards from previous plays
			// we don't have to check all levels because we already assume all levels in previous worlds are complete and we reskip
			for ( int i = 1; i < farthestWorld; i++ ) {
				ChapterComplete( i );
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		LoginUser();
	}

	/// <summary>
	/// Authenticates and processes the user login
	/// </summary>
	private void LoginUser ()
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			return;
		}
		
		if ( Social.localUser.authenticated ) {
			//No need to login again
			return;
		}
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		
		PlayGamesPlatform.InitializeInstance( config );
		PlayGamesPlatform.Activate();
		//Signs in and ProcessAuthentication is called after the Sign In.
		Social.localUser.Authenticate( ProcessAuthentication );
	}

	/// <summary>
	/// Processes the authentication. Currently nothing is being done with this.
	/// The game should never stop working b/c achievements can't connect.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	private void ProcessAuthentication ( bool success )
	{

	}

	/// <summary>
	/// Processes the loaded achievements.  We don't need to do anything with this right now.
	/// Actually loaded achievements is just the process of saying achievements loaded, and doesn't
	/// include any actual achievements.
	/// </summary>
	/// <param name="achievements">Achievements.</param>
	private void ProcessLoadedAchievements (IAchievement[] achievements)
	{
		if (achievements.Length == 0) {
			Debug.LogError ("Error: no achievements found");
		}
	}

	/// <summary>
	/// This method get called when StatsManager thinks the number of stars has been updated.
	/// </summary>
	/// <param name="stars">Stars.</param>
	public void StarsUpdated ( int stars )
	{
		ReportScore( stars, leaderboardID );
	}

	/// <summary>
	/// Chapters the complete when the player has completed a chapter.
	/// </summary>
	/// <param name="world">World.</param>
	public void ChapterComplete ( int world )
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			SetDeferReportAchievement();
			return;
		}
		
		string achievementID = String.Empty;

		switch ( world ) {
		case 1:
			achievementID = "CHAPTER_1_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 2:
			achievementID = "CHAPTER_2_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 3:
			achievementID = "CHAPTER_3_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 4:
			achievementID = "CHAPTER_4_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 5:
			achievementID = "CHAPTER_5_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 6:
			achievementID = "CHAPTER_6_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 7:
			achievementID = "CHAPTER_7_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 8:
			achievementID = "CHAPTER_8_ACHIEVEMENT_ID_PLACEHOLDER";
			break;
		case 9:
			achievementID = "CHAPTER_9_ACHIEVEMENT_ID_PLACEHOLDER";
			ReportAchievement( "CHALLENGER_ACHIEVEMENT_ID_PLACEHOLDER", 100.0 );
			break;
		default:
			achievementID = String.Empty;
			break;
		}
		ReportAchievement( achievementID, 100.0 );

	}

	/// <summary>
	/// GameCompletes the psuedo event called when the player has completed the game has by
	/// having all stars.
	/// In practice, condition should never be tested without having completed the game.
	/// </summary>
	public void GameComplete ()
	{
		ReportAchievement( gameCompleteID, 100.0 );
	}

	/// <summary>
	/// This method actually sends the achievement, or defers reporting if not reachable.
	/// </summary>
	/// <param name="achievementID">Google play achievement unique ID.</param>
	/// <param name="progress">Usually 100 percent.</param>
	private void ReportAchievement ( string achievementID, double progress )
	{
		Social.ReportProgress( achievementID, progress, result => {
			if ( result ) {
				Debug.Log( "Successfully reported achievement progress " + achievementID );
			} else {
				Debug.Log( "Failed to report achievement " + achievementID );
				SetDeferReportAchievement();
			}
		} );
	}

	/// <summary>
	/// This method actually sends the leaderboard score
	/// </summary>
	/// <param name="stars">Stars.</param>
	/// <param name="leaderboardID">Leaderboard I.</param>
	private void ReportScore ( long stars, string leaderboardID )
	{
		Social.ReportScore( stars, leaderboardID, success => {
			Debug.Log( success ? "Reported score successfully" : "Failed to report score" );
		} );
	}
	
	/// <summary>
	/// Shows leaderboard. Used by external code to initiate this.
	/// </summary>
	public void ShowLeaderboard ()
	{
		( (PlayGamesPlatform)Social.Active ).ShowLeaderboardUI( "LEADERBOARD_ID_PLACEHOLDER" );
	}
	
	/// <summary>
	/// Shows achievements. Used by external code to make this happen.
	/// </summary>
	public void ShowAchievements ()
	{
		( (PlayGamesPlatform)Social.Active ).ShowAchievementsUI();
	}

	/// <summary>
	/// Sets to defer reporting of achievement until next app opening.
	/// </summary>
	public void SetDeferReportAchievement ()
	{
		//1 means it will be reported, 0 means it has been reported
		PlayerPrefs.SetInt( ACHIEVEMENT_NOT_REPORTED, 1 );
	}
	
	/// <summary>
	/// Determines whether we still need to report achievements from previous session that were deferred.
	/// </summary>
	public bool AchievementNotReported ()
	{
		return ( PlayerPrefs.GetInt( ACHIEVEMENT_NOT_REPORTED ) == 1 );
	}
}
