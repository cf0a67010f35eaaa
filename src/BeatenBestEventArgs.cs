using System;

/// <summary>
/// Event arguments that are passed when the player beats the best number of moves for a level.
/// </summary>
public class BeatenBestEventArgs
{
	public int levelNumber;
	public int worldNumber;
	public int moves;
	
	public BeatenBestEventArgs(GameState gameState, int moves)
	{
		this.levelNumber = gameState.LevelNumber;
		this.worldNumber = gameState.WorldNumber;
		this.moves = moves;
	}
	
	public string fullLevelNumber {
		get {
			return String.Format( "{0}.{1}", worldNumber, levelNumber );
		}
	}
}
