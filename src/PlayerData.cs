/*
 * Holds one player's progress as public fields for serialization.
 */
using UnityEngine;

public class PlayerData
{
    public string VersionString;

    public int[] LevelsPassed;

    public bool IsAwesome;

    public float Power;

    /// <summary>
    /// This 20-slot array is created before the constructor body runs, and the constructor then
    /// replaces it with weaponsCount slots.
    /// </summary>
    public int[] WeaponUnlocks = new int[20];


    public PlayerData(int levelCount, int weaponsCount, bool awesome, float power)
    {
        VersionString = "1.0";
        LevelsPassed = new int[levelCount];

        WeaponUnlocks = new int[weaponsCount];

        IsAwesome = awesome;
        Power = power;
    }

}
