/*
 * Reads the collector settings from values under one HKLM registry key, clamps the integers into
 * ranges and falls back to built-in defaults. The constructor is private, so GetMetaConfig is the
 * only way to get an instance. Each setting opens the key again on its own. If anything throws
 * while the object is being built, a fully default instance is returned.
 */
using Microsoft.Win32;

namespace XenServerAccessor
{
    public class XenServerAccessorMetaConfig
    {
        public static readonly string xaDataCollector_Reg_Key = @"SOFTWARE\CalnoRix\ZalriVio\Agent\xanDataCollector";

        public static readonly string xaDataCollector_RegValName_Interval = "Interval";
        public static readonly string xaDataCollector_RegValName_PerformanceDataInterval = "PerformanceDataInterval";
        public static readonly string xaDataCollector_RegValName_RRDSampleInterval = "RRDSampleInterval";
        public static readonly string xaDataCollector_RegValName_AllowSelfSignedCertificate = "AllowSelfSignedCertificate";

        public int Interval { get; private set; }
        public int PerformanceDataInterval { get; private set; }
        public int RRDSampleInterval { get; private set; }
        public bool AllowSelfSignedCertificate { get; private set; }

        /// <summary>
        /// These defaults match the ones GetMetaConfig passes to the readers, so both paths give
        /// the same values.
        /// </summary>
        private XenServerAccessorMetaConfig()
        {
            Interval = 10;
            PerformanceDataInterval = 10;
            RRDSampleInterval = 5;
            AllowSelfSignedCertificate = true;
        }

        public static XenServerAccessorMetaConfig GetMetaConfig()
        {
            try
            {
                // The argument order is default, max, min. Interval and PerformanceDataInterval
                // end up in 10..600, and RRDSampleInterval ends up in 5..600.
                XenServerAccessorMetaConfig result = new XenServerAccessorMetaConfig
                {
                    Interval = GetIntegerRegValue(xaDataCollector_RegValName_Interval, 10, 600, 10),
                    PerformanceDataInterval = GetIntegerRegValue(xaDataCollector_RegValName_PerformanceDataInterval, 10, 600, 10),
                    RRDSampleInterval = GetIntegerRegValue(xaDataCollector_RegValName_RRDSampleInterval, 5, 600, 5),
                    AllowSelfSignedCertificate = GetBooleanRegValue(xaDataCollector_RegValName_AllowSelfSignedCertificate, true)
                };

                return result;
            }
            catch
            {
                return new XenServerAccessorMetaConfig();
            }
        }

        /// <summary>
        /// A missing key or value gives defaultValue. The value is then clamped: with max 600 and
        /// min 10, a stored 900 becomes 600 and a stored 3 becomes 10.
        /// </summary>
        private static int GetIntegerRegValue(string regValName, int defaultValue, int maxValue, int minValue)
        {
            int result = defaultValue;

            try
            {
                using (RegistryKey baseRegistryKey = Registry.LocalMachine.OpenSubKey(xaDataCollector_Reg_Key))
                {
                    if (baseRegistryKey != null)
                    {
                        // Convert.ToInt32 accepts a DWORD or a numeric string. A non-numeric
                        // string throws and ends in the catch below, which returns defaultValue.
                        result = System.Convert.ToInt32(baseRegistryKey.GetValue(regValName, defaultValue));
                    }
                }

                // Validate results.
                if (result > maxValue)
                    result = maxValue;

                // The clamp also runs on the default, so a default outside the range would be
                // clamped as well.
                if (result < minValue)
                    result = minValue;
            }
            catch
            {
                // On any exception, return default value.
                result = defaultValue;
            }

            return result;
        }

        private static bool GetBooleanRegValue(string regValName, bool defaultValue)
        {
            bool result = defaultValue;

            try
            {
                using (RegistryKey baseRegistryKey = Registry.LocalMachine.OpenSubKey(xaDataCollector_Reg_Key))
                {
                    if (baseRegistryKey != null)
                    {
                        // When the value is missing, the default is supplied as 1 or 0 so that it
                        // converts back to the same boolean.
                        object regValue = baseRegistryKey.GetValue(regValName, defaultValue ? 1 : 0);
                        if (regValue != null)
                        {
                            // Any nonzero number counts as true, so a stored 2 gives true.
                            result = System.Convert.ToInt32(regValue) != 0;
                        }
                    }
                }
            }
            catch
            {
                // A value that can't be converted, such as a non-numeric string, falls back to the
                // default.
                result = defaultValue;
            }

            return result;
        }
    }
}
