using UnityEngine;

/// <summary>
/// Custom event args for listening to the Undo Button click event
/// </summary>
public class UndoButtonPressedEventArgs : GameplayEventArgs
{
    public bool alreadyBeaten;
    public UndoButtonPressedEventArgs(GameState gameState, bool alreadyBeaten) : base(gameState)
    {
        this.alreadyBeaten = alreadyBeaten;
    }
}
