/*
 * Runs the delegate directly on the calling thread without touching processor affinity, and
 * reports whatever core count it was given.
 */
using Microsoft.Win32;
using System;

namespace CalnoRix.Threading
{
    public class CurrentThreadTaskRunner : ITaskRunner
    {
        private int m_totalCores;

        /// <summary>
        /// totalCores is stored as given, without any check.
        /// </summary>
        public CurrentThreadTaskRunner(int totalCores)
        {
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
            action();
        }

        public TResult Run<TResult>(Func<TResult> func)
        {
            return func();
        }
    }
}
