/*
 * Stand-in for Unity's Random: random integers in a range, backed by
 * System.Random.
 */
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // An integer from min (inclusive) to max (exclusive); min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }
    }
}
