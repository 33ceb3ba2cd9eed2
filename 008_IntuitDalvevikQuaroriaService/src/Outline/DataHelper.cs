/*
 * Provides two static string helpers: a cheap hash built from a string's length and end
 * characters, and an equality test that treats null and empty strings as the same.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    public class DataHelper
    {
        private static readonly int myMultiplier = 89;

        /// <summary>
        /// Only the length and the first and last characters count, so "abc" and "axc" collide. For
        /// example, "ab" gives 89*(97+2)+98+2 = 8911, and "" gives 0.
        /// </summary>
        public static int GetHashFromString(string useForHash)
        {
            int hash = 0;
            int lenStr = useForHash.Length;
            if (lenStr > 0)
            {
                char firstChar = useForHash[0];
                char lastChar = useForHash[lenStr - 1];
                int xorSum = firstChar + lenStr;
                hash = myMultiplier * xorSum + lastChar + lenStr;
            }

            return hash;
        }

        public static bool StringsEqual(string original, string compare)
        {
            if (string.IsNullOrEmpty(original))
            {
                return string.IsNullOrEmpty(compare);
            }
            else
            {
                return original.Equals(compare);
            }
        }
    }
}
