/*
 * Gives a typed, read-only view over a GPU record's properties. Each getter calls a RecordData
 * helper with a fixed property key each time it is read and keeps no copy of its own.
 * Identification fields are read as strings or an int. Temperatures, utilization, memory, power,
 * clocks and the performance state are read as float counter values.
 */
using CalnoRix.ZalriVio.Client.Records.GPU;
using CalnoRix.ZalriVio.Performance;
using System;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paGpuRecordData : RecordData
    {
        public paGpuRecordData(paGpuRecord record) :
             base(record)
        {
        }
        /// <summary>
        /// The index is read through the generic getter as an int, not parsed from a string
        /// property.
        /// </summary>
        public int Index => this.GetPropertyValue<int>("GpuIndex");
        public string sName => GetStringProperty("GpuName");
        public string HostName => GetStringProperty("HostName");
        public string HostGuid => GetStringProperty("HostGuid");
        public string UUID => GetStringProperty("GpuUUID");
        public string DriverVersion => GetStringProperty("GpuDriverVersion");
        
        /// <summary>
        /// All temperature counters use keys ending in "C" and come back as plain floats. This
        /// class does no conversion or range check on them.
        /// </summary>
        public float CurrentTemperature => GetCounterValue("GpuCurrentTemperatureC");
        public float MaximumOperatingTemperatureC => GetCounterValue("GpuMaximumOperatingTemperatureC");
        public float SlowdownTemperatureC => GetCounterValue("GpuSlowdownTemperatureC");
        public float ShutdownTemperatureC => GetCounterValue("GpuShutdownTemperatureC");
        public float TargetTemperatureC => GetCounterValue("GpuTargetTemperatureC");

        public float Utilization => GetCounterValue("GpuUtilization");
        public float MemoryUtilization => GetCounterValue("GpuMemoryUtilization");     

        /// <summary>
        /// Total, free and used memory are three separate counter reads, and none is derived from
        /// the others.
        /// </summary>
        public float MemoryTotal => GetCounterValue("GpuMemoryTotal");
        public float MemoryFree => GetCounterValue("GpuMemoryFree");
        public float MemoryUsed => GetCounterValue("GpuMemoryUsed");

        public float PowerDraw => GetCounterValue("GpuPowerDraw");
        public float PowerLimit => GetCounterValue("GpuPowerLimit");

        public float ClocksGraphics => GetCounterValue("GpuClocksGraphics");
        public float ClocksSM => GetCounterValue("GpuClocksSM");
        public float ClocksMemory => GetCounterValue("GpuClocksMemory");
        public float ClocksVideo => GetCounterValue("GpuClocksVideo");

        /// <summary>
        /// The performance state is exposed as a float counter like the other metrics.
        /// </summary>
        public float PState => GetCounterValue("GpuPState");

        /// <summary>
        /// If the stored value is not a PerfData, including when it is null, the pattern match
        /// fails and the getter returns an empty string; otherwise it returns the PerfData's Tag.
        /// </summary>
        public string SchedulerPolicy => this.GetPropertyValue<PerfData>("GpuSchedulerPolicy") is PerfData policy ? policy.Tag : string.Empty;

    }
}
