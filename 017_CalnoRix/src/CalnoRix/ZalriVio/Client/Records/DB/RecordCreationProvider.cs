/*
 * Turns a table name plus record data into a concrete record object through a two-step factory.
 * CreateCreationParams first picks the params subtype that matches the table and fills in only its
 * Data and ServiceProvider. Table-specific fields such as Machine, Connection, TreeItem,
 * FolderTree, Process or ComputerType are read later but never set here, so the caller must fill
 * them before calling CreateRecord. CreateRecord then switches on the same table name, casts the
 * params back to the subtype the first step chose, and builds the record, some of them through
 * private helpers that check inputs or add derived properties. At the end it pushes the params'
 * data into the record and stamps its entity type.
 */
using System;
using ZalriVio.Common.Enums;
using log4net;
using paCommon.Core.Logger;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.CitrixLicensing;
using CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema;
using CalnoRix.ZalriVio.Client.Records.GPU;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Service;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.TopConsumers;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records.BrowserURL;
using CalnoRix.ZalriVio.Client.Records.HorizonUag;
using CalnoRix.ZalriVio.Client.Records.MonitorRecord;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
	/// <summary>
	/// Both the params factory and the record factory live in one stateless class, so the
	/// table-to-type mapping in CreateCreationParamsByType and the table switch in CreateRecord
	/// have to be kept in step by hand.
	/// </summary>
	public class RecordCreationProvider : IRecordCreationProvider, IHierarchicalRecordFactory
	{
		public RecordCreationProvider()
		{
		}

		/// <summary>
		/// Used for a record that has no data yet: a fresh ZalriVioRecordData is made from the
		/// table name and id, so the record starts with only those two values.
		/// </summary>
		public RecordCreationParams CreateCreationParams(string tableName, string recordID, IServiceProvider serviceProvider)
		{
			RecordCreationParams RecordCreationParams = CreateCreationParamsByType(tableName);

			RecordCreationParams.Data = new Schema.ZalriVioRecordData(tableName, recordID);
			RecordCreationParams.ServiceProvider = serviceProvider;

			return RecordCreationParams;
		}

		/// <summary>
		/// Used when record data already exists; that object is attached as is, so properties that
		/// helpers such as CreateSessionRecord add later are written into the caller's own data
		/// object.
		/// </summary>
		public RecordCreationParams CreateCreationParams(Schema.ZalriVioRecordData data, IServiceProvider serviceProvider)
		{
			data.EnsureNotNull();

			RecordCreationParams RecordCreationParams = CreateCreationParamsByType(data.TableName);

			RecordCreationParams.Data = data;
			RecordCreationParams.ServiceProvider = serviceProvider;

			return RecordCreationParams;
		}

		/// <summary>
		/// Several tables share one params type: every hypervisor resource table uses
		/// HypervisorResourceCreationParam, the folder tables use FolderRecordCreationParams, and
		/// the view tables use AssoicationCreationParams. Any other name, such as RemoteAppUsage or
		/// AgentConnectionState, gets the base RecordCreationParams. A table that is added here
		/// also needs a case in CreateRecord, which throws for names it does not list.
		/// </summary>
		private static RecordCreationParams CreateCreationParamsByType(string tableName)
		{
			switch (tableName)
			{
				case "Accounts":
					return new AccountRecordCreationParams();
				case "Sessions":
					return new SessionRecordCreationParams();
				case "XD_Users":
					return new XDUserRecordCreationParam();
				case "UAG_NICs":
					return new HorizonUagNicCreationParams();
				case "Events":
					return new EventRecordCreationParams();
				case "vDisks":
					return new HypervisorResourceCreationParam();
				case "EventsForCorrelation":
					return new EventForCorrelationRecordCreationParams();
				case "ProcessGroups":
					return new ExecutableRecordCreationParams();
				case "AvdRemoteApps":
					return new AvdRemoteAppCreationParams();
				case "Hosts":
					return new HostRecordCreationParams();
				case "vGPUs":
					return new HypervisorResourceCreationParam();
				case "Datastores":
					return new HypervisorResourceCreationParam();
				case "ClusteredHosts":
					return new HypervisorResourceCreationParam();
				case "GPUs":
					return new HypervisorResourceCreationParam();
				case "Datastores on Hosts":
					return new HypervisorResourceCreationParam();
				case "LogicalDisks":
					return new LogicalDiskRecordCreationParams();
				case "FsLogixDisks":
					return new FsLogixDiskRecordCreationParams();
				case "Computers":
					return new MachineRecordCreationParams();
				case "Processes":
					return new ProcessRecordCreationParams();
				case "Services":
					return new ServiceRecordCreationParams();
				case "Citrix Licenses":
					return new CitrixLicenseCreationParams();
				case "Connections":
					return new RDPRecordCreationParams();
				case "XD_DeliveryGroups":
					return new XDResourceFolderCreationParam();
				case "Folders":
				case "HFolders":
				case "SiteFolder":
				case "AwsFolder":
				case "NetScalerFolder":
				case "XD_Folder":
					return new FolderRecordCreationParams();
				case "XD_VDA":
					return new XDVDARecordCreationParam();
				case "XD_Applications":
					return new XDPublishedAppsRecordCreationParam();
				case "XD_Brokers":
					return new XDBrokerRecordCreationParam();
				case "VMs":
					return new VMRecordCreationParams();
				case "CloudConnector":
					return new XDResourceCreationParam();
				case "CitrixConnectionAttempts":
					return new CitrixConnectionRecordCreationParam();
                case "CitrixConnectionFailureLog":
                    return new ConnectionFailureLogRecordCreationParam();
				case "RegistrationFailureEvents":
					return new RegistrationFailureEventRecordCreationParam();
				case "GlobalRegistrationFailureEvents":
					return new GlobalRegistrationFailureEventRecordCreationParam();

				case "RegistrationFailureIncidents":
					return new RegistrationFailureIncidentRecordCreationParam();
				case "ComputerView":
				case "AccountsView":
				case "SessionsView":
				case "HostsView":
					return new AssoicationCreationParams();
				case "TopProcessesView":
					return new TopConsumerCreationParams();
				case "AwsComputer":
					return new AwsResourceCreationParam();
				case "AwsWorkspace":
					return new AwsWorkspaceCreationParam();
				case "HDXSessions":
				case "LBServices":
				case "LBServiceGroups":
				case "LoadBalancers":
					return new NetScalerCreationParams();
				case "Gateways":
				case "NICs":
				case "STAs":
					return new NetScalerCreationParams();
				case "NetScalers":
					return new NetScalerConnectionCreationParams();
				case "AvdApplicationGroups":
				case "AvdWorkspaces":
				case "AvdHostPools":
				case "AvdUserSessions":
				case "AzureComputer":
				case "AzureVirtualDisk":
					return new AzureResourceCreationParam();
				case "XD_Sessions":
					return new XDSessionRecordCreationParam();
				case "XD_Application_Instances":
					return new XDPublishedAppsInstance();
				case "XD_SiteUsers":
					return new XDSiteUserRecordCreationParam();
				case "AzureFolder":
					return new AzureFolderCreationParam();
				case "MonitorMetrics":
					return new MonitorRecordCreationParams();
				case "UAGs":
					return new HorizonUagCreationParams();
				case "BrowserURL":
					return new BrowserURLRecordCreationParams();
				default:
					return new RecordCreationParams();
			}
		}

		/// <summary>
		/// Each case casts with "as", so when the params were not built by CreateCreationParams for
		/// the same table, the constructor receives null rather than a wrong-typed object. Tables
		/// that need checks or derived data go through the private helpers below; the rest are
		/// built directly.
		/// </summary>
		public paRecord CreateRecord(RecordCreationParams creationParams)
		{
			creationParams.EnsureNotNull("creationParams");
			Schema.ZalriVioRecordData recordData = creationParams.Data;
			recordData.EnsureNotNull("Data");

			string tableName = recordData.TableName;

			paRecord Record;

			switch (tableName)
			{
				case "Accounts":
					Record = CreateAccountRecord(creationParams);
					break;
				case "Services":
					Record = CreateService(creationParams);
					break;
				case "Sessions":
					Record = CreateSessionRecord(creationParams);
					break;
				case "XD_Users":
					// Direct constructor calls like this one depend on the params subtype that
					// CreateCreationParamsByType chose for the same table name.
					Record = new paXDUserRecord(creationParams as XDUserRecordCreationParam);
					break;
				case "UAG_NICs":
					Record = new HorizonUagNicRecord(creationParams as HorizonUagNicCreationParams);
					break;
				case "Events":
					Record = new paEventRecord(creationParams);
					break;
				case "vDisks":
					// vDisks, Datastores and Datastores on Hosts all go through
					// CreateHypervisorResource, which checks the params and returns them as
					// HypervisorResourceCreationParam before the record is built around them.
					Record = new paVDiskRecord(CreateHypervisorResource(creationParams));
					break;
				case "EventsForCorrelation":
					Record = new paEventForCorrelationRecord(creationParams as EventForCorrelationRecordCreationParams);
					break;
				case "XD_Applications":
					Record = new paXDPublishedApplicationRecord(creationParams as XDPublishedAppsRecordCreationParam);
					break;
				case "AvdApplicationGroups":
					Record = new paAvdApplicationGroup(creationParams as AzureResourceCreationParam);
					break;
				case "ProcessGroups":
					Record = CreateProcessGroupRecord(creationParams);
					break;
				case "AvdWorkspaces":
					Record = new paAvdWorkspace(creationParams as AzureResourceCreationParam);
					break;
				case "AvdUserSessions":
					Record = new paAvdUserSession(creationParams as AzureResourceCreationParam);
					break;
				case "AzureComputer":
					Record = new paAzureMachineRecord(creationParams as AzureResourceCreationParam);
					break;
				case "AvdRemoteApps":
					Record = new paAvdRemoteApp(creationParams as AvdRemoteAppCreationParams);
					break;
				case "MonitorMetrics":
					Record = new paMonitorRecord(creationParams as MonitorRecordCreationParams);
					break;
				case "RemoteAppUsage":
					// RemoteAppUsage and AgentConnectionState have no params subtype of their own,
					// so GeneralRecord receives the base RecordCreationParams.
					Record = new GeneralRecord(creationParams);
					break;
				case "Hosts":
					Record = CreateHostRecord(creationParams);
					break;
				case "vGPUs":
					Record = CreateVGpu(creationParams);
					break;
				case "ClusteredHosts":
					Record = CreateClusteredHostRecord(creationParams);
					break;
				case "CloudConnector":
					Record = new CloudConnectorRecord(creationParams as XDResourceCreationParam);
					break;
				case "VMs":
					Record = new paVirtualMachineRecord(creationParams as VMRecordCreationParams);
					break;
				case "XD_DeliveryGroups":
					Record = new paXDResourceFolder(creationParams as XDResourceFolderCreationParam);
					break;
				case "Folders":
				case "HFolders":
				case "SiteFolder":
				case "NetScalerFolder":
				case "XD_Folder":
				case "AwsFolder":
				case "AzureFolder":
					// AzureFolder is routed here together with the other folder tables, although
					// CreateCreationParamsByType gives it AzureFolderCreationParam rather than
					// FolderRecordCreationParams.
					Record = CreateFolder(creationParams as FolderRecordCreationParams);
					break;
				case "AwsWorkspace":
					Record = new paAwsWorkspaceRecord(creationParams as AwsWorkspaceCreationParam);
					break;
				case "AvdHostPools":
					Record = new paAvdHostPoolRecord(creationParams as AzureResourceCreationParam);
					break;
				case "XD_VDA":
					Record = new paXDVDARecord(creationParams as XDVDARecordCreationParam);
					break;
				case "XD_Sessions":
					Record = new paXDSessionRecord(creationParams as XDSessionRecordCreationParam);
					break;
				case "XD_Brokers":
					Record = new paXDBrokerRecord(creationParams as XDBrokerRecordCreationParam);
					break;
				case "CitrixConnectionFailureLog":
					Record = new ConnectionFailureLogRecord(creationParams as ConnectionFailureLogRecordCreationParam);
					break;
                case "CitrixConnectionAttempts":
                    Record = new CitrixConnectionRecord(creationParams as CitrixConnectionRecordCreationParam);
                    break;
				case "RegistrationFailureEvents":
					Record = new RegistrationFailureEventRecord(creationParams as RegistrationFailureEventRecordCreationParam);
					break;
				case "GlobalRegistrationFailureEvents":
					Record = new GlobalRegistrationFailureEventRecord(creationParams as GlobalRegistrationFailureEventRecordCreationParam);
					break;

				case "RegistrationFailureIncidents":
					Record = new RegistrationFailureIncidentRecord(creationParams as RegistrationFailureIncidentRecordCreationParam);
					break;
				case "ComputerView":
				case "AccountsView":
				case "SessionsView":
				case "HostsView":
					Record = new AssociationRecord(creationParams as AssoicationCreationParams);
					break;
				case "TopProcessesView":
					Record = new TopConsumerRecord(creationParams as TopConsumerCreationParams);
					break;
				case "Datastores":
					Record = new paDatastoreRecord(CreateHypervisorResource(creationParams));
					break;
				case "LogicalDisks":
					Record = CreateLogicalDiskRecord(creationParams);
					break;
				case "FsLogixDisks":
					Record = CreateFslogixDiskRecord(creationParams);
					break;
				case "AwsComputer":
					Record = new paAwsComputerResourceRecord(creationParams as AwsResourceCreationParam);
					break;
				case "BrowserURL":
					Record = new paBrowserURLRecord(creationParams as BrowserURLRecordCreationParams);
					break;
                case "XD_SiteUsers":
                    Record = new paXDSiteUserRecord(creationParams as XDSiteUserRecordCreationParam);
                    break;
				case "NetScalers":
					Record = new paNetScalerConnection(creationParams as NetScalerConnectionCreationParams);
					break;
				case "LoadBalancers":
					Record = new paLoadBalancerRecord(creationParams as NetScalerCreationParams);
					break;
                case "LBServiceGroups":
                    Record = new paLBServiceGroupRecord(creationParams as NetScalerCreationParams);
					break;
                case "Gateways":
                    Record = new paGatewayRecord(creationParams as NetScalerCreationParams);
					break;
				case "AzureVirtualDisk":
					Record = new paAzureDiskRecord(creationParams as AzureResourceCreationParam);
					break;
                case "LBServices":
                    Record = new paLBServiceRecord(creationParams as NetScalerCreationParams);
					break;
                case "HDXSessions":
                    Record = new paHDXSessionRecord(creationParams as NetScalerCreationParams);
					break;
				case "STAs":
					Record = new paSTARecord(creationParams as NetScalerCreationParams);
					break;
				case "NICs":
					Record = new paNICRecord(creationParams as NetScalerCreationParams);
					break;
				case "XD_Application_Instances":
					Record = new paXDApplicationInstanceRecord(creationParams as XDPublishedAppsInstance);
					break;
				case "GPUs":
					Record = CreateGpu(creationParams);
					break;
				case "Datastores on Hosts":
					Record = new paDSHARecord(CreateHypervisorResource(creationParams));
					break;
				case "Computers":
					Record = CreateMachine(creationParams);
					break;
				case "AgentConnectionState":
					Record = new GeneralRecord(creationParams);
					break;
				case "Processes":
					Record = CreateProcessRecord(creationParams);
					break;
				case "Citrix Licenses":
					Record = new CitrixLicensingRecord(creationParams as CitrixLicenseCreationParams);
					break;
				case "Connections":
					// RDP connection records are marked as not movable, while machine records
					// built in CreateMachine are marked movable.
					Record = new paRDPConnection(creationParams as RDPRecordCreationParams) { IsMovable = false };
					break;
				case "UAGs":
					Record = new HorizonUagRecord(creationParams as HorizonUagCreationParams);
					break;
				default:
					// Only the table names listed above can become records; any other name stops
					// here, even though CreateCreationParamsByType accepts every name.
					throw new NotSupportedException();
			}

			if (creationParams.Data != null)
			{
				// Loads the params data into the finished record, including properties the helpers
				// added just before, such as AccountGuid for sessions or IsLinux for Linux
				// machines.
				RecordUpdateResult UpdateRecordDataResult = Record.UpdateRecordData(creationParams.Data);

				// Written after UpdateRecordData, so the record's own EntityType, as an unsigned
				// 64-bit number, is the value the property holds when the record is returned.
				Record.Properties["EntityType"].Value = Convert.ToUInt64(Record.EntityType);
			}

			return Record;
		}

		/// <summary>
		/// Chooses between a Linux and a generic machine record based on the ComputerType that the
		/// caller set on the params.
		/// </summary>
		private paMachineRecord CreateMachine(RecordCreationParams p)
		{
			MachineRecordCreationParams machineParams = p as MachineRecordCreationParams;

			machineParams.EnsureNotNull();
			// FolderTree and TreeItem are not set by CreateCreationParams, so the caller must
			// supply them; the Linux branch reads TreeItem.ExtensionGuid.
			machineParams.FolderTree.EnsureNotNull();
			machineParams.TreeItem.EnsureNotNull();

			if (machineParams.ComputerType == global::ZalriVio.Common.Enums.ComputerType.Linux)
			{
				// These two properties are added to the shared Data before construction, so both
				// the Linux record's constructor and the later UpdateRecordData in CreateRecord
				// see them.
				machineParams.Data.AddOrUpdateProperty("ExtensionGuid", machineParams.TreeItem.ExtensionGuid);
				machineParams.Data.AddOrUpdateProperty("IsLinux", true);
				return new paLinuxComputerRecord(machineParams);
			}

			// Only non-Linux machine records get IsMovable set to true here; the Linux record
			// keeps whatever its constructor sets.
			return new paMachineRecord(machineParams) { IsMovable = true };
		}

		/// <summary>
		/// Builds an account key from the session's domain and user name, hashes it into an account
		/// id, and stores both on the data before the session record is built.
		/// </summary>
		private paSessionRecord CreateSessionRecord(RecordCreationParams p)
		{
			(p as SessionRecordCreationParams).EnsureNotNull();
			SessionRecordCreationParams scP = p as SessionRecordCreationParams;
			scP.Machine.EnsureNotNull();
			// The organization provider comes from the service provider that CreateCreationParams
			// attached, and it supplies the hash used as the account id.
			var oProvider = p.ServiceProvider.GetService(typeof(IOrganizationProvider)) as IOrganizationProvider;
			string domain = p.Data.GetPropertyValueOrDefault("sUserDomainName", null) as string;
			string user = p.Data.GetPropertyValueOrDefault("sUserName", null) as string;
			string key = $"{domain}\\{user}";
			// The lone separator left when both parts are missing is turned into an empty key, so
			// those sessions all hash the empty string rather than "\".
			if (string.Compare(key, "\\", true) == 0)
				key = "";
			Guid nAccountGuid = oProvider.ComputeHash(key);
			// The account id is stored as text next to the plain key, so the session data carries
			// both the readable account name and its hash.
			p.Data.AddOrUpdateProperty("AccountGuid", nAccountGuid.ToString());
			p.Data.AddOrUpdateProperty("sUserAccount", key);
			return new paSessionRecord(scP);
		}

		/// <summary>
		/// Public, unlike the other helpers, and it only checks the params and their Machine before
		/// building the service record.
		/// </summary>
		public paServiceRecord CreateService(RecordCreationParams p)
		{
			(p as ServiceRecordCreationParams).EnsureNotNull();
			(p as ServiceRecordCreationParams).Machine.EnsureNotNull();
			return new paServiceRecord(p as ServiceRecordCreationParams);
		}

		/// <summary>
		/// Derives an executable id and an account id by hashing values from the process data,
		/// stores them on the params, then picks a Linux or generic process record.
		/// </summary>
		private paProcessRecord CreateProcessRecord(RecordCreationParams p)
		{
			ProcessRecordCreationParams processParams = p as ProcessRecordCreationParams;

			processParams.EnsureNotNull();
			processParams.Machine.EnsureNotNull();

			var oProvider = p.ServiceProvider.GetService(typeof(IOrganizationProvider)) as IOrganizationProvider;
			// Convert.ToString turns a missing property into an empty string, so absent values add
			// nothing to the text that is hashed below.
			string name = Convert.ToString(p.Data.GetPropertyValueOrDefault("sName", null));
			string fileProductVersion = Convert.ToString(p.Data.GetPropertyValueOrDefault("sEXEProductVersion", null));
			string account = Convert.ToString(p.Data.GetPropertyValueOrDefault("sAccount", null));
			// The executable id hashes the name and product version run together, so "app.exe"
			// with "1.2" hashes "app.exe1.2"; the same name with another version gets another id.
			Guid nExePathGuid = oProvider.ComputeHash(name + fileProductVersion);
			// Each text is passed to NameTester together with the id computed from it.
			NameTester.Instance.AddItem(name + fileProductVersion, nExePathGuid);
			Guid nExeAccountGuid = oProvider.ComputeHash(account);
			NameTester.Instance.AddItem(account, nExeAccountGuid);
			// Unlike the session helper, these ids go onto the params object, not into the record
			// data.
			processParams.ExecutableId = nExePathGuid;
			processParams.AccountId = nExeAccountGuid;

			if (processParams.ComputerType == ComputerType.Linux)
			{
				return new paLinuxProcessRecord(processParams);
			}

			return new paProcessRecord(processParams);
		}


		/// <summary>
		/// When the params carry a process record, its name and version are copied into the group's
		/// data as Name and Version; without one, the data is left as the caller supplied it.
		/// </summary>
		private paProcessGroupRecord CreateProcessGroupRecord(RecordCreationParams p)
		{
			ExecutableRecordCreationParams processGroupParams = p as ExecutableRecordCreationParams;
			processGroupParams.EnsureNotNull();
			var processRecord = processGroupParams.Process;
			if (processRecord != null)
			{
				processGroupParams.Data.AddOrUpdateProperty("Name", processRecord.oData.sName);
				processGroupParams.Data.AddOrUpdateProperty("Version", processRecord.oData.sVersion);
			}

			return new paProcessGroupRecord(processGroupParams);
		}

		/// <summary>
		/// Same pattern as the process group: the account name and SID come from the attached
		/// process record's data when one is present.
		/// </summary>
		private paAccountRecord CreateAccountRecord(RecordCreationParams p)
		{
			AccountRecordCreationParams accountParams = p as AccountRecordCreationParams;
			accountParams.EnsureNotNull();
			var processRecord = accountParams.Process;
			if (processRecord != null)
			{
				accountParams.Data.AddOrUpdateProperty("Account", processRecord.oData.sAccount);
				accountParams.Data.AddOrUpdateProperty("AccountSid", processRecord.oData.sAccountSid);
			}

			return new paAccountRecord(accountParams);
		}

		/// <summary>
		/// Host records need the hypervisor connection on the params, and it is checked before
		/// construction.
		/// </summary>
		private paHostRecord CreateHostRecord(RecordCreationParams p)
		{
			(p as HostRecordCreationParams).EnsureNotNull();
			(p as HostRecordCreationParams).Connection.EnsureNotNull();

			var creationRecordParam = p as HostRecordCreationParams;
			return new paHostRecord(creationRecordParam);
		}

		/// <summary>
		/// Clustered hosts pass only the generic check in CreateHypervisorResource; unlike GPUs and
		/// vGPUs, no connection is checked.
		/// </summary>
		private ClusteredHostRecord CreateClusteredHostRecord(RecordCreationParams p)
		{
			return new ClusteredHostRecord(CreateHypervisorResource(p));
		}

		/// <summary>
		/// GPU and vGPU records both require a connection on the params, checked the same way as
		/// for hosts.
		/// </summary>
		private paGpuRecord CreateGpu(RecordCreationParams p)
		{
			(p as HypervisorResourceCreationParam).EnsureNotNull();
			(p as HypervisorResourceCreationParam).Connection.EnsureNotNull();

			var creationRecordParam = p as HypervisorResourceCreationParam;
			return new paGpuRecord(creationRecordParam);
		}


		private paVGpuRecord CreateVGpu(RecordCreationParams p)
		{
			(p as HypervisorResourceCreationParam).EnsureNotNull();
			(p as HypervisorResourceCreationParam).Connection.EnsureNotNull();

			var creationRecordParam = p as HypervisorResourceCreationParam;
			return new paVGpuRecord(creationRecordParam);
		}

		/// <summary>
		/// The record class is chosen from the tree item's eType, not from the table name, so one
		/// folder table can produce connections, containers or plain folders. Hypervisor and XD
		/// items are cast to their own tree item types and further split by folder type.
		/// </summary>
		private paFolderRecord CreateFolder(FolderRecordCreationParams p)
		{
			switch (p.TreeItem.eType)
			{
				case eItemType.HFolder:
				case eItemType.Hypervisor:
					cuHyperFolderTreeItem hFolder = p.TreeItem as cuHyperFolderTreeItem;
					hFolder.EnsureNotNull();
					return CreateHypervisorFolder(hFolder.FolderType, p);

				case eItemType.XDFolder:
				case eItemType.XDSite:
					cuXDFolderTreeItem xdFolder = p.TreeItem as cuXDFolderTreeItem;
					xdFolder.EnsureNotNull();
					return CreateXDFolder(xdFolder.FolderType, p);

				case eItemType.AwsFolder:
					return new AWS.paAwsContainer(p);

				case eItemType.AwsConnection:
					return new AWS.paAwsConnection(p);

				case eItemType.NetScalerFolder:
					var treeItem = p.TreeItem as cuNetScalerFolderTreeItem;
					// A NetScaler container can be moved only while its tree item does not
					// override presets; the cast assumes a NetScaler folder item always comes as a
					// cuNetScalerFolderTreeItem.
					return new NetScaler.paNetScalerContainer(p) { IsMovable = !treeItem.OverridePresets };

				case eItemType.LinuxDataCollectorFolder:
					return new LinuxDC.paLinuxDCContainer(p);

				case eItemType.LinuxDataCollectorConnection:
					return new LinuxDC.paLinuxDCConnection(p);

				case eItemType.AzureConnection:
					return new Azure.paAzureConnection(p);

				case eItemType.AzureResourceGroup:
					return new Azure.paAzureResourceGroup(p);

				case eItemType.Site:
					return new paSiteConnection(p);

				case eItemType.GpuConnection:
					return new paNvidiaGpuConnection(p);

				default:
					// A plain folder is movable only when its tree item has a non-empty ParentGuid
					// string; a root folder with null or empty ParentGuid stays fixed.
					return new paFolderRecord(p) { IsMovable = !string.IsNullOrEmpty(p.TreeItem.ParentGuid) };
			}
		}

		/// <summary>
		/// Hypervisor folders are split by HFolderType; any type not listed falls back to
		/// paHypervisorFolder.
		/// </summary>
		private paFolderRecord CreateHypervisorFolder(HFolderType folderType, FolderRecordCreationParams p)
		{
			switch (folderType)
			{
				case HFolderType.Folder:
					// Unlike the default folder case, this checks ParentGuid with IsGuidEmpty, so
					// a container whose parent guid is the empty guid is not movable.
					return new paHyperContainter(p) { IsMovable = !(p.TreeItem.ParentGuid.IsGuidEmpty()) };
				case HFolderType.HypervisorConnection:
					// A VolatileHypervisorConnectionItem tree item becomes a clustered hypervisor
					// connection; any other connection item gets the standard connection record.
					if (p.TreeItem is VolatileHypervisorConnectionItem)
					{
						return new ClusteredHypervisorConnection(p);
					}
					return new paHypervisorConnection(p);
				case HFolderType.vSAN:
					return new paVsanFolder(p);
				default:
					return new paHypervisorFolder(p);
			}
		}


		/// <summary>
		/// Site and RegisteredSite both become a site connection; unlisted types fall back to a
		/// container with no IsMovable set, unlike the Folder case.
		/// </summary>
		private paFolderRecord CreateXDFolder(XDFolderTypes folderType, FolderRecordCreationParams p)
		{
			switch (folderType)
			{
				case XDFolderTypes.Folder:
					return new XenDesktop.paXDContainer(p) { IsMovable = !(p.TreeItem.ParentGuid.IsGuidEmpty()) };
				case XDFolderTypes.Site:
				case XDFolderTypes.RegisteredSite:
					return new paXDSiteConnection(p);
				case XDFolderTypes.ResourceFolder:
					return new XenDesktop.paXDParentResourceFolder(p);
				default:
					return new paXDContainer(p);
			}
		}



		/// <summary>
		/// Logical disks on Linux machines get the Linux record type; every other ComputerType,
		/// including an unset one, gets the generic disk record.
		/// </summary>
		private paLogicalDiskRecord CreateLogicalDiskRecord(RecordCreationParams p)
		{
			var creationRecordParam = p as LogicalDiskRecordCreationParams;
			if (creationRecordParam.ComputerType == ComputerType.Linux)
			{
				return new LinuxDC.paLinuxLogicalDiskRecord(creationRecordParam);
			}

			return new paLogicalDiskRecord(creationRecordParam);
		}

		/// <summary>
		/// No checks are made here; the params are cast and passed to the constructor as they are.
		/// </summary>
		private paFsLogixDiskRecord CreateFslogixDiskRecord(RecordCreationParams p)
		{
			var creationRecordParam = p as FsLogixDiskRecordCreationParams;
			return new paFsLogixDiskRecord(creationRecordParam);
		}

		/// <summary>
		/// Shared by vDisks, Datastores, Datastores on Hosts and ClusteredHosts: it runs the check
		/// on the cast params and returns them typed as HypervisorResourceCreationParam for the
		/// record constructors.
		/// </summary>
		private HypervisorResourceCreationParam CreateHypervisorResource(RecordCreationParams p)
		{
			(p as HypervisorResourceCreationParam).EnsureNotNull();
			return p as HypervisorResourceCreationParam;
		}
	}
}
