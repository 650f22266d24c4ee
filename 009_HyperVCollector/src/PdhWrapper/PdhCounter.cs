using System;
using System.Runtime.InteropServices;

namespace PdhWrapper
{
    /// <summary>
    /// One performance counter read through the Performance Data Helper (pdh.dll): its own query
    /// with a single counter, collected and formatted as a double on each GetValue.
    /// </summary>
    public class PdhCounter : IDisposable
    {
        private const uint PDH_FMT_DOUBLE = 0x00000200;
        private const uint PDH_FMT_NOCAP100 = 0x00008000;

        private IntPtr query;
        private IntPtr counter;

        public PdhCounter(string category, string counter, string instance)
        {
            var path = string.IsNullOrEmpty(instance)
                ? string.Format(@"\{0}\{1}", category, counter)
                : string.Format(@"\{0}({1})\{2}", category, instance, counter);
            Check(PdhOpenQuery(null, IntPtr.Zero, out query), "PdhOpenQuery");
            Check(PdhAddCounter(query, path, IntPtr.Zero, out this.counter), "PdhAddCounter " + path);
        }

        /// <summary>
        /// Rate counters need two collections: the first value after creation is 0 or wrong.
        /// </summary>
        public double GetValue()
        {
            Check(PdhCollectQueryData(query), "PdhCollectQueryData");
            PDH_FMT_COUNTERVALUE value;
            Check(PdhGetFormattedCounterValue(counter, PDH_FMT_DOUBLE | PDH_FMT_NOCAP100, IntPtr.Zero, out value), "PdhGetFormattedCounterValue");
            return value.doubleValue;
        }

        public void Dispose()
        {
            if (query != IntPtr.Zero)
            {
                PdhCloseQuery(query);
                query = IntPtr.Zero;
            }
        }

        private static void Check(uint status, string call)
        {
            if (status != 0)
                throw new InvalidOperationException(string.Format("{0} failed with 0x{1:X8}", call, status));
        }

        [StructLayout(LayoutKind.Explicit)]
        private struct PDH_FMT_COUNTERVALUE
        {
            [FieldOffset(0)] public uint CStatus;
            [FieldOffset(8)] public double doubleValue;
        }

        [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
        private static extern uint PdhOpenQuery(string dataSource, IntPtr userData, out IntPtr query);

        [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
        private static extern uint PdhAddCounter(IntPtr query, string counterPath, IntPtr userData, out IntPtr counter);

        [DllImport("pdh.dll")]
        private static extern uint PdhCollectQueryData(IntPtr query);

        [DllImport("pdh.dll")]
        private static extern uint PdhGetFormattedCounterValue(IntPtr counter, uint format, IntPtr type, out PDH_FMT_COUNTERVALUE value);

        [DllImport("pdh.dll")]
        private static extern uint PdhCloseQuery(IntPtr query);
    }
}
