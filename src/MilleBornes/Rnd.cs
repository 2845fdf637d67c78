using System;

namespace MilleBornes
{
    /// <summary>
    /// One random source shared by the deck and the computer players.
    /// </summary>
    public class Rnd
    {
        private static Random random = new Random();

        public static int Next(int maxValue)
        {
            return random.Next(maxValue);
        }

        public static int Next(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
    }
}
