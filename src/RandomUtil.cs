using System.Security.Cryptography;

namespace Engine
{
    public static class RandomUtil
    {
        #region Random
        public static bool TrueOrFalse(double percentage)
        {
            // The draw is a whole number from 0 to 99 after integer division. A percentage of 25
            // is true 25% of the time; 25.5 also admits 25, giving 26%.
            return (RandomNumberGenerator.GetInt32(10000) / 100) < percentage;
        }
        #endregion
    }
}
