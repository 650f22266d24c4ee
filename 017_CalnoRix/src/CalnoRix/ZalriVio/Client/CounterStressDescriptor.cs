/*
 * Holds the threshold (stress) settings of one counter for one filter: a mid and a high threshold
 * level, the counter property that severity is judged by, and the stress levels used for error and
 * N/A values. The filter name is the collection key and must be unique within its collection.
 * Clone makes an independent copy, ShallowClone shares the threshold objects, and
 * SynchronizeChanges copies edited values into an existing instance in place. Each instance gets a
 * fresh GUID for configuration auditing.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    [UniqueRestriction("CounterStressFilter", ErrorDescription = "There is already stress settings filter for this column")]
    public class CounterStressDescriptor : IKeyedItem, IConfigurationAuditElement
    {
        /// <summary>
        /// Leaves MidValue and HighValue null, so DisableThresholds, SetHighMid and Clone throw
        /// until both are assigned; ShallowClone and SynchronizeChanges accept null levels.
        /// </summary>
        public CounterStressDescriptor()
        {
            ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.Bad;
            m_objectGuid = System.Guid.NewGuid().ToString();
        }

        public CounterStressDescriptor(string name, string filterName)
        {
            CounterName = name;
            FilterName = filterName;
            // Both levels start enabled, with load value 1 for mid and 2 for high; the thresholds
            // themselves are not set here.
            MidValue = new CounterThresholdDescriptor { Enabled = true, LoadValue = 1 };
            HighValue = new CounterThresholdDescriptor { Enabled = true, LoadValue = 2 };
            SeverityBy = CounterProperties.PropertyMaxValue;
            ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.Bad;
            NAStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.OK;

            m_objectGuid = System.Guid.NewGuid().ToString();
        }

        [ConfigAttribute(NotNull = true, AuditOnUpdate = true)]
        public string CounterName { get; set; }

        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        [RestrictionMember("CounterStressFilter")]
        public string FilterName { get; set; }

        [ConfigAttribute]
        public CounterProperties SeverityBy { get; set; }

        [ConfigElement]
        public CounterThresholdDescriptor MidValue { get; set; }

        [ConfigElement]
        public CounterThresholdDescriptor HighValue { get; set; }

        [ConfigAttribute]
        public global::ZalriVio.Common.Enums.CounterErrorStressLevel ErrStressLevel { get; set; }

        [ConfigAttribute]
        public global::ZalriVio.Common.Enums.CounterErrorStressLevel NAStressLevel { get; set; }

        public string GetKey()
        {
            return FilterName;
        }

        public void DisableThresholds()
        {
            MidValue.Enabled = false;
            HighValue.Enabled = false;
        }

        /// <summary>
        /// Sets the enabled flag, threshold and load value of the high level, then of the mid
        /// level, in one call.
        /// </summary>
        public void SetHighMid(bool highEnabled, ulong highThreshold, int highLoadValue, bool midEnabled, ulong midThreshold, int midLoadValue)
        {
            HighValue.Enabled = highEnabled;
            HighValue.Threshold = highThreshold;
            HighValue.LoadValue = highLoadValue;
            MidValue.Enabled = midEnabled;
            MidValue.Threshold = midThreshold;
            MidValue.LoadValue = midLoadValue;
        }

        /// <summary>
        /// Deep copy: both threshold objects are cloned, and because the constructor runs, the copy
        /// gets a new ObjectGuid instead of this instance's.
        /// </summary>
        public CounterStressDescriptor Clone()
        {
            var newItem = new CounterStressDescriptor
            {
                CounterName = CounterName,
                ErrStressLevel = ErrStressLevel,
                FilterName = FilterName,
                HighValue = HighValue.Clone(),
                MidValue = MidValue.Clone(),
                NAStressLevel = NAStressLevel,
                SeverityBy = SeverityBy
            };
            return newItem;
        }

        /// <summary>
        /// The copy shares the same MidValue and HighValue objects, so changing a threshold through
        /// either instance changes it for both.
        /// </summary>
        public CounterStressDescriptor ShallowClone()
        {
            var newItem = new CounterStressDescriptor
            {
                CounterName = CounterName,
                ErrStressLevel = ErrStressLevel,
                FilterName = FilterName,
                HighValue = HighValue,
                MidValue = MidValue,
                NAStressLevel = NAStressLevel,
                SeverityBy = SeverityBy
            };
            return newItem;
        }

        /// <summary>
        /// Updates this instance from other without replacing it, so existing references and
        /// ObjectGuid stay the same; CounterName and FilterName are not copied. A threshold level
        /// that is missing here is filled with a clone of other's level, or stays null when other
        /// has none.
        /// </summary>
        public void SynchronizeChanges(CounterStressDescriptor other)
        {
            if (other == null)
            {
                return;
            }
            SeverityBy = other.SeverityBy;
            NAStressLevel = other.NAStressLevel;
            ErrStressLevel = other.ErrStressLevel;

            if (HighValue != null)
            {
                HighValue.SynchronizeChanges(other.HighValue);
            }
            else
            {
                HighValue = other.HighValue?.Clone();
            }

            if (MidValue != null)
            {
                MidValue.SynchronizeChanges(other.MidValue);
            }
            else
            {
                MidValue = other.MidValue?.Clone();
            }
        }


        #region IConfigurationAuditElement

        /// <summary>
        /// GUID
        /// </summary>
        public string ObjectGuid => m_objectGuid;

        /// <summary>
        /// Set once in each constructor and readonly afterwards, so it identifies this particular
        /// instance for auditing.
        /// </summary>
        private readonly string m_objectGuid = null;

        public string Type => m_type;

        private const string m_type = "Stress Settings";

        public string ObjectPath => string.Empty;

        /// <summary>
        /// Name of Object
        /// </summary>
        public string sName => string.Empty;


        /// <summary>
        /// Type of Object
        /// </summary>
        public string ObjectType => "Settings";

        #endregion
    }
}
