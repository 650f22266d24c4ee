/*
 * Gathers broker, cloud connector and VDA records from the records database, copies each into a
 * SyncInstanceRecord, and keeps those whose connection ID equals the configured extension object
 * ID. GetResult then builds one MachineDetails per kept record with lowercased original and
 * projected paths, plus a volatile parent folder path when folder mappings exist. ApplyExclusions
 * drops machines whose original path matches an exclusion, and the returned GBB flags the case
 * where this extension had machines but exclusions removed them all.
 */
using ZalriVio.Common.Enums;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace A
{
    internal class XDMachinesProcess : IPB<GBB>
    {
        private readonly PPB _logger;

        private IRecordsDB _recordsDb;

        private ABB _context;

        public XDMachinesProcess(ABB context, IRecordsDB recordsDb)
        {
            _logger = new BPB(LJB.P, MJB.W, new Func<KeyValuePair<string, string>>[1]
            {
                new Func<KeyValuePair<string, string>>(GetExtensionNameTag)
            });
            _recordsDb = recordsDb;
            _context = context;
        }

        /// <summary>
        /// Read once per record in CreateMachineDetails; when false, the recursive volatile path
        /// walk is skipped entirely.
        /// </summary>
        private bool HasFolderMappings
        {
            get
            {
                return _context.ExtensionConfig.FolderMappings.Any();
            }
        }

        public GBB GetResult()
        {
            // A new CPB is built from the organization name on each GetResult call and shared by
            // every CreateMachineDetails call in that run.
            CPB pathProjector = new CPB(_context.OrgName);
            List<SyncInstanceRecord> brokerAndConnectorRecords = GetBrokerAndConnectorRecords();
            List<SyncInstanceRecord> vdaRecords = GetVdaRecords();
            // allRecords is a lazy concatenation; Count, LogRecords and the Where below each
            // enumerate it again, which stays cheap because both sources are already lists.
            IEnumerable<SyncInstanceRecord> allRecords = brokerAndConnectorRecords.Concat(vdaRecords);
            int recordCount = allRecords.Count();
            _logger.I(string.Format("Pulled {0} machine records from EUC environments", recordCount));
            LogRecords(allRecords);
            IEnumerable<SyncInstanceRecord> extensionRecords = allRecords.Where(BelongsToExtension);
            // This is the baseline for AllMachinesExcluded: 4 extension records with 0 left after
            // exclusions gives true, while 0 extension records gives false.
            int extensionRecordCount = extensionRecords.Count();
            IEnumerable<MachineDetails> machineDetails = extensionRecords.Select(record => CreateMachineDetails(record, pathProjector));
            // ToList fixes the MachineDetails before ApplyExclusions, so CreateMachineDetails is
            // not re-run when the sequence is enumerated again.
            machineDetails = ApplyExclusions(machineDetails.ToList());
            return new GBB()
            {
                MachineDetailsRecords = machineDetails,
                AllMachinesExcluded = extensionRecordCount > 0 && machineDetails.Count() == 0
            };
        }

        private void LogRecords(IEnumerable<SyncInstanceRecord> records)
        {
            // Cloud connector records set only xdBrokerFolderPath while broker and VDA records set
            // ParentFolderPath, so the ?? picks whichever one the record kind filled in.
            System.Collections.Generic.ListExtensions.ForEach<string>(records.Select(record => "Machine name: " + record.sName + ", Machine path: '" + (record.ParentFolderPath ?? record.xdBrokerFolderPath) + "', Parent extension name: " + record.ParentConnectionName), new Action<string>(_logger.Z));
        }

        private List<SyncInstanceRecord> GetBrokerAndConnectorRecords()
        {
            List<SyncInstanceRecord> brokerRecords = GetBrokerRecords();
            List<SyncInstanceRecord> cloudConnectorRecords = GetCloudConnectorRecords();
            // Broker records come first, then cloud connectors; GetResult appends the VDA records
            // after both.
            return brokerRecords.Concat(cloudConnectorRecords).ToList();
        }

        private List<SyncInstanceRecord> GetBrokerRecords()
        {
            IEnumerable<paXDBrokerRecord> brokers = Enumerable.OfType<paXDBrokerRecord>((IEnumerable)_recordsDb.Query(new ResourceDescriptor()
            {
                ResourceName = "XD_Brokers",
                QueryType = RecordsDBQueryType.Records
            }));
            // The as string cast yields null when the stored sName value is not a string, so sName
            // can be null.
            return brokers.Select(broker => new SyncInstanceRecord()
            {
                Parent = broker.Parent,
                ParentFolderType = broker.Parent.FolderType,
                ParentFolderPath = broker.sFolderPath,
                sName = broker.KN("sName") as string,
                GuestHostName = broker.GuestHostName,
                ParentConnectionType = broker.Connection.XDConfiguration.eXDFolderTypes,
                ParentConnectionName = broker.Connection.FolderKey,
                ParentConnectionId = broker.Connection.ID
            }).ToList();
        }

        private List<SyncInstanceRecord> GetCloudConnectorRecords()
        {
            IEnumerable<CloudConnectorRecord> connectors = Enumerable.OfType<CloudConnectorRecord>((IEnumerable)_recordsDb.Query(new ResourceDescriptor()
            {
                ResourceName = "CloudConnector",
                QueryType = RecordsDBQueryType.Records
            }));
            // Unlike the broker and VDA mappings, the folder path goes into xdBrokerFolderPath and
            // ParentFolderPath is left null, which the ?? fallbacks in LogRecords and
            // CreateMachineDetails rely on.
            return connectors.Select(connector => new SyncInstanceRecord()
            {
                Parent = connector.Parent,
                ParentFolderType = connector.Parent.FolderType,
                xdBrokerFolderPath = connector.sFolderPath,
                sName = connector.KN("sName") as string,
                GuestHostName = connector.GuestHostName,
                ParentConnectionType = connector.Connection.XDConfiguration.eXDFolderTypes,
                ParentConnectionName = connector.Connection.FolderKey,
                ParentConnectionId = connector.Connection.ID
            }).ToList();
        }

        private List<SyncInstanceRecord> GetVdaRecords()
        {
            IEnumerable<paXDVDARecord> vdas = Enumerable.OfType<paXDVDARecord>((IEnumerable)_recordsDb.Query(new ResourceDescriptor()
            {
                ResourceName = "XD_VDA",
                QueryType = RecordsDBQueryType.Records
            }));
            return vdas.Select(vda => new SyncInstanceRecord()
            {
                Parent = vda.Parent,
                ParentFolderType = vda.Parent.FolderType,
                ParentFolderPath = vda.sFolderPath,
                sName = vda.KN("sName") as string,
                GuestHostName = vda.GuestHostName,
                ParentConnectionType = vda.Connection.XDConfiguration.eXDFolderTypes,
                ParentConnectionName = vda.Connection.FolderKey,
                ParentConnectionId = vda.Connection.ID
            }).ToList();
        }

        private IEnumerable<MachineDetails> ApplyExclusions(IReadOnlyCollection<MachineDetails> machines)
        {
            IReadOnlyCollection<string> exclusions = _context.ExtensionConfig.Exclusions;
            _logger.Z(string.Format("Applying exclusions (on {0} machines)...", machines.Count));
            IReadOnlyCollection<MachineDetails> remaining;
            // With no exclusions the input collection is returned as is.
            if (!exclusions.Any())
            {
                remaining = machines;
            }
            else
            {
                // OriginalFolderPath was lowercased in CreateMachineDetails, so exclusions are
                // matched against the lowercase form of the path.
                IReadOnlyCollection<MachineDetails> filtered = machines.Where(machine => !exclusions.Any(exclusion => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(machine.FolderPathMapping.OriginalFolderPath, exclusion))).ToList();
                remaining = filtered;
            }
            machines = remaining;
            _logger.Z(string.Format("Exclusions have been applied successfully ({0} machines remain)!", machines.Count));
            return machines;
        }

        private bool BelongsToExtension(SyncInstanceRecord record)
        {
            // Same ordinal, case-sensitive match on the connection ID as the Azure process uses.
            return string.Equals(record.ParentConnectionId, _context.ExtensionConfig.ExtensionObjectId);
        }

        private string GetVolatileFolderPath(paFolderRecord folder, string basePath)
        {
            // Recurses up the Parent chain while each folder is volatile or a site-level or
            // group-level container, returning an empty string at the first folder that is none of
            // these, a null parent included, so names are joined from the topmost qualifying
            // ancestor down. For example, volatile folder A under site container B under an
            // ordinary folder gives Path.Combine(Path.Combine("", "B"), "A"), which is B\A on
            // Windows.
            return folder is IVolatileFolder || IsSiteLevelContainer(folder) || IsGroupLevelContainer(folder) ? Path.Combine(GetVolatileFolderPath(folder.Parent, basePath), folder.ObjectName) : string.Empty;
        }

        private bool IsSiteLevelContainer(paFolderRecord folder)
        {
            // Folder types 3 and 0 count as site level, and only when the folder is a
            // paXDContainer.
            return folder is paXDContainer container && (container.FolderType == (XDFolderTypes)3 || container.FolderType == (XDFolderTypes)0);
        }

        private bool IsGroupLevelContainer(paFolderRecord folder)
        {
            // Folder types 6, 8 and 10 count as group level under the same paXDContainer check.
            return folder is paXDContainer container && (container.FolderType == (XDFolderTypes)6 || container.FolderType == (XDFolderTypes)8 || container.FolderType == (XDFolderTypes)10);
        }

        private KeyValuePair<string, string> GetExtensionNameTag()
        {
            return new KeyValuePair<string, string>(LJB.OJB.J, _context.ExtensionConfig.ExtensionName);
        }

        private MachineDetails CreateMachineDetails(SyncInstanceRecord record, CPB pathProjector)
        {
            string originalPath = record.ParentFolderPath ?? record.xdBrokerFolderPath;
            string projectedPath = pathProjector.P(record);
            // Both folder paths are lowercased with current-culture rules, while
            // ParentVolatileFolderPath keeps its original case.
            return new MachineDetails()
            {
                XDParentFolderType = record.ParentFolderType,
                sName = record.sName,
                GuestHostName = record.GuestHostName,
                ParentConnectionType = record.ParentConnectionType,
                ParentConnectionName = record.ParentConnectionName,
                FolderPathMapping = new FolderPathMapping()
                {
                    OriginalFolderPath = originalPath.ToLower(),
                    ProjectedFolderPath = projectedPath.ToLower(),
                    ParentVolatileFolderPath = HasFolderMappings ? GetVolatileFolderPath(record.Parent, string.Empty) : string.Empty
                }
            };
        }
    }
}
