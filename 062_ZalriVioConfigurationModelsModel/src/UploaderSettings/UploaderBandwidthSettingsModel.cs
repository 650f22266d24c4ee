/*
 * Immutable pair of a bandwidth limit and a flag saying whether that limit applies; two instances
 * are equal through the typed Equals when both values match.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.UploaderSettings
{
    public class UploaderBandwidthSettingsModel : IEquatable<UploaderBandwidthSettingsModel>
    {
        /// <summary>
        /// Published bounds for a limit; the constructor stores the value exactly as passed.
        /// </summary>
        public const int MINBandwidth = 100;
        public const int MAXBandwidth = 10000;

        private readonly int _limit;
        private readonly bool _isLimited;
        public UploaderBandwidthSettingsModel(int limit, bool isLimited)
        {
            _limit = limit;
            _isLimited = isLimited;
        }

        public int Limit => _limit;

        public bool IsLimited => _isLimited;

        /// <summary>
        /// Null gives false and the same reference gives true at once; otherwise Limit is compared
        /// even when IsLimited is false.
        /// </summary>
        public bool Equals(UploaderBandwidthSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return Limit == other.Limit &&
                   IsLimited == other.IsLimited;
        }
    }
}
