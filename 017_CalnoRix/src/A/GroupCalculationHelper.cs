/*
 * Maps a string to a bucket number by hashing its lowercased UTF-16 bytes with xxHash and dividing
 * the first four hash bytes by a bucket width.
 */
using System;
using System.Text;

namespace A
{
    internal static class GroupCalculationHelper
    {
        public const int GroupCount = 36;

        public static int CalculateGroup(string value, System.Data.HashFunction.xxHash.IxxHash hashFunction, uint groupSize)
        {
            // Null becomes empty. For example, a hash of 1000 with groupSize 250 gives 4. A
            // groupSize of 0 makes the quotient infinite, and Convert.ToInt32 throws
            // OverflowException.
            return Convert.ToInt32(Math.Floor((double)BitConverter.ToUInt32(hashFunction.ComputeHash(Encoding.Unicode.GetBytes((value ?? string.Empty).ToLower())).Hash, 0) / groupSize));
        }
    }
}
