/*
 * Holds, unchanged, how one time interval is configured: a registry location (path, key and an
 * index within the value), a default interval, an allowed range and a hardcoded flag. Values are
 * fixed at construction and exposed through read-only getters; nothing here reads the registry.
 */
using System;
using AzureCloud.API.Utils;

namespace App
{
    internal sealed class RegistryIntervalSetting
    {
        private readonly string _registryPath;
        private readonly string _registryKey;
        private readonly int _indexInRegistryValue;
        private readonly TimeSpan _defaultInterval;
        private readonly Range<TimeSpan> _intervalRange;
        private readonly bool _hardcoded;

        /// <summary>
        /// Stores every argument as given, without validation; hardcoded is false unless passed.
        /// </summary>
        public RegistryIntervalSetting(string registryPath, string registryKey, int indexInRegistryValue, TimeSpan defaultInterval, Range<TimeSpan> intervalRange, bool hardcoded = false)
        {
            _registryPath = registryPath;
            _registryKey = registryKey;
            _indexInRegistryValue = indexInRegistryValue;
            _defaultInterval = defaultInterval;
            _intervalRange = intervalRange;
            _hardcoded = hardcoded;
        }

        /// <summary>
        /// Hardcoded form with an empty path and key, index -1 and a null range, so callers must
        /// check Hardcoded or handle these values.
        /// </summary>
        public RegistryIntervalSetting(TimeSpan defaultInterval)
        {
            _registryPath = string.Empty;
            _registryKey = string.Empty;
            _indexInRegistryValue = -1;
            _defaultInterval = defaultInterval;
            _intervalRange = null;
            _hardcoded = true;
        }

        public string RegistryPath
        {
            get { return _registryPath; }
        }

        public string RegistryKey
        {
            get { return _registryKey; }
        }

        public int IndexInRegistryValue
        {
            get { return _indexInRegistryValue; }
        }

        public TimeSpan DefaultInterval
        {
            get { return _defaultInterval; }
        }

        public Range<TimeSpan> IntervalRange
        {
            // Null for settings built with the single-argument constructor.
            get { return _intervalRange; }
        }

        public bool Hardcoded
        {
            get { return _hardcoded; }
        }
    }
}
