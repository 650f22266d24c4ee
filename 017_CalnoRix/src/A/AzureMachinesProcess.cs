/*
 * Collects Azure Virtual Desktop machine records from the records database, fills in each one's
 * host pool name and resource group location, and keeps only machines whose connection ID equals
 * the configured extension object ID. GetResult drives the flow: GetAzureMachines queries and
 * filters, ProjectPaths pairs each machine with two paths from _pathProjector, exclusions are
 * tested on the first path, and the survivors become MachineDetails through YPB.P. The returned
 * GBB also flags the case where machines existed but exclusions removed every one.
 */
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal class AzureMachinesProcess : IPB<GBB>
    {
        private readonly PPB _logger;

        private readonly IRecordsDB _recordsDb;

        private readonly ABB _context;

        private readonly VPB _pathProjector;

        public AzureMachinesProcess(ABB context, IRecordsDB recordsDb)
        {
            // The tag is supplied as a delegate, so GetExtensionNameTag reads ExtensionName from
            // _context each time it is invoked, not once here.
            _logger = new BPB(LJB.P, MJB.P, new Func<KeyValuePair<string, string>>[1]
            {
                new Func<KeyValuePair<string, string>>(GetExtensionNameTag)
            });
            _recordsDb = recordsDb;
            _context = context;
            _pathProjector = new VPB(_context.OrgName);
        }

        public GBB GetResult()
        {
            List<AzureMachineDetails> machines = GetAzureMachines();
            // This count is taken after GetAzureMachines has dropped other connections' machines
            // and those with unmatched host pools, so the exclusion flag compares against this
            // extension's machines only.
            int machineCount = machines.Count;
            _logger.Z(string.Format("Machines before exclusion : {0}", machines.Count));
            // Exclusion is decided on Item2 of each tuple, the path from _pathProjector.P; Item3
            // is only carried through to YPB.P.
            List<MachineDetails> remaining = machines.Select(ProjectPaths).Where(IsEntryNotExcluded).Select(entry => YPB.P(entry.Item1, entry.Item2, entry.Item3)).ToList();
            _logger.Z(string.Format("Machines after exclusion : {0}", remaining.Count));
            // AllMachinesExcluded is true only when machines were found and none survived: 3 found
            // and 0 left gives true, while 0 found gives false.
            return new GBB()
            {
                MachineDetailsRecords = remaining,
                AllMachinesExcluded = machineCount > 0 && remaining.Count == 0
            };
        }

        private List<AzureMachineDetails> GetAzureMachines()
        {
            IEnumerable<paAvdHostPoolRecord> hostPoolRecords = Enumerable.OfType<paAvdHostPoolRecord>((IEnumerable)_recordsDb.Query(new ResourceDescriptor()
            {
                ResourceName = "AvdHostPools",
                QueryType = RecordsDBQueryType.Records
            }));
            // ToDictionary throws ArgumentException if two host pool records share an ID.
            Dictionary<string, paAvdHostPoolRecord> hostPoolsById = hostPoolRecords.ToDictionary(hostPool => hostPool.ID);
            IEnumerable<paAzureMachineRecord> machineRecords = Enumerable.OfType<paAzureMachineRecord>((IEnumerable)_recordsDb.Query(new ResourceDescriptor()
            {
                ResourceName = "AzureComputer",
                QueryType = RecordsDBQueryType.Records
            }));
            // Only AVD machines pass, so IsAvdMachine is true on every AzureMachineDetails built
            // below.
            List<paAzureMachineRecord> avdMachineRecords = machineRecords.Where(machine => machine.IsAvdMachine).ToList();
            List<AzureMachineDetails> machines = new List<AzureMachineDetails>();
            foreach (paAzureMachineRecord machine in avdMachineRecords)
            {
                string hostPoolName = string.Empty;
                string location;
                // A machine with no host pool GUID is kept with an empty host pool name; only a
                // GUID that is present but unmatched makes the machine be skipped.
                if (!System.Extensions.IsNullOrEmpty(machine.AvdHostPoolGuid))
                {
                    paAvdHostPoolRecord hostPool;
                    if (hostPoolsById.TryGetValue(machine.AvdHostPoolGuid, out hostPool))
                        hostPoolName = Convert.ToString(((CalnoRix.Collections.SynchronizedDictionary<string, CalnoRix.ZalriVio.Schema.Properties.RecordProperty>)hostPool.Properties)["Name"].Value);
                    else
                    {
                        _logger.N("Skipping machine '" + machine.NameColumn + "': AVD Host Pool with GUID '" + machine.AvdHostPoolGuid + "' was not found. The machine will not be synced until the host pool data is available.");
                        continue;
                    }
                }

                location = Convert.ToString(((CalnoRix.Collections.SynchronizedDictionary<string, CalnoRix.ZalriVio.Schema.Properties.RecordProperty>)machine.Parent.Properties)["AzureLocation"].Value);
                machines.Add(new AzureMachineDetails()
                {
                    MachineName = machine.NameColumn,
                    SessionHostFullId = machine.AvdSessionHostFullId,
                    SubscriptionName = machine.Connection.FolderKey,
                    ResourceGroupName = machine.Parent.FolderKey,
                    FolderPath = machine.sFolderPath,
                    ResourceGroupLocation = location,
                    IsAvdMachine = machine.IsAvdMachine,
                    AvdHostPoolGuid = machine.AvdHostPoolGuid,
                    AvdHostPoolName = hostPoolName,
                    ConnectionName = machine.Connection.sName,
                    InternalDomainNameSuffix = machine.AZVMInternalDomainNameSuffix,
                    ParentConnectionId = machine.Connection.ID
                });
            }

            // Logging runs before the extension filter, so the count and per-machine lines include
            // machines from every connection.
            LogMachines(machines);
            return machines.Where(BelongsToExtension).ToList();
        }

        private bool IsNotExcluded(string path)
        {
            // With no exclusions Any returns false and every path passes.
            return !_context.ExtensionConfig.Exclusions.Any(exclusion => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(path, exclusion));
        }

        private bool BelongsToExtension(AzureMachineDetails machine)
        {
            // string.Equals compares ordinally and case-sensitively, so the connection ID must
            // match ExtensionObjectId exactly.
            return string.Equals(machine.ParentConnectionId, _context.ExtensionConfig.ExtensionObjectId);
        }

        private void LogMachines(IEnumerable<AzureMachineDetails> machines)
        {
            _logger.I("Pulled " + machines.Count() + " machine records from Azure environments");
            System.Collections.Generic.ListExtensions.ForEach<string>(machines.Select(machine => "Machine name: " + machine.MachineName + ", Machine path: '" + machine.FolderPath + "', Subscription name: " + machine.SubscriptionName), new Action<string>(_logger.Z));
        }

        private KeyValuePair<string, string> GetExtensionNameTag()
        {
            return new KeyValuePair<string, string>(LJB.OJB.J, _context.ExtensionConfig.ExtensionName);
        }

        private (AzureMachineDetails, string, string) ProjectPaths(AzureMachineDetails machine)
        {
            string originalPath = _pathProjector.P(machine, machine.IsAvdMachine);
            string projectedPath = _pathProjector.W(machine, machine.IsAvdMachine);
            return (machine, originalPath, projectedPath);
        }

        private bool IsEntryNotExcluded((AzureMachineDetails, string, string) entry)
        {
            return IsNotExcluded(entry.Item2);
        }
    }
}
