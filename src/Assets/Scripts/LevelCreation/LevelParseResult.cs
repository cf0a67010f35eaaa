/*
 * Carries a level number and a world number together as one plain result.
 */
namespace Assets.Scripts.LevelCreation
{
    public class LevelParseResult
    {
        public int LevelNumber;
        public int WorldNumber;
    }
}
