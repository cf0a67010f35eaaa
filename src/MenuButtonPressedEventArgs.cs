using UnityEngine;

/// <summary>
/// Custom event args for listening to the Menu Button click event
/// </summary>
public class MenuButtonPressedEventArgs : GameplayEventArgs
{
    public float playTime;
    public bool alreadyBeaten;

    public MenuButtonPressedEventArgs(GameState gameState, float playTime, bool alreadyBeaten) : base(gameState)
    {
        this.playTime = playTime;
        this.alreadyBeaten = alreadyBeaten;
    }
}
