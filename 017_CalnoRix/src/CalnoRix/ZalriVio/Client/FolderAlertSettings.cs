/*
 * Holds four load thresholds, Low through Critical, each with its own action settings, and maps a
 * numeric load to the matching level and severity. Default builds thresholds 1, 2, 3 and 6.
 * SynchronizeChanges updates this instance in place from another one, level by level, so existing
 * level objects are kept wherever both sides have one.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Common;
    using CalnoRix.Configuration;

    public class FolderAlertSettings
    {
        private FolderStressLevelSettings _low;
        private FolderStressLevelSettings _medium;
        private FolderStressLevelSettings _high;
        private FolderStressLevelSettings _critical;

        public FolderAlertSettings()
        {
        }

        [ConfigElement]
        public FolderStressLevelSettings Low
        {
            get { return _low; }
            set { _low = value; }
        }

        [ConfigElement]
        public FolderStressLevelSettings Medium
        {
            get { return _medium; }
            set { _medium = value; }
        }

        [ConfigElement]
        public FolderStressLevelSettings High
        {
            get { return _high; }
            set { _high = value; }
        }

        [ConfigElement]
        public FolderStressLevelSettings Critical
        {
            get { return _critical; }
            set { _critical = value; }
        }

        public static FolderAlertSettings Default
        {
            get
            {
                // Each call builds new level objects, so changing the result cannot alter the
                // defaults another caller receives.
                return new FolderAlertSettings() { Low=new FolderStressLevelSettings() { LoadValue=1 }  ,Medium = new FolderStressLevelSettings() { LoadValue = 2 }, High = new FolderStressLevelSettings() { LoadValue = 3 }, Critical = new FolderStressLevelSettings() { LoadValue = 6 } };
            }
        }

        /// <summary>
        /// other must not be null, since each of its levels is read directly.
        /// </summary>
        public void SynchronizeChanges(FolderAlertSettings other)
        {
            Low = synchronize(Low, other.Low);
            Medium = synchronize(Medium, other.Medium);
            High = synchronize(High, other.High);
            Critical = synchronize(Critical, other.Critical);
        }

        /// <summary>
        /// A level missing on the other side becomes null here, and one missing only here is cloned
        /// from the other. Otherwise the existing object is updated in place, which copies only its
        /// LoadValue.
        /// </summary>
        private static FolderStressLevelSettings synchronize(FolderStressLevelSettings myValue, FolderStressLevelSettings otherValue)
        {
            if (otherValue == null)
                return null;
            if (myValue == null)
                return otherValue.Clone();

            myValue.SynchronizeChanges(otherValue);
            return myValue;
        }

        public FolderAlertSettings Clone()
        {
            return ConfigManager.CloneElement<FolderAlertSettings>(this);
        }

        /// <summary>
        /// Levels are checked from Critical down, so the highest threshold at or below the load
        /// wins. With the defaults, a load of 4 returns High and a load of 0 returns null with
        /// severity None. Null levels are skipped.
        /// </summary>
        internal FolderStressLevelSettings GetLevelForLoad(int loadValue, out eRecordSeverityLevel severity)
        {
            severity = eRecordSeverityLevel.None;
            // If two levels share a LoadValue, the higher severity wins because it is checked
            // first. With High and Critical both at 3, a load of 3 returns Critical. When nothing
            // matches, this null is returned.
            FolderStressLevelSettings level = null;

            if (Critical != null)
            {
                if (Critical.LoadValue <= loadValue)
                {
                    severity = eRecordSeverityLevel.Critical;
                    return Critical;
                }
            }

            if (High != null)
            {
                if (High.LoadValue <= loadValue)
                {
                    severity = eRecordSeverityLevel.High;
                    return High;
                }
            }

            if (Medium != null)
            {
                if (Medium.LoadValue <= loadValue)
                {
                    severity = eRecordSeverityLevel.Medium;
                    return Medium;
                }
            }

            if (Low != null)
            {
                if (Low.LoadValue <= loadValue)
                {
                    severity = eRecordSeverityLevel.Low;
                    return Low;
                }
            }

            return level;
        }
    }
}
