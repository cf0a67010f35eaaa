using UnityEngine.Analytics;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class used for sending analytics to google and unity analytics.
/// The game is currently only using google.
/// </summary>
public class AnalyticsUtils : MonoBehaviour
{
	//Each specific type of event.
	public enum AnalyticsEventType
	{
		LevelWon,
		LevelWonFirstTime,
		LevelRestart,
		MenuButtonPressed,
		UndoButtonPressed,
		ReviewButtonPressed
	}

	//Setup from the inspector to disable sending data to
	//one of the services.
	public bool useUnityAnalytics;
	public bool useGoogleAnalytics;
	public GoogleAnalyticsV4 googleAnalytics;


	/// <summary>
	/// When enabled we want to log our exceptions through google using a system function
	/// </summary>
	void OnEnable ()
	{
		Application.logMessageReceived += LogMessage;
	}

	/// <summary>
	/// Unsusbribe from exception method when we disable this.
	/// </summary>
	void OnDisable ()
	{
		Application.logMessageReceived -= LogMessage;
	}

	/// <summary>
	/// This method gets called when some an error was thrown in the game.
	/// We are particularly intested in exception and error because they report errors in code
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="type">Type.</param>
	private void LogMessage ( string condition, string stackTrace, LogType type )
	{
		switch ( type ) {
		case LogType.Assert:
			break;
		case LogType.Error:
			LogExecption( condition, stackTrace );
			break;
		case LogType.Exception:
			LogExecption( condition, stackTrace );
			break;
		case LogType.Log:
			break;
		case LogType.Warning:
			break;
		}
	}

	/// <summary>
	/// Testes that the analytics actually works on the device.
	/// </summary>
	public void LogTestEvent ()
	{
		EventHitBuilder builder = new EventHitBuilder()
		.SetEventCategory( "Gameplay" )
		.SetEventLabel( "Level " );
		
		googleAnalytics.LogEvent( builder );
	}

