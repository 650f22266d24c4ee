/*
 * Collects Hyper-V host, VM, cluster datastore and virtual disk metrics by binding reader methods
 * to delegates once, then invoking them in parallel on each Collect call. The static constructor
 * scans four reader classes for instance methods marked with MarkerAttribute and stores a
 * MethodBinding per method in a per-class list. A reader either returns a single value, named
 * after the method minus its "Get" prefix, or fills several out parameters, each named after its
 * metric. Collect creates reader instances, runs every binding through InvokeSimpleReader or
 * InvokeMultiReader, and flattens per-entity results into concurrent dictionaries. Reader failures
 * go to the error callback and are stored as MissingValue.Error instead of aborting the pass.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using ZalriVio.Common.Metrics;
using Embedded;
using Microsoft.Win32;

namespace HyperVCollector
{
    public class Collector
    {
        /// <summary>
        /// Open-instance delegate shapes for readers that return results through out parameters:
        /// TIn is the reader instance and each T is one out slot. The static constructor finds
        /// these overloads by the "OutFunc`" name prefix, so seven out values is the maximum; more
        /// would need a new overload here and a matching case in InvokeMultiReader.
        /// </summary>
        public delegate void OutFunc<in TIn, T>(TIn input, out T value);

        public delegate void OutFunc<in TIn, T0, T1>(TIn input, out T0 value0, out T1 value1);

        public delegate void OutFunc<in TIn, T0, T1, T2>(TIn input, out T0 value0, out T1 value1, out T2 value2);

        public delegate void OutFunc<in TIn, T0, T1, T2, T3>(TIn input, out T0 value0, out T1 value1, out T2 value2, out T3 value3);

        public delegate void OutFunc<in TIn, T0, T1, T2, T3, T4>(TIn input, out T0 value0, out T1 value1,
            out T2 value2, out T3 value3, out T4 value4);

        public delegate void OutFunc<in TIn, T0, T1, T2, T3, T4, T5>(TIn input, out T0 value0, out T1 value1,
            out T2 value2, out T3 value3, out T4 value4, out T5 value5);

        public delegate void OutFunc<in TIn, T0, T1, T2, T3, T4, T5, T6>(TIn input, out T0 value0, out T1 value1,
            out T2 value2, out T3 value3, out T4 value4, out T5 value5, out T6 value6);

        /// <summary>
        /// Filled only by the static constructor and afterwards only read, including from the
        /// parallel loops in Collect.
        /// </summary>
        private static List<MethodBinding> hostMetricsReadMethods;
        private static List<MethodBinding> vmMetricsReadMethods;
        private static List<MethodBinding> datastoreMetricsReadMethods;
        private static List<MethodBinding> vdiskMetricsReadMethods;

        static Collector()
        {
            hostMetricsReadMethods = new List<MethodBinding>();
            vmMetricsReadMethods = new List<MethodBinding>();
            datastoreMetricsReadMethods = new List<MethodBinding>();
            vdiskMetricsReadMethods = new List<MethodBinding>();

            // Sorting by generic argument count puts the one-out shape at index 0, so a reader
            // with n out parameters uses index n - 1; for example, three outs select OutFunc<TIn,
            // T0, T1, T2>.
            var multiReaderTypes =
                typeof(Collector).GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(t => t.IsGenericType && t.Name.StartsWith("OutFunc`"))
                    .OrderBy(t => t.GetGenericArguments().Count())
                    .ToList();

            var metricsReaderTypes = new[]
            {
                typeof(HostMetricsReader), typeof(VMMetricsReader), typeof(DatastoreMetricsReader),
                typeof(VDiskMetricsReader)
            };

            foreach (var type in metricsReaderTypes)
            foreach (var method in type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                // Only methods carrying MarkerAttribute become readers; inherit is false, so the
                // attribute is looked up only on the method itself.
                var attributes = method.GetCustomAttributes(false);
                if (!attributes.Any(a => a is MarkerAttribute))
                    continue;

                var parameters = method.GetParameters().ToList();
                var parameterNames = parameters.Select(p => p.Name).ToList();

                var methodMetadata = new MethodBinding
                {
                    MethodName = method.Name,
                    ParameterNames = parameterNames
                };

                Delegate del;
                // The one-shape rule is enforced while the type initializes, so a badly shaped
                // reader makes the first use of Collector fail with a TypeInitializationException.
                if (method.ReturnType != typeof(void))
                {
                    if (parameters.Count > 0)
                        throw new Exception(
                            "A reader must have either a return value and no parameters, or out parameters and no return value");

                    // Binds the instance method as an open delegate whose first argument is the
                    // reader instance, letting one binding serve every reader object created in
                    // Collect.
                    del = Delegate.CreateDelegate(typeof(Func<,>).MakeGenericType(type, typeof(object)), method);
                }
                else
                {
                    if (parameters.Count == 0)
                        throw new Exception(
                            "A reader must have either a return value and no parameters, or out parameters and no return value");

                    // Builds the generic arguments as the reader type followed by one object per
                    // out parameter, e.g. two outs on VMMetricsReader give [VMMetricsReader,
                    // object, object]. Out parameters are passed by reference, so the reader's out
                    // types must match these object slots for CreateDelegate to bind.
                    var delegateGenericTypeArguments = new[] { type }.
                        Concat(Enumerable.Range(0, parameterNames.Count).Select(_ => typeof(object))).
                        ToArray();
                    // A reader with more than seven out parameters indexes past the end of
                    // multiReaderTypes and throws during type initialization.
                    del = Delegate.CreateDelegate(multiReaderTypes[parameterNames.Count - 1].MakeGenericType(delegateGenericTypeArguments), method);
                }

                methodMetadata.Delegate = del;

                // Each binding goes to the list matching its declaring reader class, and Collect
                // runs that list against that reader's instance.
                if (type == typeof(HostMetricsReader))
                    hostMetricsReadMethods.Add(methodMetadata);
                else if (type == typeof(VMMetricsReader))
                    vmMetricsReadMethods.Add(methodMetadata);
                else if (type == typeof(DatastoreMetricsReader))
                    datastoreMetricsReadMethods.Add(methodMetadata);
                else if (type == typeof(VDiskMetricsReader))
                    vdiskMetricsReadMethods.Add(methodMetadata);
            }
        }

        /// <summary>
        /// collectExchangeIPs is true only when the registry value exists and holds the integer 1.
        /// A missing value returns the default 0, and a missing key returns null; both give false.
        /// </summary>
        public Collector(string expectedCluster, Action<Exception> errorReporter)
        {
            this.expectedCluster = expectedCluster;
            this.errorReporter = errorReporter;
            this.collectExchangeIPs = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Agent\HyperVCollection", "CollectVMIPsUsingExchangeComponent", 0) is int collectValue && collectValue == 1;
        }


        /// <summary>
        /// Only a definite answer is cached: a positive query or an InvalidNamespace error, meaning
        /// the virtualization namespace is absent. Other WMI errors are rethrown uncached, so a
        /// later call queries again.
        /// </summary>
        public static bool IsHyperVHost()
        {
            if (isHyperVHostCached != null)
                return (bool)isHyperVHostCached;

            try
            {
                var isHyperv = WmiHelpers.QueryWmi(
                    $"select SystemName from Msvm_VirtualSystemManagementService where SystemName = '{Environment.MachineName}'",
                    @"root\virtualization\v2").Count() > 0;
                isHyperVHostCached = isHyperv;
                return isHyperv;
            }
            catch (ManagementException ex)
            {
                if (ex.ErrorCode == ManagementStatus.InvalidNamespace)
                {
                    isHyperVHostCached = false;
                    return false;
                }
                throw;
            }
        }

        public static string GetHostUUID()
        {
            // First throws when the query yields no rows.
            return WmiHelpers.GetPropertyValue<string>(WmiHelpers.QueryWmi("select UUID from Win32_ComputerSystemProduct", @"root\cimv2").First(), "UUID");
        }

        public static List<string> GetVMMetricNames()
        {
            return vmMetricsReadMethods.SelectMany(GetMetricNamesFromReadMethod).ToList();
        }

        public static List<string> GetDatastoreMetricNames()
        {
            return datastoreMetricsReadMethods.SelectMany(GetMetricNamesFromReadMethod).ToList();
        }

        public static List<string> GetVDiskMetricNames()
        {
            return vdiskMetricsReadMethods.SelectMany(GetMetricNamesFromReadMethod).ToList();
        }

        /// <summary>
        /// A single-value reader named "GetCpuUsage" yields "CpuUsage"; a multi reader yields its
        /// out parameter names, which are the same keys the invoke methods write.
        /// </summary>
        private static IEnumerable<string> GetMetricNamesFromReadMethod(MethodBinding m)
        {
            return m.ParameterNames.Count > 0 ? (IEnumerable<string>)m.ParameterNames : new[] { m.MethodName.Substring("Get".Length) };
        }


        /// <summary>
        /// The same PerfCounterCache and RateCalculator instances are handed to new readers on
        /// every call, because they are fields of this Collector. Datastore and virtual disk
        /// metrics are read only when isClustered is true; otherwise those four result properties
        /// are null.
        /// </summary>
        public CollectionResult Collect(bool isClustered)
        {
            var vmIPs = GetVMIPDictionary();
            var hostReader = new HostMetricsReader(perfCounterCache, rateCalculator, isClustered);
            var vmReader = new VMMetricsReader(perfCounterCache, vmIPs, collectExchangeIPs);

            var hostValues = new ConcurrentDictionary<string, object>();
            // Host readers write straight into the shared ConcurrentDictionary because different
            // bindings run on different threads.
            hostMetricsReadMethods.AsParallel().ForAll(m =>
            {
                if (m.ParameterNames.Count == 0)
                    InvokeSimpleReader(hostReader, m, hostValues);
                else
                    InvokeMultiReader(hostReader, m, hostValues);
            });

            var vmValues = new ConcurrentDictionary<VMMetric, object>();
            vmMetricsReadMethods.AsParallel().ForAll(m =>
            {
                // Each parallel lambda owns this dictionary, so it needs no locking; only the
                // merge below touches the shared vmValues.
                var resultValues = new Dictionary<string, object>();
                if (m.ParameterNames.Count == 0)
                    InvokeSimpleReader(vmReader, m, resultValues);
                else
                    InvokeMultiReader(vmReader, m, resultValues);

                foreach (var results in resultValues)
                {
                    var metricName = results.Key;

                    // VM readers must return an IDictionary of VM key to value per metric. Any
                    // other value, including MissingValue.Error from a failed reader, is skipped,
                    // so a failing VM reader leaves no entries. Example: metric "X" returning
                    // {"vmA": 5} stores vmValues[VMMetric("vmA", "X")] = 5. A key that is not a
                    // string becomes null through the as cast.
                    if (!(results.Value is IDictionary resultDictionary)) continue;

                    var enumerator = resultDictionary.GetEnumerator();
                    while (enumerator.MoveNext())
                        vmValues[new VMMetric(enumerator.Key as string, metricName)] = enumerator.Value;
                }
            });

            ConcurrentDictionary<DatastoreMetric, object> datastoreValues = null;
            ConcurrentDictionary<VDiskMetric, object> vdiskValues = null;
            Dictionary<string, string> datastores = null;
            Dictionary<string, string> vdisks = null;
            if (isClustered)
            {
                // Both lists are fetched fresh each call and are also returned, so callers can map
                // the keys used in the metric dictionaries.
                datastores = GetDatastoreList();
                vdisks = GetVDiskList();
                var datastoreReader = new DatastoreMetricsReader(perfCounterCache, datastores);
                var vdiskReader = new VDiskMetricsReader(perfCounterCache, vdisks);
                datastoreValues = new ConcurrentDictionary<DatastoreMetric, object>();
                datastoreMetricsReadMethods.AsParallel().ForAll(m =>
                {
                    var resultValues = new Dictionary<string, object>();
                    if (m.ParameterNames.Count == 0)
                        InvokeSimpleReader(datastoreReader, m, resultValues);
                    else
                        InvokeMultiReader(datastoreReader, m, resultValues);

                    foreach (var results in resultValues)
                    {

                        var metricName = results.Key;
                        // Same flattening as for VMs: entity key from the reader's dictionary plus
                        // the metric name form the composite key.
                        if (!(results.Value is IDictionary resultDictionary)) continue;

                        var enumerator = resultDictionary.GetEnumerator();
                        while (enumerator.MoveNext())
                            datastoreValues[new DatastoreMetric(enumerator.Key as string, metricName)] = enumerator.Value;
                    }
                });

                vdiskValues = new ConcurrentDictionary<VDiskMetric, object>();
                vdiskMetricsReadMethods.AsParallel().ForAll(m =>
                {
                    var resultValues = new Dictionary<string, object>();
                    if (m.ParameterNames.Count == 0)
                        InvokeSimpleReader(vdiskReader, m, resultValues);
                    else
                        InvokeMultiReader(vdiskReader, m, resultValues);

                    foreach (var results in resultValues)
                    {

                        var metricName = results.Key;
                        // As above, a virtual disk reader that failed or returned a non-dictionary
                        // value contributes no entries.
                        if (!(results.Value is IDictionary resultDictionary)) continue;

                        var enumerator = resultDictionary.GetEnumerator();
                        while (enumerator.MoveNext())
                            vdiskValues[new VDiskMetric(enumerator.Key as string, metricName)] = enumerator.Value;
                    }
                });
            }

            return new CollectionResult
            {
                HostValues = hostValues,
                VMs = vmIPs,
                VMValues = vmValues,
                Datastores = datastores,
                DatastoreValues = datastoreValues,
                VDisks = vdisks,
                VDiskValues = vdiskValues,
            };
        }

        /// <summary>
        /// Returns null on a machine that is not clustered: an empty result, a missing or
        /// uninitialized cluster namespace, or one WinMgmt COM error code. Every other failure is
        /// rethrown.
        /// </summary>
        public static string GetCluster()
        {
            try
            {
                var wqlCluster =
                    WmiHelpers.QueryWmi("Select Name from MSCluster_Cluster", @"root\MSCluster")
                        .FirstOrDefault();
                return wqlCluster == null ? null : WmiHelpers.GetPropertyValue<string>(wqlCluster, "Name");
            }
            catch (ManagementException e)
            {
                if (e.ErrorCode == ManagementStatus.InvalidNamespace || e.ErrorCode == ManagementStatus.InitializationFailure)
                    return null;

                throw;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                if (e.Source == "WinMgmt")
                {
                    // Only this error code from the WinMgmt source is treated as no cluster; the
                    // same code from another source is rethrown.
                    if (e.ErrorCode == -2147023143)
                        return null;
                }

                throw;
            }
        }

        private Dictionary<string, string> GetVMIPDictionary()
        {
            // Keeps only VMs passing the caption filter with ReplicationMode 0 or 1, mapping Name
            // to ElementName. ToDictionary throws if two rows share a Name under the
            // case-insensitive comparer, which would fail the whole Collect call.
            var wqlVMs = WmiHelpers.QueryWmi("select Name, ElementName from Msvm_ComputerSystem where " + WmiHelpers.BuildCaptionFilter() + " and (ReplicationMode = 0 or ReplicationMode = 1)", @"root\virtualization\v2");
            return wqlVMs.ToDictionary(reor => WmiHelpers.GetPropertyValue<string>(reor, "Name"),
                reor => WmiHelpers.GetPropertyValue<string>(reor, "ElementName"), StringComparer.OrdinalIgnoreCase);
        }

        private Dictionary<string, string> GetDatastoreList()
        {
            // Maps cluster shared volume resource ids to their display names; these ids are the
            // keys datastore readers receive.
            var wqlVMs = WmiHelpers.QueryWmi("SELECT id , Name FROM MSCluster_Resource WHERE IsClusterSharedVolume=True", @"root\MSCluster");
            return wqlVMs.ToDictionary(reor => WmiHelpers.GetPropertyValue<string>(reor, "id"),
                reor => WmiHelpers.GetPropertyValue<string>(reor, "Name"), StringComparer.OrdinalIgnoreCase);
        }

        private Dictionary<string, string> GetVDiskList()
        {
            var wqlVMs = WmiHelpers.QueryWmi("SELECT InstanceID , HostResource FROM Msvm_StorageAllocationSettingData WHERE Caption='Hard Disk Image'", @"root\virtualization\v2");
            // Only the first HostResource entry is kept as the disk's path, and an empty array
            // gives null.
            return wqlVMs.ToDictionary(reor => WmiHelpers.GetPropertyValue<string>(reor, "InstanceID"),
                reor => WmiHelpers.GetPropertyValue<string[]>(reor, "HostResource").FirstOrDefault(), StringComparer.OrdinalIgnoreCase);
        }

        public static List<string> GetHosts()
        {
            var wqlVMs = WmiHelpers.QueryWmi("Select Name from MSCluster_Node", @"root\MSCluster");
            return wqlVMs.Select(reor => WmiHelpers.GetPropertyValue<string>(reor, "Name")).ToList();
        }

        /// <summary>
        /// The metric name drops the first three characters regardless of what they are, so a
        /// method named "GetMemory" is stored as "Memory".
        /// </summary>
        private void InvokeSimpleReader<TArg>(TArg arg, MethodBinding m, IDictionary<string, object> results)
        {
            var metricName = m.MethodName.Substring("Get".Length);
            object metricValue;
            try
            {
                var simpleReader = (Func<TArg, object>)m.Delegate;
                metricValue = simpleReader(arg);
            }
            catch (Exception e)
            {
                // The failure is reported and recorded as MissingValue.Error, so one failing
                // reader does not stop the others in the parallel loop.
                errorReporter(new Exception("An error occurred while reading " + metricName, e));
                metricValue = MissingValue.Error;
            }

            results[metricName] = metricValue;
        }

        private void InvokeMultiReader<TClass>(TClass instance, MethodBinding m, IDictionary<string, object> results)
        {
            // Out values land here first and are copied to results only after the call succeeds,
            // so a throw never leaves a partial set.
            var values = new object[m.ParameterNames.Count];
            try
            {
                switch (m.ParameterNames.Count)
                {
                    case 1: ((OutFunc<TClass, object>)m.Delegate)(instance, out values[0]); break;
                    case 2: ((OutFunc<TClass, object, object>)m.Delegate)(instance, out values[0], out values[1]); break;
                    case 3: ((OutFunc<TClass, object, object, object>)m.Delegate)(instance, out values[0], out values[1], out values[2]); break;
                    case 4: ((OutFunc<TClass, object, object, object, object>)m.Delegate)(instance, out values[0], out values[1], out values[2], out values[3]); break;
                    case 5: ((OutFunc<TClass, object, object, object, object, object>)m.Delegate)(instance, out values[0], out values[1], out values[2], out values[3], out values[4]); break;
                    case 6: ((OutFunc<TClass, object, object, object, object, object, object>)m.Delegate)(instance, out values[0], out values[1], out values[2], out values[3], out values[4], out values[5]); break;
                    case 7: ((OutFunc<TClass, object, object, object, object, object, object, object>)m.Delegate)(instance, out values[0], out values[1], out values[2], out values[3], out values[4], out values[5], out values[6]); break;
                    // Zero outs never reach here, because Collect sends those bindings to
                    // InvokeSimpleReader, and the static constructor already rejects more than
                    // seven.
                    default: throw new NotSupportedException();
                }

                for (var i = 0; i < m.ParameterNames.Count; i++)
                    results[m.ParameterNames[i]] = values[i];
            }
            catch (Exception e)
            {
                errorReporter(new Exception("An error occurred while invoking multi reader " + m.MethodName, e));
                // On failure every metric this reader supplies is marked MissingValue.Error,
                // keeping the metric set the same as on success.
                for (var i = 0; i < m.ParameterNames.Count; i++)
                    results[m.ParameterNames[i]] = MissingValue.Error;
            }
        }

        /// <summary>
        /// Created once per Collector and shared by every reader built in Collect, so their state
        /// carries over between collections.
        /// </summary>
        private PerfCounterCache perfCounterCache = new PerfCounterCache();
        private RateCalculator rateCalculator = new RateCalculator();
        /// <summary>
        /// Static, so the Hyper-V host check is shared by all Collector instances in the process.
        /// </summary>
        private static bool? isHyperVHostCached;
        private Action<Exception> errorReporter;
        private bool collectExchangeIPs;

        private string expectedCluster;
    }
}
