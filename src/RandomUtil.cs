using System.Security.Cryptography;

namespace Engine
{
    public static class RandomUtil
    {
        #region Random
        public static bool TrueOrFalse(double percentage)
        {
            // The draw runs from 0 to 99.99 in steps of 0.01, so 25.5 is true 25.5% of the time.
            return (RandomNumberGenerator.GetInt32(10000) / 100d) < percentage;
        }
        #endregion
    }
}
