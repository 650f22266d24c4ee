/*
 * Each machine's group of application instances is reduced to a usage record holding its instance
 * count, its number of distinct application ids and its distinct non-null application names, and
 * that record can then be copied onto a machine model. The selector and filter delegates are
 * created on first use, stored in fields of the cache and reused on later calls. The struct below
 * holds the state that an async operation producing a snapshot carries across its awaits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObviNex.API.Model;

namespace Monitoring {
    internal partial class SnapshotCollector {
        private sealed partial class DelegateCache {
            internal MachineUsage<string, int, int, System.Collections.Generic.List<string>> BuildMachineLoad(System.Linq.IGrouping<string, Cloud.Obrotro.Monitor.Model.ApplicationInstance> machineGroup)
            {
                var machineId = machineGroup.Key;
                // Count() enumerates the whole group, so this is every instance on the machine,
                // including those without an application.
                var instanceCount = machineGroup.Count();
                // The delegate is built once from the Instance method and cached in the field, so
                // later groups reuse it instead of allocating a new one.
                var applicationIdSelector = ApplicationIdSelector ?? (ApplicationIdSelector = new System.Func<Cloud.Obrotro.Monitor.Model.ApplicationInstance, System.Nullable<System.Guid>>(Instance.GetApplicationId));
                var applicationIds = machineGroup.Select(applicationIdSelector);
                var distinctApplicationIds = applicationIds.Distinct();
                var hasApplicationIdFilter = HasApplicationIdFilter ?? (HasApplicationIdFilter = new System.Func<System.Nullable<System.Guid>, bool>(Instance.HasApplicationId));
                // Distinct runs before the filter, so any number of missing ids collapses into one
                // null entry that is then not counted; ids {A, A, null, B} give distinct {A, null,
                // B} and a count of 2.
                var applicationCount = distinctApplicationIds.Count(hasApplicationIdFilter);
                var applicationNameSelector = ApplicationInstanceSortKey ?? (ApplicationInstanceSortKey = new System.Func<Cloud.Obrotro.Monitor.Model.ApplicationInstance, string>(Instance.GetApplicationName));
                var applicationNames = machineGroup.Select(applicationNameSelector);
                var distinctApplicationNames = applicationNames.Distinct();
                var nonNullNameFilter = NonNullNameFilter ?? (NonNullNameFilter = new System.Func<string, bool>(Instance.IsNotNull));
                // ToList runs the query once, so the record holds a fixed list; names {"x", "x",
                // null} become ["x"].
                var namesOfAppsInUse = distinctApplicationNames.Where(nonNullNameFilter).ToList();
                return new MachineUsage<string, int, int, List<string>>(machineId, instanceCount, applicationCount, namesOfAppsInUse);
            }

            internal System.Nullable<System.Guid> GetApplicationId(Cloud.Obrotro.Monitor.Model.ApplicationInstance applicationInstance)
            {
                return applicationInstance.ApplicationId;
            }

            internal bool HasApplicationId(System.Nullable<System.Guid> applicationId)
            {
                return applicationId.HasValue;
            }

            internal string GetApplicationName(Cloud.Obrotro.Monitor.Model.ApplicationInstance applicationInstance)
            {
                // An instance without an Application yields a null name, which the non-null filter
                // in BuildMachineLoad then drops.
                var application = applicationInstance.Application;
                string result;
                if (application == null)
                {
                    result = null;
                }
                else
                {
                    result = application.Name;
                }

                return result;
            }

            internal bool IsNotNull(string name)
            {
                return name != null;
            }

            internal string GetMachineId(MachineUsage<string, int, int, System.Collections.Generic.List<string>> machineUsage)
            {
                return machineUsage.MachineId;
            }

            /// <summary>
            /// The machine's three values are overwritten, not added to, and NamesOfAppsInUse
            /// receives the same list reference held by the usage record.
            /// </summary>
            internal void ApplyLoadToMachine(MachineUsage<string, int, int, System.Collections.Generic.List<string>> machineUsage, Cloud.Obrotro.Monitor.Model.Machine machine)
            {
                machine.AppInstanceCount = machineUsage.InstanceCount;
                machine.ApplicationCount = machineUsage.ApplicationCount;
                machine.NamesOfAppsInUse = machineUsage.NamesOfAppsInUse;
            }

            internal string GetResourceName(ObviNex.API.Model.ResourceLocation resourceLocation)
            {
                return resourceLocation.name;
            }
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private partial struct SnapshotStateMachine : System.Runtime.CompilerServices.IAsyncStateMachine {
            /// <summary>
            /// Integer position that records where the async operation resumes after an await
            /// completes.
            /// </summary>
            public int State;
            public System.Runtime.CompilerServices.AsyncTaskMethodBuilder<ObviNex.API.ObviNexSnapshot> Builder;
            public SnapshotCollector Aggregator;
            public ObviNex.API.MonitorData.DataCollectedEventArgs<ObviNex.API.MonitorSnapshot> CollectedData;
            /// <summary>
            /// Private fields keep locals alive across awaits, since the struct's fields are what
            /// survive each suspension.
            /// </summary>
            private SnapshotCollector.CollectionClosure snapshotContext;
            private ObviNex.API.MonitorSnapshot monitorSnapshot;
            private System.Runtime.CompilerServices.TaskAwaiter awaiter;
            /// <summary>
            /// The awaiter for the step that yields delivery groups keyed by string.
            /// </summary>
            private System.Runtime.CompilerServices.TaskAwaiter<System.Collections.Generic.Dictionary<string, ObviNex.API.Model.DeliveryGroup>> deliveryGroupsAwaiter;
        }
    }
}
