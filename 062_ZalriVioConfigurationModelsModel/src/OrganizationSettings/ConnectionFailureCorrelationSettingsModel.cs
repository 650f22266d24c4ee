/*
 * Holds five correlation settings that are fixed in the constructor and read back through
 * properties, and compares two instances by value. The typed Equals checks all five fields, and
 * the object overload passes to it only after its null, reference and exact-type checks succeed.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.OrganizationSettings
{
    public class ConnectionFailureCorrelationSettingsModel : IEquatable<ConnectionFailureCorrelationSettingsModel>
    {
        private readonly TimeSpan _dataRetentionPeriod;
        private readonly TimeSpan _interval;
        private readonly int _clusterQueryPageSize;
        private readonly TimeSpan _iterationOverlapWindow;
        private readonly TimeSpan _correlationWindow;

        /// <summary>
        /// Values are stored exactly as passed, with no checks, so zero or negative time spans and
        /// page sizes are kept as given.
        /// </summary>
        public ConnectionFailureCorrelationSettingsModel(TimeSpan dataRetentionPeriod, TimeSpan interval, int clusterQueryPageSize, TimeSpan iterationOverlapWindow,
            TimeSpan correlationWindow)
        {
            _dataRetentionPeriod = dataRetentionPeriod;
            _interval = interval;
            _clusterQueryPageSize = clusterQueryPageSize;
            _iterationOverlapWindow = iterationOverlapWindow;
            _correlationWindow = correlationWindow;
        }

        public TimeSpan DataRetentionPeriod => _dataRetentionPeriod;

        public TimeSpan Interval => _interval;

        public int ClusterQueryPageSize => _clusterQueryPageSize;

        public TimeSpan IterationOverlapWindow => _iterationOverlapWindow;

        public TimeSpan CorrelationWindow => _correlationWindow;

        #region Equality members

        public bool Equals(ConnectionFailureCorrelationSettingsModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // TimeSpan equality compares ticks, so a 60-second window equals a 1-minute window;
            // all five fields must match, and evaluation stops at the first one that differs.
            return _dataRetentionPeriod.Equals(other._dataRetentionPeriod) &&
                   _interval.Equals(other._interval) &&
                   _clusterQueryPageSize == other._clusterQueryPageSize &&
                   _iterationOverlapWindow.Equals(other._iterationOverlapWindow) &&
                   _correlationWindow.Equals(other._correlationWindow);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact-type check means an instance of a derived type never equals an instance of
            // this type through this overload, even when all five fields match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ConnectionFailureCorrelationSettingsModel)obj);
        }

        #endregion
    }
}
