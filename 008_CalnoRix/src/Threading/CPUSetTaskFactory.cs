/*
 * Builds task runners whose work runs on a chosen set of CPU cores. When the public constructor
 * runs, pool definitions are read from subkeys of a machine-wide registry key, turned into bit
 * masks with a counted number of cores, and stored by pool name. GetTaskRunner looks up a pool
 * name. A hit yields a CPUSetTaskRunner for that mask; a miss yields either a fixed four-core
 * runner or a CurrentThreadTaskRunner that leaves affinity alone.
 */
using Microsoft.Win32;
using CalnoRix.Services;
using System;
using System.Collections.Generic;

namespace CalnoRix.Threading
{
    public class CPUSetTaskFactory : ICPUSetTaskFactory
    {
        /// <summary>
        /// Bit mask of permitted cores plus how many of them count, where bit i stands for core i.
        /// </summary>
        private class CPUMask
        {
            public CPUMask(int mask, int totalCores)
            {
                Mask = mask;

                int cores = 0;

                // Only bits below totalCores are counted: for mask 0x13 on a 4-core machine bits 0
                // and 1 count, so Cores is 2 while Mask stays 0x13.
                for (int i = 0; i < totalCores; ++i)
                {
                    if ((mask & (1 << i)) != 0)
                    {
                        ++cores;
                    }
                }

                // A mask with no usable core is rejected here; GetCoreMask turns this throw into
                // null so the pool is skipped.
                if (cores == 0) throw new ArgumentException();

                Cores = cores;
            }

            public string Key { get; set; }

            public int Mask { get; private set; }

            public int Cores { get; private set; }
        }

        private const string KeyPath = "SOFTWARE\\CalnoRix\\ZalriVio\\CPUSet";

        private int m_totalCores;

        /// <summary>Dictionary that maps pool names to CPU masks.</summary>
        private Dictionary<String, CPUMask> m_dictionary = new Dictionary<string, CPUMask>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Constructor</summary>
        public CPUSetTaskFactory() : this(true)
        {
        }

        private CPUSetTaskFactory(bool initialize)
        {
            m_totalCores = Environment.ProcessorCount;

            if (initialize) Initialize();
        }

        /// <summary>
        /// Built without reading the registry, so its dictionary stays empty and every lookup
        /// through it takes the default path in GetTaskRunner.
        /// </summary>
        private static readonly CPUSetTaskFactory instance = new CPUSetTaskFactory(false);

        public static ICPUSetTaskFactory Factory
        {
            get
            {
                // A registered service takes precedence over the shared instance.
                return ServiceDirector.TryGetService<ICPUSetTaskFactory>() ?? instance;
            }
        }

        private void Initialize()
        {
            // Any exception ends the scan; pools stored before it stay in the dictionary and the
            // factory remains usable.
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath, false))
                {
                    if (key != null)
                    {
                        foreach (string pool in key.GetSubKeyNames())
                        {
                            using (RegistryKey subkey = key.OpenSubKey(pool, false))
                            {
                                CPUMask cpuMask = GetCoreMask(subkey);

                                if (cpuMask != null)
                                {
                                    cpuMask.Key = pool;

                                    m_dictionary[cpuMask.Key] = cpuMask;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private CPUMask GetCoreMask(RegistryKey key)
        {
            // This read sits outside the try below, so a failure here reaches the catch in
            // Initialize and ends the whole scan rather than skipping just this pool.
            object maskValue = key.GetValue("mask", null);

            try
            {
                // A "mask" value takes precedence; "cores" is read only when "mask" is absent.
                if (maskValue == null)
                {
                    maskValue = key.GetValue("cores", null);

                    if (maskValue == null) return null;

                    // For "cores" = "0,2" the mask becomes 1 | 4 = 5; entries that fail to parse
                    // or are not below ProcessorCount are skipped.
                    string[] cores = Convert.ToString(maskValue).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int mask = 0;
                    int maxCore = Environment.ProcessorCount;

                    foreach (string core in cores)
                    {
                        int coreAsInt;

                        if (int.TryParse(core, out coreAsInt) && (coreAsInt < maxCore))
                        {
                            mask |= (1 << coreAsInt);
                        }
                    }

                    if (mask == 0) return null;

                    maskValue = mask;
                }

                // Convert.ToInt32 throws for a value that is not numeric, and the catch turns that
                // into null.
                return new CPUMask(Convert.ToInt32(maskValue), m_totalCores);
            }
            catch (Exception)
            {
                return null;
            }

        }

        public ITaskRunner GetTaskRunner(string key, bool optimizeDefaultCoreUsage)
        {
            CPUMask coreMask;

            // Unknown pool names fall back to a default runner.
            if (!m_dictionary.TryGetValue(key, out coreMask))
            {
                // Mask 15 sets bits 0 to 3, and the runner reports 4 cores.
                if ((optimizeDefaultCoreUsage) && (m_totalCores >= 4))
                    return new CPUSetTaskRunner(15, 4); // Core 1, 2, 3, 4
                return new CurrentThreadTaskRunner(m_totalCores);
            }

            return new CPUSetTaskRunner(coreMask.Mask, coreMask.Cores);
        }
    }
}
