using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CalnoRix.Threading
{
    /// <summary>
    /// The processor time the calling thread has used so far, and the clock's time; two samples
    /// taken on one thread subtract to the time it used, and the time that passed, in between.
    /// </summary>
    public struct ThreadTimes
    {
        public TimeSpan KernelTime;
        public TimeSpan UserTime;
        public TimeSpan TimeElapsed;

        public TimeSpan TotalCPUTime => KernelTime + UserTime;

        public static ThreadTimes Current
        {
            get
            {
                var elapsed = TimeSpan.FromTicks((long)(Stopwatch.GetTimestamp() * (double)TimeSpan.TicksPerSecond / Stopwatch.Frequency));
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    GetThreadTimes(GetCurrentThread(), out long creation, out long exit, out long kernel, out long user);
                    return new ThreadTimes { KernelTime = TimeSpan.FromTicks(kernel), UserTime = TimeSpan.FromTicks(user), TimeElapsed = elapsed };
                }

                // CLOCK_THREAD_CPUTIME_ID gives user and kernel time together.
                clock_gettime(3, out Timespec ts);
                return new ThreadTimes { UserTime = TimeSpan.FromTicks(ts.tv_sec * TimeSpan.TicksPerSecond + ts.tv_nsec / 100), TimeElapsed = elapsed };
            }
        }

        public static ThreadTimes operator -(ThreadTimes a, ThreadTimes b)
        {
            return new ThreadTimes { KernelTime = a.KernelTime - b.KernelTime, UserTime = a.UserTime - b.UserTime, TimeElapsed = a.TimeElapsed - b.TimeElapsed };
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Timespec
        {
            public long tv_sec;
            public long tv_nsec;
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        private static extern bool GetThreadTimes(IntPtr thread, out long creation, out long exit, out long kernel, out long user);

        [DllImport("libc")]
        private static extern int clock_gettime(int clockId, out Timespec time);
    }
}
