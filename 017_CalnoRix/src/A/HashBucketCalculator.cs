/*
 * Maps a string key to an integer bucket using xxHash over its lowercased UTF-16 bytes.
 */
using System;
using System.Data.HashFunction;
using System.Data.HashFunction.xxHash;
using System.Text;

namespace A;

internal static class HashBucketCalculator
{
    public const int DefaultBucketSize = 36;

    public static int GetBucket(string key, IxxHash hashFunction, uint bucketSize)
    {
        // A null key hashes as empty. The first four hash bytes are read as a uint, divided by
        // bucketSize and floored, for example 72 / 36 → 2.
        return Convert.ToInt32(Math.Floor((double)BitConverter.ToUInt32(hashFunction.ComputeHash(Encoding.Unicode.GetBytes((key ?? string.Empty).ToLower())).Hash, 0) / (double)bucketSize));
    }
}
