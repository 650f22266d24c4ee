/*
 * Holds summed process metrics for machines: CPU, page faults, private bytes and working set with
 * its minimum and maximum, read and write IOPS, application load times, and counts of machines,
 * processes and sessions, together with an account SID and OU. It holds values only and has no
 * aggregation logic of its own.
 */
using CalnoRix.XYGraph;
using System.Collections.Generic;
using System.Security.Cryptography;
using CalnoRix.Interfaces;
using System.Runtime.Serialization.Formatters.Binary;
using CalnoRix.General;
using CUCrypt;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Records
{
	public class paMachineProcSum
	{
        public paMachineProcSum()
        {
            // MinWorkingSet starts at float.MaxValue rather than 0, so any real working-set value
            // is smaller; MaxWorkingSet keeps the default 0.
            MinWorkingSet = float.MaxValue;
        }

        public float CPU            { get; set; }
        public float PageFaultPerSec{ get; set; }
        public float PrivateBytes   { get; set; }
        public float WorkingSet     { get; set; }
        public int NumOfMachines    { get; set; }
        public int NumOfProcesses   { get; set; }
        public int NumOfSessions    { get; set; }
        public float MinWorkingSet  { get; set; }
        public float MaxWorkingSet  { get; set; }
        public float IopsRead       { get; set; }
        public float IopsWrite      { get; set; }
        /// <summary>
        /// Load time is kept as a total with its sample count rather than as an average.
        /// </summary>
        public float TotalAppLoadTime { get; set; }
        public int AppLoadTimeSampleCount { get; set; }
        public int AppLoadTimeErrorCount  { get; set; }
        public string AccountSid    { get; set; }
        public string UserADOU      { get; set; }
        /// <summary>
        /// Both lists are created with the object and are get-only, so callers can add to them but
        /// cannot replace them.
        /// </summary>
        public List<string> XDSessionsKey { get; } = new List<string>();
        public List<string> XDComputersId { get; } = new List<string>();
	}
}
