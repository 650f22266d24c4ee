/*
 * Turns one selected console record into a ViewCommand: a list of table views, each paired with a
 * filter expression, that show data related to that record. BuildCommand may first swap the record
 * for another one supplied by the view manager (a VDisk's machine or VM, or a drill-up
 * replacement). It then asks GetViewDescriptor for the descriptors and has the table builder
 * create a view from each. GetViewDescriptor always puts an identity descriptor for the record's
 * own table first, then adds descriptors chosen by entity type, through a switch with one branch
 * per type group. Filter strings are built in a bracketed-column, quoted-literal syntax; folder
 * and path values go through ReplaceFilterSpecialCharacters before being embedded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client;
using paConsole.UI.ModelView;

namespace paConsole.UI
{
    /// <summary>
    /// Builds the view command for a single record and keeps that record, possibly replaced, in
    /// Record once BuildCommand has run.
    /// </summary>
    public class RecordViewBuilder : IViewCommandBuilder
    {
        /// <summary>
        /// Optional collaborator; BuildCommand checks it for null before each use, so a null
        /// manager simply skips the VDisk substitution and drill-up steps.
        /// </summary>
        private IViewManager _viewManager;
        /// <summary>
        /// Backing field for Record; BuildCommand overwrites it, so its value changes after the
        /// first call.
        /// </summary>
        private paRecord _record;	

		/// <summary>
		/// Stores both arguments without validation; a null record is only found out when
		/// BuildCommand reads its EntityType.
		/// </summary>
		public RecordViewBuilder(paRecord record,IViewManager viewManager)
		{
            _viewManager = viewManager;
			Record = record;
		}

        /// <summary>
        /// Publicly readable but set only inside this class, at construction and when BuildCommand
        /// replaces the record.
        /// </summary>
        public paRecord Record
        {
            get { return _record; }
            private set { _record = value; }
        }

        /// <summary>
        /// Resolves the record to display, gets its descriptors, and turns each into a TableView
        /// through the table builder before adding it to the command. Because Record is reassigned
        /// here, a second call starts from the already replaced record, not the one passed to the
        /// constructor.
        /// </summary>
        public ViewCommand BuildCommand(ITableViewBuilder tableBuilder)
        {
            // A VDisk record is replaced by the machine or VM the view manager returns for it, so
            // the views below are built for that owner and not for the disk; the cast assumes a
            // VDisk-typed record is a paVDiskRecord.
            if (Record.EntityType == eEntityType.VDisk)
            {
                if (_viewManager != null)
                {
                    Record = _viewManager.GetMachineOrVMFromVDisk((Record as paVDiskRecord));
                }
            }

            // Drill-up runs after the VDisk swap, so in drill-up mode it works on the owner
            // record, not on the original disk. Each of the three null and flag checks must pass
            // before the manager is asked for the replacement.
            if (_viewManager != null && _viewManager.DrillUpProperties != null && _viewManager.DrillUpProperties.IsDrillUpMode)
            {
                Record = _viewManager.GetDrillUpViewsForRecord(Record);
            }

            // The command is created for the final record, after both substitutions, so it refers
            // to the same record the descriptors are built from.
            ViewCommand command = new ViewCommand(Record);

            // Descriptors come back in list order, identity view first, and are added to the
            // command in that order.
            foreach (ViewDescriptor viewdesc in GetViewDescriptor(Record))
            {				
                TableView view = tableBuilder.CreateFromDescriptor(viewdesc);
                // The view's own Descriptor object is stored, as created by the table builder, but
                // the filter comes from the original descriptor; a descriptor with no filter set
                // passes on whatever FilterExpression holds by default.
                command.Add(view.Descriptor, viewdesc.FilterExpression);
            }
            return command;
        }

        /// <summary>
        /// Builds the descriptor list for one record: an identity descriptor, then the related
        /// views for its entity type. Relation descriptors carry IsRelation, a RelationName and the
        /// source RecordId; plain table descriptors rely only on TableName and FilterExpression.
        /// Unknown types, or records whose runtime class doesn't match the branch's cast, get only
        /// the identity descriptor.
        /// </summary>
        private List<ViewDescriptor> GetViewDescriptor(paRecord record)
        {
            List<ViewDescriptor> descriptorList = new List<ViewDescriptor>();
            // Added before the switch, so every returned list, even for unhandled types, starts
            // with the record's own table.
            descriptorList.Add(GetRecordRelatedView(record));

            ViewDescriptor descriptor = null;

            // Each case adds views for one entity type or group of types; the descriptor variable
            // is reused, so each descriptor must be created new before its fields are set.
            switch (record.EntityType)
            {
                #region eEntityType.Machine
                case eEntityType.Machine:
                    {
                        // A Machine-typed record that is not a paMachineRecord skips the whole
                        // block and gets only the identity view.
                        paMachineRecord MachineRecord = record as paMachineRecord;
                        if (MachineRecord != null)
                        {
                            // Sessions are left out for Linux machines and whenever the console
                            // runs in the CU-for-virtual-servers mode; Processes, LogicalDisks and
                            // FsLogixDisks below are added in every case.
                            if (!MachineRecord.IsLinuxMachine && !ConsoleEdition.IsConsoleInCuForVirtualServersMode)
                            {
                                descriptor = new ViewDescriptor();
                                descriptor.TableName = "Sessions";
                                descriptor.RecordId = record.RecordId;
                                descriptor.IsRelation = true;
                                descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2Session;
                                // Child rows are matched by parent id; for a machine whose
                                // ObjectId prints as 42 the filter reads [parentId]='42'.
                                descriptor.FilterExpression = string.Format("[parentId]='{0}'", MachineRecord.ObjectId.ToString());
                                descriptorList.Add(descriptor);
                            }

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Processes";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2Process;
                            descriptor.FilterExpression = string.Format("[parentId]='{0}'", MachineRecord.ObjectId.ToString());
                            descriptorList.Add(descriptor);


                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "LogicalDisks";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2LogicalDisk;
                            descriptor.FilterExpression = string.Format("[parentId]='{0}'", MachineRecord.ObjectId.ToString());
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "FsLogixDisks";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2FsLogixDisk;
                            descriptor.FilterExpression = string.Format("[parentId]='{0}'", MachineRecord.ObjectId.ToString());
                            descriptorList.Add(descriptor);

                            // This vDisks relation carries no filter expression, so the relation
                            // alone decides which disks appear.
                            if (MachineRecord.IsVsphareHypervisor)
                            {
                                descriptor = new ViewDescriptor();
                                descriptor.TableName = "vDisks";
                                descriptor.RecordId = record.RecordId;
                                descriptor.IsRelation = true;
                                descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2vDisk;
                                descriptorList.Add(descriptor);
                            }

							// Citrix Licenses is added only when the machine reports Citrix
							// licensing, filtered on the machine's ObjectId like the views above.
							if (MachineRecord.HasCitirxLicensing)
							{
								descriptor = new ViewDescriptor();
								descriptor.TableName = "Citrix Licenses";
								descriptor.RecordId = record.RecordId;
								descriptor.IsRelation = true;
								descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2CitrixLicensing;
								descriptor.FilterExpression = string.Format("[parentId]='{0}'", MachineRecord.ObjectId.ToString());
								descriptorList.Add(descriptor);
							}

                            // The mask is read as an integer property; its bit with value 128
                            // decides whether a second vDisks view, using the azComp2vDisk
                            // relation, is added.
                            int associationMask =  record.GetPropertyData<Int32>("AssociationMask");
                            // Worked example: a mask of 130 gives 130 & 128 = 128, so the view is
                            // added; a mask of 2 gives 0 and it is not. A vSphere machine with
                            // this bit set gets two vDisks descriptors with different relation
                            // names.
                            if ((associationMask & 128) != 0)
                            {
                                descriptor = new ViewDescriptor();
                                descriptor.TableName = "vDisks";
                                descriptor.RecordId = record.RecordId;
                                descriptor.IsRelation = true;
                                descriptor.RelationName = ViewModelConsts.ViewModelRelationName.azComp2vDisk;
                                descriptorList.Add(descriptor);
                            }
                        }
                        break;
                    }
                #endregion

                #region eEntityType.XDVDA
                // VDA records get an unfiltered Sessions relation and the same bit-128 vDisks
                // check as machines; there is no type cast here, so any record with this entity
                // type is handled.
                case eEntityType.XDVDA:
                    {
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Sessions";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.VDA2Session;
                        descriptorList.Add(descriptor);

                        int associationMask = record.GetPropertyData<Int32>("AssociationMask");
                        if ((associationMask & 128) != 0)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "vDisks";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.azComp2vDisk;
                            descriptorList.Add(descriptor);
                        }

                        break;
                    }
                #endregion

                #region eEntityType.MachineExtention 
                // Machine extensions get only a VM-to-vDisk relation, with no filter.
                case eEntityType.MachineExtention:
                    {
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "vDisks";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.VM2VDisk;
                        descriptorList.Add(descriptor);
                        break;
                    }
                #endregion

                #region eEntityType.Session
                case eEntityType.Session:
                    {
                        // The cast result is used without a null check, so this branch needs a
                        // paSessionRecord that has oMachine and oData set.
                        paSessionRecord SessionRecordRecord = record as paSessionRecord;
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Processes";
                        // The process view is keyed on the session's machine, not on the session
                        // itself, and narrowed to that session through the filter below.
                        descriptor.RecordId = SessionRecordRecord.oMachine.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Machine2Process;
                        // Example: session 3 on server SRV1 gives [iSessionID]=3 And
                        // [sServerName]='SRV1'; the id is numeric and unquoted while the server
                        // name is quoted.
                        descriptor.FilterExpression = string.Format("[iSessionID]={0} And [sServerName]='{1}'", SessionRecordRecord.oData.iSessionID, SessionRecordRecord.oData.sServerName);
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.Hosts / eEntityType.ManagedHost
                case eEntityType.Hosts:
                case eEntityType.ManagedHost:
                    {
                        // Hosts and managed hosts share this branch; records that are not
                        // paHostRecord get only the identity view.
                        paHostRecord hostRecord = record as paHostRecord;
                        if (hostRecord != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            descriptor.RecordId = hostRecord.RecordId;
                            // Computers is a plain table filtered on the HostKey column, while the
                            // three relation views below filter on the HostGuid column; all four
                            // use the host's RecordGuid.
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                        Constants.HostKey,
                                                                        hostRecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Datastores on Hosts";
                            descriptor.RecordId = hostRecord.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Host2DSHA;
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                        Constants.HostGuid,
                                                                        hostRecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "GPUs";
                            descriptor.RecordId = hostRecord.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Host2GPU;
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                        Constants.HostGuid,
                                                                        hostRecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "vGPUs";
                            descriptor.RecordId = hostRecord.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Host2vGPU;
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                        Constants.HostGuid,
                                                                        hostRecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);
                        }

                        break;
                    }
                #endregion

                #region eEntityType.Account
                case eEntityType.Account:
                    {
                        // Account views match by account name: Sessions on sUserAccount and
                        // Processes on sAccount, both taken from oData.sName, which must be
                        // present.
                        paAccountRecord AccountRecord = record as paAccountRecord;

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Sessions";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Account2Session;
                        descriptor.FilterExpression = string.Format("[sUserAccount]='{0}'", AccountRecord.oData.sName);
                        descriptorList.Add(descriptor);

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Processes";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Account2Process;
                        descriptor.FilterExpression = string.Format("[sAccount]='{0}'", AccountRecord.oData.sName);
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.ProcessGroup
                case eEntityType.ProcessGroup:
                    {
                        paProcessGroupRecord processGroupRecord = record as paProcessGroupRecord;

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Processes";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Executable2Process;
                        // Processes of an executable are matched on both name and product version,
                        // so two versions of the same executable yield separate process lists.
                        descriptor.FilterExpression = string.Format("[sName]='{0}' And [{1}]='{2}'", processGroupRecord.oData.sName,
                                                                                                     Constants.sEXEProductVersion,
                                                                                                     processGroupRecord.oData.sVersion);
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.XDPublishedApplications
                case eEntityType.XDPublishedApplications:
                    {
                        // Published applications get a Sessions relation with no filter.
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Sessions";
                        descriptor.RecordId = record.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Executable2Session;
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.Folder
                case eEntityType.Folder:
                    {
						// The folder path is escaped once and reused in every clause of the filter
						// below.
						paFolderRecord compFolderRecord = record as paFolderRecord;

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Computers";
                        

                        string pft = "ParentFolderPath";
                        string path;
                        path = ReplaceFilterSpecialCharacters(compFolderRecord.Path);                           
                        
                        StringBuilder sb=new StringBuilder();
                        // Only ParentFolderPath is compared for an exact match; it and the seven
                        // other path columns are also matched as descendants with like 'path\*'.
                        // For path Sites\East the first two clauses read [ParentFolderPath] =
                        // 'Sites\East' or [ParentFolderPath] like 'Sites\East\*'. The whole
                        // expression is wrapped in parentheses.
                        descriptor.FilterExpression=sb.Append("(").
                            Append("["+pft+"] = '" + path + "'").
                            Append(" or [" + pft + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.HOSTS_FOLDER_PATH_COLUMN + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.XD_BROKER_FOLDER_PATH + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.XD_VDA_FOLDER_PATH + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.AWS_PARENT_FOLDER + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.AWS_PARENT_FOLDER_PATH + "] like '" + path + @"\*'").
                            Append(" or [" + Constants.AZURE_PARENT_FOLDER_PATH + "] like '" + path + @"\*'").
                            Append(")").
                            ToString();
                            
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.Hypervisor / eEntityType.HFolder / eEntityType.HRFolder / eEntityType.vSan
                case eEntityType.Hypervisor:
                case eEntityType.HFolder:
                case eEntityType.HRFolder:
                case eEntityType.vSan:
                {
                    // Hypervisors, hypervisor folders, HR folders and vSAN records all arrive here
                    // as paHyperContainter; other classes get only the identity view.
                    paHyperContainter hConatiner = record as paHyperContainter;
                    if (hConatiner != null)
                    {
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Hosts";
                        // Hosts and Computers both use the container's own path against the hosts
                        // folder path column, matching the container and everything below it.
                        descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.HOSTS_FOLDER_PATH_COLUMN, hConatiner.Path.ToString());
                        descriptorList.Add(descriptor);

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Computers";
                        descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.HOSTS_FOLDER_PATH_COLUMN, hConatiner.Path.ToString());
                        descriptorList.Add(descriptor);

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Datastores";
                        // vSAN records filter datastores on the parent's guid in the
                        // vSANClusterGuid column; other containers use the path of the container
                        // returned by GetDatastoreContainer.
                        descriptor.FilterExpression = IsVsanRecord(record)
                                                          ? GetVsanDescriptorFilterExpression(record, "vSANClusterGuid")
                                                          : GetHostsDescriptorFilterExpression(Constants.HOSTS_FOLDER_PATH_COLUMN, hConatiner.GetDatastoreContainer().Path.ToString());
                        descriptorList.Add(descriptor);

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Datastores on Hosts";
                        // Only for vSAN is Datastores on Hosts a relation (vSAN2DSHA) keyed on the
                        // container's RecordId; otherwise it is a plain table filtered by
                        // datastore container path.
                        if (IsVsanRecord(record))
                        {
                            descriptor.RecordId = hConatiner.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.vSAN2DSHA;
                            descriptor.FilterExpression = GetVsanDescriptorFilterExpression(record,
                                                                                            "vSANClusterGuid");
                        }
                        else
                        {
                            descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.HOSTS_FOLDER_PATH_COLUMN, hConatiner.GetDatastoreContainer().Path.ToString());
                        }

                        descriptorList.Add(descriptor);



                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "vDisks";
                        // Same vSAN-or-path choice as for Datastores, but the vSAN column name
                        // here is the literal VsanClusterGuid.
                        descriptor.FilterExpression = IsVsanRecord(record)
                                                          ? GetVsanDescriptorFilterExpression(hConatiner,
                                                                                             "VsanClusterGuid")
                                                          : GetHostsDescriptorFilterExpression(Constants.HOSTS_FOLDER_PATH_COLUMN, hConatiner.GetDatastoreContainer().Path.ToString());
                        descriptorList.Add(descriptor);

                        // Appends the generic container views with the default true flag, so
                        // Sessions is among them.
                        descriptorList.AddRange(GetRelatedViewForContainer(record));
                    }

                    break;
                }
                #endregion

                #region eEntityType.XDFolder/eEntityType.XDSite/eEntityType.XDRFolder
                case eEntityType.XDFolder:
                case eEntityType.XDSite:                
                case eEntityType.XDRFolder:
                    {
                        paXDContainer xdContainer = record as paXDContainer;
                        if (xdContainer != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Sessions";
                            // XD sessions are matched against the XD folder path column using the
                            // container's path and its descendants.
                            descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.XD_FOLDER_PATH_COLUMN, xdContainer.Path.ToString());
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            // Column 0 is the VDA folder path and column 3 the broker folder path;
                            // each is matched both as a descendant (path then \*) and as the path
                            // itself, with the path escaped.
                            descriptor.FilterExpression = string.Format("[{0}] like '{1}{2}' or [{0}] like '{1}' or [{3}] like '{1}{2}' or [{3}] like '{1}'",
                                                                       Constants.XD_VDA_FOLDER_PATH,
                                                                       ReplaceFilterSpecialCharacters(xdContainer.Path.ToString()), 
                                                                       @"\*",
                                                                       Constants.XD_BROKER_FOLDER_PATH);

                            descriptorList.Add(descriptor);

                            // Passing false leaves out the helper's Sessions descriptor, so the
                            // path-filtered Sessions view above is the only one for this
                            // container.
                            descriptorList.AddRange(GetRelatedViewForContainer(record,false));
                        }
                        break;
                    }
                #endregion

                #region eEntityType.Datastore
                case eEntityType.Datastore:
                    {
                        paDatastoreRecord datastoreRecord = record as paDatastoreRecord;

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Datastores on Hosts";
                        descriptor.RecordId = datastoreRecord.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.DataStore2DSHA;
                        descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                    Constants.DatastoreGuid,
                                                                    datastoreRecord.RecordId.RecordGuid);
                        descriptorList.Add(descriptor);

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "vDisks";
                        descriptor.RecordId = datastoreRecord.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.DataStore2vDisk;
                        descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                    Constants.DatastoreGuid,
                                                                    datastoreRecord.RecordId.RecordGuid);
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.DSHA
                case eEntityType.DSHA:
                    {
                        paDSHARecord dshaRecord = record as paDSHARecord;
                        // Both guids are read as objects from the record's property collection and
                        // formatted into the filter as they are; the cast is not null-checked, so
                        // the record must be a paDSHARecord.
                        object DatastoreGuid = dshaRecord.Properties[CalnoRix.ZalriVio.Client.Constants.DatastoreGuid].Value;
                        object HostGuid = dshaRecord.Properties[CalnoRix.ZalriVio.Client.Constants.HostGuid].Value;

                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "vDisks";
                        descriptor.RecordId = dshaRecord.RecordId;
                        descriptor.IsRelation = true;
                        descriptor.RelationName = ViewModelConsts.ViewModelRelationName.DSHA2vDisk;
                        // A datastore-on-host row names one datastore on one host, so its disks
                        // are filtered on both guids joined by And.
                        descriptor.FilterExpression = string.Format("[{0}]='{1}' And [{2}]='{3}'",
                                                            CalnoRix.ZalriVio.Client.Constants.DatastoreGuid,
                                                            DatastoreGuid,
                                                            CalnoRix.ZalriVio.Client.Constants.HostGuid,
                                                            HostGuid);
                        descriptorList.Add(descriptor);

                        break;
                    }
                #endregion

                #region eEntityType.AWSConnection
                case eEntityType.AWSConnection:
                    {
                        paAwsConnection awsConnection = record as paAwsConnection;
                        if (awsConnection != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";

                            // The column used depends on the connection type: ComputerNameFilter
                            // connections match on the AWS parent folder, FolderHierarchy ones on
                            // the AWS parent folder path.
                            if (awsConnection.AwsConfiguration.AwsConnectionType == eAwsConnectionType.ComputerNameFilter)
                            {
                                descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.AWS_PARENT_FOLDER, awsConnection.Path.ToString());
                            }
                            else if (awsConnection.AwsConfiguration.AwsConnectionType == eAwsConnectionType.FolderHierarchy)
                            {
                                descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.AWS_PARENT_FOLDER_PATH, awsConnection.Path.ToString());
                            }

                            // For any other connection type the Computers descriptor is still
                            // added, with no filter set here.
                            descriptorList.Add(descriptor);
                        }
                        break;
                    }
                #endregion

                #region eEntityType.AWSFolder
                case eEntityType.AWSFolder:
                    {
                        paAwsContainer awsContainer = record as paAwsContainer;
                        if (awsContainer != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.AWS_PARENT_FOLDER, awsContainer.Path.ToString());
                            descriptorList.Add(descriptor);
                            // AWS folders add the generic container views, Sessions included.
                            descriptorList.AddRange(GetRelatedViewForContainer(record, true));
                        }
                        break;
                    }
                #endregion

                #region eEntityType.AzureConnection
                case eEntityType.AzureConnection:
                    {
                        paAzureConnection azureConnection = record as paAzureConnection;
                        if (azureConnection != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            // Azure connections show Computers whose Azure parent folder path
                            // equals or lies under the connection's path.
                            descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.AZURE_PARENT_FOLDER_PATH, azureConnection.Path.ToString());
                            descriptorList.Add(descriptor);
                        }
                        break;
                    }
                #endregion

                #region eEntityType.AzureComputer
                case eEntityType.AzureComputer:
                    {
                        paAzureMachineRecord azureMachine = record as paAzureMachineRecord;
                        if (azureMachine != null)
                        {
                            // Azure computers get an unfiltered vDisks relation using the same
                            // azComp2vDisk name as the bit-128 case for machines and VDAs.
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "vDisks";
                            descriptor.RecordId = azureMachine.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.azComp2vDisk;
                            descriptorList.Add(descriptor);
                        }
                        break;
                    }
                #endregion

                #region eEntityType.AzureResourceGroup
                case eEntityType.AzureResourceGroup:
                    {
                        paAzureResourceGroup azureResourceGroup = record as paAzureResourceGroup;
                        if (azureResourceGroup != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            // Resource groups use the same path-based Computers filter as Azure
                            // connections.
                            descriptor.FilterExpression = GetHostsDescriptorFilterExpression(Constants.AZURE_PARENT_FOLDER_PATH, azureResourceGroup.Path.ToString());
                            descriptorList.Add(descriptor);
                        }
                        break;
                    }
                #endregion

                #region eEntityType.NetScalerFolder
                case eEntityType.NetScalerFolder:
                    // A NetScaler folder shows all eight NetScaler tables without any filter.
                    if (record is paNetScalerContainer)
                    {
                        descriptorList.AddRange(GetViewForNullCon());
                    }
                    break;
                #endregion

                #region eEntityType.NetScaler
                case eEntityType.NetScaler:
                    {
                        paNetScalerConnection netScalerRecord = record as paNetScalerConnection;
                        if (netScalerRecord != null)
                        {
                            // Each of the seven NetScaler views is a relation keyed on this
                            // connection and filtered on the NetScaler parent guid column.
                            descriptorList.Add(GetRelatedViewASName("LoadBalancers", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2LoadBalancer));
                            descriptorList.Add(GetRelatedViewASName("LBServiceGroups", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2LBServiceGroup));
                            descriptorList.Add(GetRelatedViewASName("LBServices", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2LBService));
                            descriptorList.Add(GetRelatedViewASName("HDXSessions", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2HDXSession));
                            descriptorList.Add(GetRelatedViewASName("Gateways", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2Gateway));
                            descriptorList.Add(GetRelatedViewASName("STAs", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2STA));
                            descriptorList.Add(GetRelatedViewASName("NICs", netScalerRecord.RecordId, ViewModelConsts.ViewModelRelationName.NetScale2NIC));
                        }
                        break;
                    }
                #endregion

                #region eEntityType.LoadBalancer
                case eEntityType.LoadBalancer:
                    {

                        paLoadBalancerRecord loadbalancerrecord = record as paLoadBalancerRecord;
                        if (loadbalancerrecord != null)
                        {                            
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "LBServiceGroups";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.LoadBalancer2LBServiceGroup;
                            // Both load balancer views filter their tables' LB guid column on this
                            // load balancer's RecordGuid.
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'", Constants.LBGuid, loadbalancerrecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "LBServices";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.LoadBalancer2LBService;
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'", Constants.LBGuid, loadbalancerrecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);


                        }

                        break;
                    }
                #endregion

                #region eEntityType.LBServiceGroup
                case eEntityType.LBServiceGroup:
                    {

                        paLBServiceGroupRecord lbservicegrouprecord = record as paLBServiceGroupRecord;
                        if (lbservicegrouprecord != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "LBServices";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.LBServiceGroup2LBService;
                            // Services of a service group are filtered on the service group guid
                            // column.
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'", Constants.ServiceGroupGuid, lbservicegrouprecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                        }

                        break;
                    }
                #endregion

                #region eEntityType.Gateway
                case eEntityType.Gateway:
                    {

                        paGatewayRecord gatewayrecord = record as paGatewayRecord;
                        if (gatewayrecord != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "STAs";
                            descriptor.RecordId = record.RecordId;
                            descriptor.IsRelation = true;
                            descriptor.RelationName = ViewModelConsts.ViewModelRelationName.Gateway2STA;
                            // STAs of a gateway are filtered on the gateway guid column.
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'", Constants.GatewayGuid, gatewayrecord.RecordId.RecordGuid);
                            descriptorList.Add(descriptor);

                        }

                        break;
                    }
                #endregion

                #region eEntityType.LinuxDC
                case eEntityType.LinuxDC:
                    {
                        paLinuxDCConnection linuxDCRecord = record as paLinuxDCConnection;
                        if (linuxDCRecord != null)
                        {
                            descriptor = new ViewDescriptor();
                            descriptor.TableName = "Computers";
                            // A Linux DC connection shows only Computers whose ExtensionGuid
                            // equals this connection's ObjectGuid.
                            descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                           Constants.ExtensionGuid,
                                                                           linuxDCRecord.ObjectGuid);
                            descriptorList.Add(descriptor);
                        }
                        break;
                    }
                #endregion

                #region eEntityType.LinuxDCFolder
                case eEntityType.LinuxDCFolder:
                    if (record is paLinuxDCContainer)
                    {
                        descriptor = new ViewDescriptor();
                        descriptor.TableName = "Computers";
                        // Unlike the single-connection case, the folder compares ExtensionGuid
                        // with not-equal against the literal produced by formatting the null
                        // argument, so it is not tied to any one connection.
                        descriptor.FilterExpression = string.Format("[{0}]<>'{1}'",
                                                                    Constants.ExtensionGuid,
                                                                    null);
                        descriptorList.Add(descriptor);
                    }
                    break;

                case eEntityType.AvdWorkspace:
                {
                    if (record is paAvdWorkspace workspaceRecord)
                    {
                        // A workspace adds five descriptors at once; Computers is the only one
                        // that is not a relation, and it is filtered by the workspace's
                        // sFolderPath against the Azure parent folder path column.
                        descriptorList.AddRange(new[]
                        {
                            // AvdApplicationGroups
                            new ViewDescriptor
                            {
                                TableName = "AvdApplicationGroups",
                                RecordId = workspaceRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdWorkspaceToAppGroup
                            },
                            // AvdHostPools
                            new ViewDescriptor
                            {
                                TableName = "AvdHostPools",
                                RecordId = workspaceRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdWorkspaceToHostPool
                            },
                            // Computers
                            new ViewDescriptor
                            {
                                TableName = "Computers",
                                RecordId = workspaceRecord.RecordId,
                                FilterExpression = GetHostsDescriptorFilterExpression(Constants.AZURE_PARENT_FOLDER_PATH, workspaceRecord.sFolderPath.ToString())
                            },
                            // AvdUserSession
                            new ViewDescriptor
                            {
                                TableName = "AvdUserSessions",
                                RecordId = workspaceRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdWorkspaceToUserSession
                            },
                            // Process Groups
                            new ViewDescriptor
                            {
                                TableName = "ProcessGroups",
                                RecordId = workspaceRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdWorkspaceToRemoteApp
                            }
                        });
                    }

                    break;
                }

                case eEntityType.AvdHostPool:
                {
                    if (record is paAvdHostPoolRecord hostPoolRecord)
                    {
                        // A host pool adds Computers and AvdUserSessions, both as relations keyed
                        // on the pool with no filter.
                        descriptorList.AddRange(new[]
                        {
                            // Computers
                            new ViewDescriptor
                            {
                                TableName = "Computers",
                                RecordId = hostPoolRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdHostPoolToMachine
                            },
                            // AvdUserSession
                            new ViewDescriptor
                            {
                                TableName = "AvdUserSessions",
                                RecordId = hostPoolRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdHostPoolToSession
                            }
                        });
                    }

                    break;
                }

                case eEntityType.AvdApplicationGroup:
                {
                    if (record is paAvdApplicationGroup appGroupRecord)
                    {
                        // An application group adds only ProcessGroups, through the
                        // AppGroup-to-RemoteApp relation.
                        descriptorList.AddRange(new[]
                        {
                            // Process Groups
                            new ViewDescriptor
                            {
                                TableName = "ProcessGroups",
                                RecordId = appGroupRecord.RecordId,
                                IsRelation = true,
                                RelationName = ViewModelConsts.ViewModelRelationName.AvdAppGroupToRemoteApp
                            }
                        });
                    }

                    break;
                }
                #endregion

				#region eEntityType.CitrixConnectionFailureLog
				case eEntityType.CitrixConnectionFailureLog:
                    {
                        // The cast is not null-checked, so this branch needs a
                        // ConnectionFailureLogRecord to read SessionKey from.
                        ConnectionFailureLogRecord connectionfaliurelogrecord = record as ConnectionFailureLogRecord;

						descriptor = new ViewDescriptor();
						descriptor.TableName = "CitrixConnectionFailureLog";
						descriptor.RecordId = record.RecordId;
						descriptor.IsRelation = true;					
						descriptor.RelationName = ViewModelConsts.ViewModelRelationName.CitrixConnectionFailureToSession;

						// The failure log is matched to its session by the session key column; the
						// key is formatted into the quoted literal as it is.
						descriptor.FilterExpression = descriptor.FilterExpression = string.Format("[{0}]='{1}'",
                                                                   Constants.SessionKey,
                                                                   connectionfaliurelogrecord.SessionKey							
                                                                   );

						descriptorList.Add(descriptor);

					}
					break;
					#endregion

				// Types with no case fall through to return the list holding only the identity
				// descriptor.
				default:
                    {
                        break;
                    }
            }

            return descriptorList;
        }

        /// <summary>
        /// Builds an equality filter on the given guid column using the guid of the record's
        /// Parent. The record must be a paHypervisorFolder with a Parent, otherwise the member
        /// access throws a NullReferenceException.
        /// </summary>
        private string GetVsanDescriptorFilterExpression(paRecord record, string guidColumnName)
        {
            paHypervisorFolder vsanFolderRecord = record as paHypervisorFolder;

            return string.Format("[{0}]='{1}'", guidColumnName, vsanFolderRecord.Parent.ObjectGuid);
        }

        /// <summary>
        /// Compares the entity type only; it does not check the record's runtime class.
        /// </summary>
        private bool IsVsanRecord(paRecord record)
        {
            return record.EntityType == eEntityType.vSan;
        }

        /// <summary>
        /// Builds the generic views for a container, all keyed on its RecordId with no relation
        /// name and no filter. The order is Processes, Sessions (only when isSessionsExists is
        /// true), LogicalDisks, FsLogixDisks, Citrix Licenses, ProcessGroups and Accounts, giving
        /// seven descriptors, or six without Sessions.
        /// </summary>
        private List<ViewDescriptor> GetRelatedViewForContainer(paRecord record, bool isSessionsExists = true)
        {
            var descriptorList = new List<ViewDescriptor>();

            var descriptor = new ViewDescriptor();

            descriptor.TableName = "Processes";
            descriptor.RecordId = record.RecordId;
            descriptorList.Add(descriptor);
            if (isSessionsExists)
            {
                descriptor = new ViewDescriptor();

                descriptor.TableName = "Sessions";
                descriptor.RecordId = record.RecordId;
                descriptorList.Add(descriptor);
            }

            descriptor = new ViewDescriptor();

            descriptor.TableName = "LogicalDisks";
            descriptor.RecordId = record.RecordId;
            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();

            descriptor.TableName = "FsLogixDisks";
            descriptor.RecordId = record.RecordId;
            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();

			descriptor.TableName = "Citrix Licenses";
			descriptor.RecordId = record.RecordId;
			descriptorList.Add(descriptor);

			descriptor = new ViewDescriptor();

            descriptor.TableName = "ProcessGroups";
            descriptor.RecordId = record.RecordId;

            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();

            descriptor.TableName = "Accounts";
            descriptor.RecordId = record.RecordId;
            descriptorList.Add(descriptor);

            return descriptorList;
        }

        /// <summary>
        /// Returns eight bare descriptors, one per NetScaler table, with no record id, relation or
        /// filter, so each view shows its whole table.
        /// </summary>
        private List<ViewDescriptor> GetViewForNullCon()
        {
            var descriptorList = new List<ViewDescriptor>();

            var descriptor = new ViewDescriptor();
            descriptor.TableName = "NetScalers";
            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();
            descriptor.TableName = "LoadBalancers";
            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();
            descriptor.TableName = "LBServiceGroups";
            descriptorList.Add(descriptor);

			descriptor = new ViewDescriptor();
			descriptor.TableName = "LBServices";
			descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();
            descriptor.TableName = "HDXSessions";
            descriptorList.Add(descriptor);

            descriptor = new ViewDescriptor();
            descriptor.TableName = "Gateways";
            descriptorList.Add(descriptor);

			descriptor = new ViewDescriptor();
			descriptor.TableName = "STAs";
			descriptorList.Add(descriptor);
			
            descriptor = new ViewDescriptor();
            descriptor.TableName = "NICs";
            descriptorList.Add(descriptor);

            return descriptorList;
        }

        /// <summary>
        /// Builds one NetScaler relation descriptor: the given table and relation name, keyed on
        /// recordId and filtered on the NetScaler parent guid column equal to that id's RecordGuid.
        /// </summary>
        private ViewDescriptor GetRelatedViewASName(string rViewName, RecordIdentity recordId, string _relationName)
        {
            ViewDescriptor descriptor = new ViewDescriptor
            {
                TableName = rViewName,
                RecordId = recordId,
                IsRelation = true,
                RelationName = _relationName,
                FilterExpression = string.Format("[{0}]='{1}'", Constants.NetScalerParentGuid, recordId.RecordGuid)
            };
            return descriptor;
        }

        /// <summary>
        /// Matches a path column against a container path and everything below it. For column C and
        /// path Root\Cluster the result is [C] like 'Root\Cluster\*' or [C] like 'Root\Cluster';
        /// the path is escaped first, and the trailing \* is left unescaped so it acts as a
        /// wildcard.
        /// </summary>
        private string GetHostsDescriptorFilterExpression(string coulmnname, string path)
        {           
		   return string.Format("[{0}] like '{1}{2}' or [{0}] like '{1}'",coulmnname, ReplaceFilterSpecialCharacters(path), @"\*");
        }

        /// <summary>
        /// Escapes a value for use inside a quoted filter literal: single quotes are doubled and
        /// the characters # * ? [ ] are each wrapped in brackets so like treats them as plain text.
        /// Example: a'b*c becomes a''b[*]c.
        /// </summary>
        public static string ReplaceFilterSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            // A null or empty input skips the loop and returns the empty builder's text instead of
            // throwing.
            if (!string.IsNullOrEmpty(str))
            {
                foreach (char c in str)
                {
                    switch (c)
                    {
                        // Doubling the quote keeps it from ending the quoted literal.
                        case '\'':
                            sb.Append("''");
                            break;

                        // Each special character becomes a one-character bracket group, so [
                        // becomes [[] and ] becomes []].
                        case '#':
                        case '*':
                        case '?':
                        case '[':
                        case ']':
                            sb.Append("[");
                            sb.Append(c);
                            sb.Append("]");
                            break;
                        default: sb.Append(c); break;
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The identity table the views will be sorted on.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private ViewDescriptor GetRecordRelatedView(paRecord record)
        {
            // Maps the entity type to its table through the schema and marks the descriptor as the
            // identity view for this record; GetViewDescriptor puts it first in every list.
            ViewDescriptor identityViewDesc = new ViewDescriptor
            {
                TableName = ZalriVioSchema.EntityTypeToAssociatedTableName(record.EntityType),
                IsIdnetity = true,
                RecordId = record.RecordId
            };
            return identityViewDesc;
        }
    }
}
