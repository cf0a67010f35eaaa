/*
 * Event argument classes that copy the current world and level numbers from a GameState when
 * built, with subclasses adding the data for a won or restarted level.
 */
using System;

/// <summary>
/// Event arguments that are passed when listening form completeLevel or undoMove.
/// </summary>
public class LevelWonEventArgs : GameplayEventArgs
{
	public int stars;
	public float playTime;
	public bool alreadyBeaten;
	public int undoCount;
	
	public LevelWonEventArgs(GameState gameState, int stars, float playTime, bool alreadyBeaten, int undoCount) :base(gameState)
	{
		this.stars = stars;
		this.playTime = playTime;
		this.alreadyBeaten = alreadyBeaten;
		this.undoCount = undoCount;
	}
}


public class GameplayEventArgs
{
	public int levelNumber;
	public int worldNumber;
	
	/// <summary>
	/// The numbers are copied once here, so later changes to the GameState do not change these
	/// arguments.
	/// </summary>
	public GameplayEventArgs(GameState gameState)
	{
		this.levelNumber = gameState.LevelNumber;
		this.worldNumber = gameState.WorldNumber;
	}
	
	/// <summary>
	/// World 3, level 12 gives "3.12", with no zero padding.
	/// </summary>
	public string fullLevelNumber
	{
		get{
			return System.String.Format( "{0}.{1}", worldNumber, levelNumber );
		}
		
	}
}

public class LevelRestartEventArgs : GameplayEventArgs
{
	public float playTime;
	public bool alreadyBeaten;
	
	public LevelRestartEventArgs(GameState gameState, float playTime, bool alreadyBeaten) : base(gameState)
	{
		this.playTime = playTime;
		this.alreadyBeaten = alreadyBeaten;
	}
}
