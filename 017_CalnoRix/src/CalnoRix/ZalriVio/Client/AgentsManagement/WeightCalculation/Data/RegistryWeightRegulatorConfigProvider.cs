/*
 * Reads the weight regulator settings from a local-machine registry key and caches them.
 * ProvideData reads lazily on first use, and RefreshData always reads again. Each value falls back
 * to the WeightRegulatorConfig default when it is absent. A missing key or a failed read leaves
 * the retrieval flag unset, so the next ProvideData call tries the registry again.
 */
using Microsoft.Win32;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data
{
    public class RegistryWeightRegulatorConfigProvider : IWeightRegulatorConfigProvider
    {
        private WeightRegulatorConfig _weightRegulatorConfig;
        private const string _KeyDataPath = @"SOFTWARE\CalnoRix\ZalriVio\WeightData";
        private const string _NameSignificantMarginAbove = "SignificantMarginAbove";
        private const string _NameSignificantMarginBelow = "SignificantMarginBelow";
        private const string _NameIncreasedTimeSlotInSeconds = "IncreasedTimeSlotInSeconds";
        private const string _NameDecreasedTimeSlotInSeconds = "DecreasedTimeSlotInSeconds";
        private const string _NameIncreasingConsistencyToReachInMinutes = "IncreasingConsistencyToReachInMinutes";
        private const string _NameDecreasingConsistencyToReachInMinutes = "DecreasingConsistencyToReachInMinutes";
        private const string _NameConsecutiveFailuresCount = "ConsecutiveFailuresCount";
        private const string _NameChangeConfigurationElapsedInMinutes = "ChangeConfigurationElapsedInMinutes";
        private const string _NameChangeConfigurationLoopInMinutes = "ChangeConfigurationLoopInMinutes";
        private const string _NamePointsForDefensiveMode = "PointsForDefensiveMode";
        private bool _hasDataRetrievalBeenAttempted;

        public RegistryWeightRegulatorConfigProvider()
        {

        }

        /// <summary>
        /// Overwrites the cached config only when the key opens; if the key is missing, a config
        /// from an earlier successful read stays cached.
        /// </summary>
        private void RetrieveData()
        {
            try
            {
                // Opened read-only, since the second argument is false.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(_KeyDataPath, false))
                {
                    // Returning here skips setting the retrieval flag, so ProvideData keeps
                    // returning null and retrying while the key is absent.
                    if (key == null)
                        return;

                    // A fresh instance makes each GetValue fallback the class default rather than
                    // a value from a previous read.
                    _weightRegulatorConfig = new WeightRegulatorConfig();

                    // A string value is parsed by Convert, so text that cannot be parsed throws
                    // and ends in the catch below.
                    _weightRegulatorConfig.SignificantMarginAbove = Convert.ToDouble(key.GetValue(_NameSignificantMarginAbove, _weightRegulatorConfig.SignificantMarginAbove));
                    _weightRegulatorConfig.SignificantMarginBelow = Convert.ToDouble(key.GetValue(_NameSignificantMarginBelow, _weightRegulatorConfig.SignificantMarginBelow));
                    _weightRegulatorConfig.PeakValueIncreasedTimeSlotInSeconds = Convert.ToInt32(key.GetValue(_NameIncreasedTimeSlotInSeconds, _weightRegulatorConfig.PeakValueIncreasedTimeSlotInSeconds));
                    _weightRegulatorConfig.PeakValueDecreasedTimeSlotInSeconds = Convert.ToInt32(key.GetValue(_NameDecreasedTimeSlotInSeconds, _weightRegulatorConfig.PeakValueDecreasedTimeSlotInSeconds));
                    _weightRegulatorConfig.ConsecutiveFailuresCount = Convert.ToInt32(key.GetValue(_NameConsecutiveFailuresCount, _weightRegulatorConfig.ConsecutiveFailuresCount));
                    _weightRegulatorConfig.ChangeConfigurationElapsedInMinutes = Convert.ToInt32(key.GetValue(_NameChangeConfigurationElapsedInMinutes, _weightRegulatorConfig.ChangeConfigurationElapsedInMinutes));
                    _weightRegulatorConfig.ChangeConfigurationLoopInMinutes = Convert.ToInt32(key.GetValue(_NameChangeConfigurationLoopInMinutes, _weightRegulatorConfig.ChangeConfigurationLoopInMinutes));
                    _weightRegulatorConfig.PointsForDefensiveMode = Convert.ToInt32(key.GetValue(_NamePointsForDefensiveMode, _weightRegulatorConfig.PointsForDefensiveMode));
                }

                // Reached only when the key existed and all eight conversions succeeded.
                _hasDataRetrievalBeenAttempted = true;
            }
            catch
            {
                // Drops the partly filled config as well as any earlier one. If a refresh fails
                // after a successful read, the flag stays true, so ProvideData returns null until
                // a later read succeeds.
                _weightRegulatorConfig = null;
            }
        }

        public WeightRegulatorConfig ProvideData()
        {
            if (!_hasDataRetrievalBeenAttempted)
                RetrieveData();

            return _weightRegulatorConfig;
        }

        /// <summary>
        /// Ignores the retrieval flag and reads again whenever called.
        /// </summary>
        public void RefreshData()
        {
            RetrieveData();
        }
    }
}
