/*
 * Produces Base64-encoded HMAC-SHA256 digests of strings or of objects, using one fixed key shared
 * by all instances. The JSON and XML cache serializers store these digests beside cached content
 * and recompute them on load to detect changed files.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class CacheHashCalculator
    {
        private static readonly byte[] HashKey = Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER");

        public CacheHashCalculator()
        { }

        public string ComputeHash(Encoding encoder, string content)
        {
            return ComputeHash(encoder, content, HashKey);
        }

        public string ComputeHash(Encoding encoder, object content)
        {
            // Objects are hashed as compact JSON, so two objects hash the same exactly when their
            // serialized text matches.
            return ComputeHash(encoder, 
                               JsonConvert.SerializeObject(content, 
                                                           Formatting.None));
        }

        private static string ComputeHash(Encoding encoder, string content, byte[] hashKey)
        {
            using (var hmacsha256 = new HMACSHA256(hashKey))
            {
                byte[] stringDetailsInBytes = encoder.GetBytes(content);
                var hash = hmacsha256.ComputeHash(stringDetailsInBytes);
                return Convert.ToBase64String(hash);
            }
        }
    }
}
