/*
 * Holds the thresholds and time budgets used by the DB task queue. The constructor sets defaults,
 * and the values can be overridden from the machine registry. Reading and writing both go through
 * reflection over the public properties, so each registry value name must equal a property name.
 * Every property is an int, matching the DWord values written.
 */
using Microsoft.Win32;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client
{
    public class DBTaskQueueConfig
    {
        private int dismissByLast;
        private int dismissElapsed;
        private int dismissQueue;
        private int critical;
        private int bad;
        private int low;
        private int mid;
        private int badPulse;
        private int lowPulse;
        private int midPulse;
        private int pulse;
        private int maxDismissed;
        /// <summary>
        /// Machine-wide key shared by `ReadSettings` and `WriteSettingsNOT_FOR_USE`.
        /// </summary>
        private string regValue = string.Format(@"SOFTWARE\CalnoRix\ZalriVio\DBQueueSettings");

        public DBTaskQueueConfig()
        {
            MaxDismissedPulses = 5;
            DismissByLastDurationThreshold = (100);
            DismissElapsedDurationRatio = (3);
            DismissMaxQueueLength = (6);
            CriticalQueueHelth = (100);
            BadQueueHelth = (30);
            LowQueueHelth = (15);
            MidQueueHelth = (5);
            BadPulseRegulator = (5000);
            LowPulseRegulator = (2500);
            MidPulseRegulator = (400);
            NormalPulseRegulator = (50);
        }

        public int DismissByLastDurationThreshold { get { return dismissByLast; } set { dismissByLast = value; } }
        public int DismissElapsedDurationRatio { get { return dismissElapsed; } set { dismissElapsed = value; } }
        public int DismissMaxQueueLength { get { return dismissQueue; } set { dismissQueue = value; } }

        /// <summary>
        /// These four thresholds are compared with the queue length from largest to smallest, so
        /// they are expected to descend from critical to mid.
        /// </summary>
        public int CriticalQueueHelth { get { return critical; } set { critical = value; } }
        public int BadQueueHelth { get { return bad; } set { bad = value; } }
        public int LowQueueHelth { get { return low; } set { low = value; } }
        public int MidQueueHelth { get { return mid; } set { mid = value; } }

        /// <summary>
        /// These are time budgets in milliseconds, paired with the thresholds above.
        /// </summary>
        public int BadPulseRegulator { get { return badPulse; } set { badPulse = value; } }
        public int LowPulseRegulator { get { return lowPulse; } set { lowPulse = value; } }
        public int MidPulseRegulator { get { return midPulse; } set { midPulse = value; } }
        public int NormalPulseRegulator { get { return pulse; } set { pulse = value; } }

        public int MaxDismissedPulses { get { return maxDismissed; } set { maxDismissed = value; } }

        public void WriteSettingsNOT_FOR_USE()
        {
            using (var regkey = Registry.LocalMachine.CreateSubKey(regValue))
            {
                foreach (var property in GetType().GetProperties())
                {
                    regkey.SetValue(property.Name, property.GetValue(this, null), RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// When the key is absent, every default stays in place. A registry value named after a
        /// property replaces it only when it differs; a missing value reads back as the current
        /// value and is skipped. Any exception, such as a value that cannot be assigned to an int,
        /// is swallowed and ends the read, so properties not yet visited keep their defaults.
        /// </summary>
        public void ReadSettings()
        {
            try
            {
                using (var regkey = Registry.LocalMachine.OpenSubKey(regValue))
                {
                    if (regkey == null)
                        return;

                    foreach (var property in GetType().GetProperties())
                    {
                        var real = property.GetValue(this, null);
                        var overrideValue = regkey.GetValue(property.Name, real);
                        if (!real.Equals(overrideValue))
                        {
                            property.SetValue(this, overrideValue, null);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
