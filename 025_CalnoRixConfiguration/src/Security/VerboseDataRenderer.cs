/*
 * Times the data renderer's work: each of the four overrides starts a stopwatch, calls the base
 * implementation unchanged, and adds the elapsed milliseconds to its own running total. Results
 * and exceptions pass through untouched, and a call that throws adds nothing to its total.
 */
using System.Diagnostics;
using CalnoRix.Configuration.Lib;

namespace CalnoRix.Configuration.Security
{
    /// <summary>
    /// An example to override data renderer. 
    /// This data renderer accumulates the methods timing.
    /// </summary>
    public class VerboseDataRenderer : InstanceEncryptionDataRederer
    {


        /// <summary>
        /// Per-instance totals in milliseconds that only ever grow; two parses of 1.5 ms and 0.5 ms
        /// leave this at 2.0.
        /// </summary>
        private double cumTime_SettingUnProtection;
        private double cumTime_CompressUnzip;
        private double cumTime_SettingProtection;
        private double cumTime_Compress;

        public VerboseDataRenderer(string instanceName) : base(instanceName)
        {}

        public override object ParseProtectedData(string cypher, bool comparable)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // If the base follows DefaultDataRenderer's path, it calls the OnProtectedDataReceived
            // override below, so that time also lands inside this total.
            object value = base.ParseProtectedData(cypher, comparable);
            sw.Stop();
            cumTime_SettingUnProtection += sw.Elapsed.TotalMilliseconds;
            return value;
        }

        protected override byte[] OnProtectedDataReceived(byte[] protectedBytes, bool comparable)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            byte[] ret = base.OnProtectedDataReceived(protectedBytes, comparable);
            sw.Stop();
            cumTime_CompressUnzip += sw.Elapsed.TotalMilliseconds;
            return ret;
        }

        /// <summary>
        /// OnPrepareForSubmission(string cypher)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string PrepareForSubmission(object data, bool comparable)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The OnBeforeDataSubmission timing nests inside this total in the same way.
            string ret = base.PrepareForSubmission(data, comparable);
            sw.Stop();
            cumTime_SettingProtection += sw.Elapsed.TotalMilliseconds;
            return ret;
        }

        protected override byte[] OnBeforeDataSubmission(byte[] contentBytes, bool comparable)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            byte[] ret = base.OnBeforeDataSubmission(contentBytes, comparable);
            sw.Stop();
            cumTime_Compress += sw.Elapsed.TotalMilliseconds;
            return ret;
        }
    }
}
