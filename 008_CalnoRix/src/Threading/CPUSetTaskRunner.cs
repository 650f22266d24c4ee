/*
 * Runs a delegate on the calling thread with that thread's processor affinity narrowed to a bit
 * mask for the length of the call, then puts the previous affinity back. TotalCores is only
 * reported to callers; the mask alone decides which cores are used.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CalnoRix.Threading
{
    public class CPUSetTaskRunner : ITaskRunner
    {
        private int m_mask = 0;
        private int m_totalCores;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        private static extern IntPtr SetThreadAffinityMask(IntPtr handle, IntPtr mask);

        public CPUSetTaskRunner(int mask, int totalCores)
        {
            m_mask = mask;
            TotalCores = totalCores;
        }

        public int TotalCores
        {
            get
            {
                return m_totalCores;
            }
            private set
            {
                m_totalCores = value;
            }
        }

        public void Run(Action action)
        {
            IntPtr currentHandle = IntPtr.Zero;
            IntPtr oldMask = IntPtr.Zero;

            try
            {
                // Pins the managed thread to its current OS thread, so the mask set and restored
                // below apply to the same OS thread the delegate runs on.
                Thread.BeginThreadAffinity();

                currentHandle = GetCurrentThread();
                // SetThreadAffinityMask returns the thread's previous mask, which is kept for the
                // restore.
                oldMask = SetThreadAffinityMask(currentHandle, new IntPtr(m_mask));

                try
                {
                    action();
                }
                finally
                {
                    // Runs in finally so the old affinity comes back even when the delegate
                    // throws; the returned value is not checked.
                    IntPtr restoreResult = SetThreadAffinityMask(currentHandle, oldMask);
                }
            }
            finally
            {
                // Paired with BeginThreadAffinity on every path, including a throw from the native
                // calls.
                Thread.EndThreadAffinity();
            }
        }

        /// <summary>
        /// Same steps as Run(Action), returning the delegate's result after the affinity has been
        /// restored.
        /// </summary>
        public TResult Run<TResult>(Func<TResult> func)
        {
            IntPtr currentHandle = IntPtr.Zero;
            IntPtr oldMask = IntPtr.Zero;

            try
            {
                Thread.BeginThreadAffinity();

                currentHandle = GetCurrentThread();
                oldMask = SetThreadAffinityMask(currentHandle, new IntPtr(m_mask));


                try
                {
                    return func();
                }
                finally
                {
                    IntPtr restoreResult = SetThreadAffinityMask(currentHandle, oldMask);
                }
            }
            finally
            {
                Thread.EndThreadAffinity();
            }
        }
    }
}