	/// <summary>
	/// This function get call to send an event related to gameplay
	/// </summary>
	/// <param name="eventType">Event type.</param>
	/// <param name="eventArgs">Event arents contains various data like number of stars or time played.</param>
	public void LogGameplayEvent ( AnalyticsEventType eventType, GameplayEventArgs eventArgs )
	{
		switch ( eventType ) {
		case AnalyticsEventType.LevelWon:
			LevelWonEventArgs wonArgs = (LevelWonEventArgs)eventArgs;
			if ( useUnityAnalytics ) {
				Dictionary<string, object> levelWonEvent = new Dictionary<string, object>();
				levelWonEvent.Add( "Level", wonArgs.fullLevelNumber );
				levelWonEvent.Add( "Number Of Stars", wonArgs.stars );
				levelWonEvent.Add( "Playtime", wonArgs.playTime );
				levelWonEvent.Add( "Already Beaten", wonArgs.alreadyBeaten );
				levelWonEvent.Add( "Undo Count", wonArgs.undoCount );
				Analytics.CustomEvent( "Level Won", levelWonEvent );
				
				Dictionary<string, object> levelStarsEvent = new Dictionary<string, object>();
				levelStarsEvent.Add( "Level", wonArgs.fullLevelNumber );
				levelStarsEvent.Add( "Number Of Stars", wonArgs.stars );
				Analytics.CustomEvent( "LevelWonStars", levelStarsEvent );
			}
			
			if ( useGoogleAnalytics ) {
				string levelNumber = ConvertForSorting( wonArgs.levelNumber );
				string worldNumber = ConvertForSorting( wonArgs.worldNumber );
				long playtime = (long)wonArgs.playTime;
				
				googleAnalytics.LogEvent( new EventHitBuilder()
				                         .SetEventCategory( "Gameplay" )
				                         .SetEventAction( "LevelWonStars" )
				                         .SetEventLabel( "Level " + worldNumber + "-" + levelNumber )
				                         .SetEventValue( wonArgs.stars ) );
				
				googleAnalytics.LogEvent( new EventHitBuilder ()
				                         .SetEventCategory( "Gameplay" )
				                         .SetEventAction( "LevelWonPlaytime" )
				                         .SetEventLabel( "Level " + worldNumber + "-" + levelNumber )
				                         .SetEventValue( playtime ) );
			}
			
			break;
		case AnalyticsEventType.LevelWonFirstTime:
			{
				LevelWonEventArgs firstWonArgs = (LevelWonEventArgs)eventArgs;
				if ( useUnityAnalytics ) {
					Dictionary<string, object> levelWonEvent = new Dictionary<string, object>();
					levelWonEvent.Add( "Level", firstWonArgs.fullLevelNumber );
					levelWonEvent.Add( "Number Of Stars", firstWonArgs.stars );
					levelWonEvent.Add( "Playtime", firstWonArgs.playTime );
					levelWonEvent.Add( "Already Beaten", firstWonArgs.alreadyBeaten );
					levelWonEvent.Add( "Undo Count", firstWonArgs.undoCount );
					Analytics.CustomEvent( "Level Won", levelWonEvent );
					
					Dictionary<string, object> levelStarsEvent = new Dictionary<string, object>();
					levelStarsEvent.Add( "Level", firstWonArgs.fullLevelNumber );
					levelStarsEvent.Add( "Number Of Stars", firstWonArgs.stars );
					Analytics.CustomEvent( "LevelWonStars", levelStarsEvent );
				}
				
				if ( useGoogleAnalytics ) {
					string levelNumber = ConvertForSorting( firstWonArgs.levelNumber );
					string worldNumber = ConvertForSorting( firstWonArgs.worldNumber );
					long playtime = (long)firstWonArgs.playTime;

					googleAnalytics.LogEvent( new EventHitBuilder()
					                         .SetEventCategory( "Gameplay" )
					                         .SetEventAction( "LevelWonFirstStars" )
					                         .SetEventLabel( "Level " + worldNumber + "-" + levelNumber )
					                         .SetEventValue( firstWonArgs.stars ) );
					
					googleAnalytics.LogEvent( new EventHitBuilder ()
					                         .SetEventCategory( "Gameplay" )
					                         .SetEventAction( "LevelWonFirstPlaytime" )
					                         .SetEventLabel( "Level " + worldNumber + "-" + levelNumber )
					                         .SetEventValue( playtime ) );
				}

				break;
			}
		case AnalyticsEventType.LevelRestart:
			{
				LevelRestartEventArgs levelRestartArgs = (LevelRestartEventArgs)eventArgs;
				if ( useUnityAnalytics ) {
					Dictionary<string, object> levelRestartEvent = new Dictionary<string, object>();
					levelRestartEvent.Add( "Level", levelRestartArgs.fullLevelNumber );
					levelRestartEvent.Add( "Playtime", levelRestartArgs.playTime );
					levelRestartEvent.Add( "Already Beaten", levelRestartArgs.alreadyBeaten );
					Analytics.CustomEvent( "Level Restart", levelRestartEvent );
				}
				break;
			}
		case AnalyticsEventType.MenuButtonPressed:
			break;
		case AnalyticsEventType.UndoButtonPressed:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// This method gets called when the player does something with review message
	/// </summary>
	/// <param name="eventType">Log gameplay event. Probably should not be in here</param>
	/// <param name="eventArgs">Event arents.</param>
	public void LogReviewEvent ( AnalyticsEventType eventType, ReviewPressedEventArgs eventArgs )
	{
		if ( useGoogleAnalytics ) {
			string reviewResult;
			if ( eventArgs.reviewType == ReviewPressedEventArgs.ReviewType.NoNo ) {
				reviewResult = "NoNo";
			} else if ( eventArgs.reviewType == ReviewPressedEventArgs.ReviewType.NoYes ) {
				reviewResult = "NoYes";
			} else {
				reviewResult = "Yes";
			}
			
			googleAnalytics.LogEvent( new EventHitBuilder()
			                         .SetEventCategory( "Review" )
			                         .SetEventAction( "ReviewClicked" )
			                         .SetEventLabel( reviewResult )
			                         .SetEventValue( 1 ) );
		}
	}

	/// <summary>
	/// This method gets called when the game realized the player has beaten the level
	/// using less number of moves.
	/// </summary>
	/// <param name="eventArgs">Event arents.</param>
	public void LogBeatenBestMovesEvent ( BeatenBestEventArgs eventArgs )
	{
		if ( useGoogleAnalytics ) {
			string levelNumber = ConvertForSorting( eventArgs.levelNumber );
			string worldNumber = ConvertForSorting( eventArgs.worldNumber );
			
			googleAnalytics.LogEvent( new EventHitBuilder()
			                         .SetEventCategory( "Gameplay" )
			                         .SetEventAction( "NewBestMoves" )
			                         .SetEventLabel( "Level " + worldNumber + " - " + levelNumber )
			                         .SetEventValue( eventArgs.moves ) );
		}
	}

	/// <summary>
	/// This method log the exceptions / crashes through google analitics .
	/// The method tries to get the right information for the last crash.
	/// One of the inforomation piecies is which scene and which state it is in.
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stacktrace">Stacktrace.</param>
	/// <param name="isFatal">If set to <c>true</c> is fatal.</param>
	public void LogExecption ( String condition, String stacktrace, Boolean isFatal = false )
	{
		StringBuilder sb = new StringBuilder();
		try {
			Scene currentScene = SceneManager.GetActiveScene();
			
			sb.AppendFormat( "Error in Scene: {0}.", currentScene.name );
			if ( currentScene.name.Equals( "Gameplay" ) && GameState.GS != null ) {
				sb.AppendFormat( " World: {0}, Level: {1}\n",
				                GameState.GS.WorldNumber, GameState.GS.LevelNumber );
			} else if ( currentScene.name.Equals( "StoryAndSelection" ) && GameState.GS != null ) {
				sb.AppendFormat( " GameState: {0}", GameState.GS.currentGameState.ToString() );
			}
		} catch ( Exception ) {
			// exception can happen under a lot of conditions like unity build and testing via tests
			
		}
		
		sb.AppendLine( condition + "\n" + stacktrace );
		googleAnalytics.LogException( sb.ToString(), isFatal );
	}

	/// <summary>
	/// Converts numbers to string while adding a lateral 0
	/// so that for example 3 becomes 03 and 12 stays at 12.
	/// </summary>
	/// <returns>The for sorting.</returns>
	/// <param name="number">Number from 0 to 99.</param>
	private string ConvertForSorting ( int number )
	{
		string padded;
		if ( number < 10 ) {
			padded = "0" + number.ToString();
		} else {
			padded = number.ToString();
		}
		return padded;
	}
}
