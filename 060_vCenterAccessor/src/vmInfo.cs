/*
 * Carries the data passed between a data collector and its consumers, and does the arithmetic over
 * per-instance performance samples. The three EventArgs types carry add, remove and update lists
 * of records, or a performance dictionary with timing and object counts. PerfSampleInfo stores one
 * non-negative long per instance name. Its Add, Devide, Max and Min methods return a new object or
 * one of the two operands, and its aggregate methods yield InstanceSample values.
 * vmDataCollectorMetaConfig reads clamped polling settings from the local-machine registry and
 * falls back to built-in defaults when reading fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using vCenterAccessor.Records.VsanEntities;

namespace vCenterAccessor
{
    public class vmSmapleEventArgs : EventArgs
    {
        private List<vmRecord> _ToAdd;
        private List<vmRecord> _ToRemove;
        private List<vmRecord> _ToUpdate;
        public TimeSpan ConnectTime;
        public TimeSpan QueryTime;
        public int CollectionId;

        /// <summary>
        /// The lists are created here and their setters are private, so every holder of this object
        /// shares the same three list instances and fills them in place.
        /// </summary>
        public vmSmapleEventArgs()
            : base()
        {
            ToAdd = new List<vmRecord>();
            ToRemove = new List<vmRecord>();
            ToUpdate = new List<vmRecord>();
        }

        public List<vmRecord> ToAdd
        {
            get { return _ToAdd; }
            private set { _ToAdd = value; }
        }
        public List<vmRecord> ToRemove
        {
            get { return _ToRemove; }
            private set { _ToRemove = value; }
        }
        public List<vmRecord> ToUpdate
        {
            get { return _ToUpdate; }
            private set { _ToUpdate = value; }
        }
    }

    public class vmVsanSmapleEventArgs : EventArgs
    {

        private List<VsanBaseClass> _ToAdd;
        private List<VsanBaseClass> _ToRemove;
        private List<VsanBaseClass> _ToUpdate;

        /// <summary>
        /// As in vmSmapleEventArgs, the three lists exist from construction and can only be filled,
        /// never swapped for other lists.
        /// </summary>
        public vmVsanSmapleEventArgs()
            : base()
        {
            ToAdd = new List<VsanBaseClass>();
            ToRemove = new List<VsanBaseClass>();
            ToUpdate = new List<VsanBaseClass>();

        }

        public List<VsanBaseClass> ToAdd
        {
            get { return _ToAdd; }
            private set { _ToAdd = value; }
        }
        public List<VsanBaseClass> ToRemove
        {
            get { return _ToRemove; }
            private set { _ToRemove = value; }
        }
        public List<VsanBaseClass> ToUpdate
        {
            get { return _ToUpdate; }
            private set { _ToUpdate = value; }
        }
    }

    public class vmPerfDataEventArgs : EventArgs
    {
        private Dictionary<string, Dictionary<int, PerfSampleInfo>> _EntityMetrics;

        private TimeSpan _Duration;
        private int _RequestObjects;
        private int _ResponseObjects;

        private Exception _Exception;

        public int CollectionId;
        private int _VMMetricCount;
        private int _HostMetricCount;

        public vmPerfDataEventArgs()
            : base()
        {

        }

        /// <summary>
        /// The constructor leaves this unset, so it is null until a producer assigns it.
        /// </summary>
        public Dictionary<string, Dictionary<int, PerfSampleInfo>> EntityMetrics
        {
            get { return _EntityMetrics; }
            set { _EntityMetrics = value; }
        }

        public TimeSpan Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        public int RequestObjects
        {
            get { return _RequestObjects; }
            set { _RequestObjects = value; }
        }
        public int ResponseObjects
        {
            get { return _ResponseObjects; }
            set { _ResponseObjects = value; }
        }

        public Exception Exception
        {
            get { return _Exception; }
            set { _Exception = value; }
        }
        public int VMMetricCount
        {
            get { return _VMMetricCount; }
            set { _VMMetricCount = value; }
        }
        public int HostMetricCount
        {
            get { return _HostMetricCount; }
            set { _HostMetricCount = value; }
        }
    }

    public class PerfSampleInfo
    {
        public int CounterId;
        public string CounterGroupName;
        /// <summary>
        /// The empty-string key holds values added with a null instance name, and Max and Total
        /// treat that entry specially.
        /// </summary>
        Dictionary<string, long> _SamplesByInstance = new Dictionary<string, long>();

        //Producr Sum of all the instances values. some of the instances contain negative values. so the sum is converted to 0 if its negative
        public long Data
        {
            // Adds up every entry, including the empty-key one; with no entries the result is 0.
            get { return Sum().Value; }
        }

        public void AddValue(string instance, long value)
        {
            if (instance == null) instance = string.Empty;
            // Negative inputs are stored as 0, and a repeated instance name overwrites the earlier
            // value. For example AddValue("x", 7) then AddValue("x", -5) leaves x at 0.
            _SamplesByInstance[instance] = Math.Max(value, 0);
        }

        public void RemoveInstance(string instance)
        {
            if (instance == null)
                instance = string.Empty;

            // Removing an instance that is not present leaves the map unchanged.
            bool removeSucceeded = _SamplesByInstance.Remove(instance);
        }

        /// <summary>
        /// Builds a new object holding the union of both maps, summing values whose keys match. For
        /// example {a:3, b:5} plus {b:2, c:4} gives {a:3, b:7, c:4}, and neither operand is
        /// changed.
        /// </summary>
        public PerfSampleInfo Add(PerfSampleInfo info)
        {
            PerfSampleInfo result = new PerfSampleInfo();

            foreach (var sample in _SamplesByInstance)
            {
                long value = sample.Value;
                long otherValue;
                if (info._SamplesByInstance.TryGetValue(sample.Key, out otherValue))
                    value += otherValue;
                result._SamplesByInstance[sample.Key] = value;
            }

            // The second pass copies only the keys that exist in the other operand alone, so
            // shared keys are not counted twice.
            foreach (var sample in info._SamplesByInstance)
            {
                if (!_SamplesByInstance.ContainsKey(sample.Key))
                    result._SamplesByInstance[sample.Key] = sample.Value;
            }

            return result;
        }
        public PerfSampleInfo Max(PerfSampleInfo info)
        {
            // Compares the per-instance maxima of the two samples and returns one of the operands
            // itself rather than a copy; on a tie it returns this.
            if (info.Max().Value > this.Max().Value)
                return info;
            return this;
        }
        public PerfSampleInfo Min(PerfSampleInfo info)
        {
            // Returns the operand with the lower per-instance minimum; on a tie it returns this.
            if (info.Min().Value < this.Min().Value)
                return info;
            return this;
        }
        public PerfSampleInfo Devide(double value)
        {
            // A zero or negative divisor yields an empty sample instead of throwing or flipping
            // signs.
            if (value <= 0)
                return new PerfSampleInfo();

            PerfSampleInfo result = new PerfSampleInfo();
            foreach (var sample in _SamplesByInstance)
                result._SamplesByInstance[sample.Key] = (long)((double)sample.Value / value);

            return result;
        }

        public InstanceSample Sum()
        {
            long result = 0;

            foreach (long value in _SamplesByInstance.Values)
            {
                result += value;
            }

            return new InstanceSample(result);
        }
        public InstanceSample Avg()
        {
            if (_SamplesByInstance.Count == 0)
                return new InstanceSample(0);
            // Averages over every entry, including the empty-key one, and truncates: {a:3, b:4}
            // gives 7/2 = 3.
            return new InstanceSample((long)((double)this.Sum().Value / (double)_SamplesByInstance.Count));
        }
        public InstanceSample Max()
        {
            if (_SamplesByInstance.Count == 0)
                return new InstanceSample(0);

            InstanceSample result = null;
            foreach (var pair in _SamplesByInstance)
            {
                // When other instances exist, the empty-key entry is skipped, so the maximum comes
                // only from named instances; if it is the only entry, it is used.
                if ((string.IsNullOrEmpty(pair.Key)) && (_SamplesByInstance.Count > 1)) continue;

                if (result == null)
                    result = new InstanceSample(pair.Value, pair.Key);
                else if (result.Value < pair.Value)
                    result = new InstanceSample(pair.Value, pair.Key);
            }

            return result;
        }
        public InstanceSample Min()
        {
            if (_SamplesByInstance.Count == 0)
                return new InstanceSample(0);

            InstanceSample result = null;
            foreach (var pair in _SamplesByInstance)
            {
                // Unlike Max, Min also considers the empty-key entry.
                if (result == null)
                    result = new InstanceSample(pair.Value, pair.Key);
                else if (result.Value > pair.Value)
                    result = new InstanceSample(pair.Value, pair.Key);
            }

            return result;
        }
        public InstanceSample Total()
        {
            if (_SamplesByInstance.Count == 0)
                return new InstanceSample(0);

            InstanceSample result = null;
            // Returns the empty-key entry. With entries present but none under an empty key, the
            // result is null, while an empty map yields a zero sample.
            foreach (var pair in _SamplesByInstance)
                if (string.IsNullOrEmpty(pair.Key))
                {
                    result = new InstanceSample(pair.Value, pair.Key);
                    break;
                }

            return result;
        }

        public List<InstanceSample> GetAllSamples()
        {
            var result = new List<InstanceSample>();
            // The list follows the dictionary's enumeration order and is a snapshot, so later
            // AddValue calls do not change it.
            foreach (var pair in _SamplesByInstance) result.Add(new InstanceSample(pair.Value, pair.Key));
            return result;
        }

        public int InstanceCount
        {
            get
            {
                return _SamplesByInstance.Count;
            }
        }
    }

    public class InstanceSample
    {
        public InstanceSample(long val, string isntance)
        {
            // Only the constructor clamps negative values to 0; the Value setter stores whatever
            // it is given.
            Value = Math.Max(val, 0);
            Instance = isntance;
        }
        public InstanceSample(long val)
            : this(val, string.Empty)
        {
        }
        private string _Instance;
        public string Instance
        {
            get { return _Instance; }
            set { _Instance = value; }
        }
        private long _Value;
        public long Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public static int CompareByValue(InstanceSample x, InstanceSample y)
        {
            // Orders samples by Value ascending and fits Comparison<InstanceSample>, so it can be
            // passed to List.Sort; a null argument throws.
            var xVal = x.Value;
            return xVal.CompareTo(y.Value);
        }
    }

    public class vmDataCollectorIdentityInfo
    {
        private string _ServiceUUID;
        private string _FullName;
        private string _Name;

        public vmDataCollectorIdentityInfo()
        {
        }

        public string ServiceUUID
        {
            get { return _ServiceUUID; }
            set { _ServiceUUID = value; }
        }
        public string FullName
        {
            get { return _FullName; }
            set { _FullName = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }

    public class InvalidWaitHandle : System.Threading.WaitHandle
    {
        public InvalidWaitHandle() { }
    }

    public class vmDataCollectorMetaConfig
    {
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE that GetIntValue opens for each read.
        /// </summary>
        public static readonly string xaDataCollector_Reg_Key = "SOFTWARE\\CalnoRix\\ZalriVio\\Agent\\vmDataCollector";
        public static readonly string xaDataCollector_RegValName_Interval = "Interval";
        public static readonly string xaDataCollector_RegValName_PerformanceDataInterval = "PerformanceDataInterval";

        private int _Interval;
        private int _PerformanceDataInterval;
        private bool _vCenterPersistentConnection;

        private vmDataCollectorMetaConfig()
        {
            // These defaults apply only when GetMetaConfig falls back; vCenterPersistentConnection
            // stays false here.
            Interval = 10;
            PerformanceDataInterval = 20;
        }

        public int Interval
        {
            get { return _Interval; }
            private set { _Interval = value; }
        }
        public int PerformanceDataInterval
        {
            get { return _PerformanceDataInterval; }
            private set { _PerformanceDataInterval = value; }
        }

        public bool vCenterPersistentConnection
        {
            get { return _vCenterPersistentConnection; }
            private set { _vCenterPersistentConnection = value; }
        }

        public static vmDataCollectorMetaConfig GetMetaConfig()
        {
            try
            {
                // Interval is kept within 10 to 600 and PerformanceDataInterval within 20 to 600.
                // vCenterPersistentConnection is read with default 1, max 1 and min 0, so any
                // stored number becomes 0 or 1 before conversion: a stored 5 gives true, and a
                // missing value gives true.
                return new vmDataCollectorMetaConfig()
                {
                    Interval = GetIntValue(xaDataCollector_RegValName_Interval, 10, 600, 10),
                    PerformanceDataInterval = GetIntValue(xaDataCollector_RegValName_PerformanceDataInterval, 20, 600, 20),
                    vCenterPersistentConnection = Convert.ToBoolean(GetIntValue("vCenterPersistentConnection", 1, 1, 0))
                };
            }
            catch
            {
                return new vmDataCollectorMetaConfig();
            }
        }

        /// <summary>
        /// The parameter order is default, then maximum, then minimum, and a call that swaps the
        /// last two clamps against the wrong bounds.
        /// </summary>
        private static int GetIntValue(string valueName, int defaultValue, int maxValue, int minValue)
        {
            try
            {
                int result = defaultValue;
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(xaDataCollector_Reg_Key))
                {
                    // A missing subkey or value name leaves the default. A non-numeric stored
                    // string makes Convert.ToInt32 throw, and the catch then returns the default
                    // without clamping.
                    if (rk != null) result = Convert.ToInt32(rk.GetValue(valueName, defaultValue));
                }

                // For example, a stored Interval of 900 becomes 600, and a stored 5 becomes 10.
                if (result > maxValue)
                    result = maxValue;

                if (result < minValue)
                    result = minValue;

                return result;
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}
