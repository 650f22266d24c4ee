/*
 * Builds a column-descriptor table for every incident type and keeps a static registry of named
 * reader and writer providers. The tables are built once, through the lazily created Current
 * instance. The constructor fills _schema by calling one builder per eIncidentType key. Each
 * builder starts from AddCommonSchema or GetCommonSchema and adds its own columns; a final pass
 * then gives a width of 120 to every repository whose width is still zero. Descriptors store only
 * provider names, which are looked up later through GetIncidentProvider among the entries added by
 * RegisterIncidentProvider, four of them during construction. The public methods return cached
 * tables or columns, build fresh tables of group summary columns, and tell which types count as
 * stress incidents.
 */
using System;
using System.Collections.Generic;
using paConsole.UI.IncidentsViewer.DataManger;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.IncidentsViewer;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;

namespace CalnoRix.ZalriVio.Incidents
{
	public partial class IncidentsSchema
	{
		#region singleton
		/// <summary>
		/// Holds the shared instance. It stays null until the first read of Current, and nothing in
		/// this class resets it afterwards.
		/// </summary>
		static IncidentsSchema _current = null;
		/// <summary>
		/// Entry point for the cached schema. The static Schema property reads through it, so the
		/// first use of Schema also builds every table and registers the built-in providers.
		/// </summary>
		public static IncidentsSchema Current
		{
			get
			{
				// The first read constructs the instance, which runs CreateSchema and
				// LoadIncidentProviders. Every later read returns that same object without
				// rebuilding anything.
				if (_current == null)
					_current = new IncidentsSchema();

				return _current;
			}
		}
		#endregion

		#region Provider const

		/// <summary>
		/// These constants are the keys that descriptors store in ReaderProviderName and
		/// WriterProviderName, and the keys that RegisterIncidentProvider files providers under. A
		/// descriptor finds its provider only when the two strings match exactly. Changing a value
		/// here detaches every column that names it from whatever was registered under the old
		/// text.
		/// </summary>
		public const string Const_DefaultProvider = "DefaultProvider";

		public const string Const_EnumProvider = "EnumProvider";
		public const string Const_FolderNameProvider = "FolderNameProvider";
		public const string Const_ComputerNameProvider = "ComputerNameProvider";

		public const string Const_TriggerNameProvider = "TriggerNameProvider";
		/// <summary>
		/// Private, but also exposed under a second public name, Const_EncryptedPropertyProvider,
		/// which holds the same string. Columns that use the public name therefore resolve to the
		/// reader that LoadIncidentProviders registers under this constant.
		/// </summary>
		const String ConstEncryptDecryptProvider = "EncryptDecryptProvider";
		/// <summary>
		/// Used only by the TimeStamp column in AddCommonSchema and by LoadIncidentProviders, which
		/// registers IncidentTimePropertyReader under it. The two uses must stay in step for
		/// TimeStamp to get its reader.
		/// </summary>
		const string ConstDateTimeProvider = "DateTimeProvider";
		/// <summary>
		/// Only the string value is the registry key; the constant's name plays no part in the
		/// lookup. The raw-message reader is registered under this value, and the MessageParams and
		/// FullMessage columns name it as their reader.
		/// </summary>
		public const String Const_RawMessageProvider = "RawMessageTimeProvider";

		public const String Const_CounterDisplayNameProvider = "CounterDisplayNameProvider";
		/// <summary>
		/// Used only as the reader name of the History column built in
		/// GetAdditionalColumnsForGroup. It is not registered anywhere in the code shown.
		/// </summary>
		const string ConstHistoryBarProvider = "HistoryBarProvider";
		public const string Const_CounterValueProvider = "CounterValueProvider";
		public const string Const_SessionsCountGroupProvider = "SessionsCountGroupProvider";
		public const string Const_UptimeProvider = "UptimeProvider";
		public const string Const_IncidentProvider = "IncidentProvider";
		public const string Const_StressedCounterProvider = "StressedCounterProvider";
		public const string Const_AdditionalPropertiesProvider = "AdditionalPropertiesProvider";
		public const string Const_EncryptedPropertyProvider = ConstEncryptDecryptProvider;
		public const string Const_EncryptedSessionAccountPropertyProvider = "EncryptedSessionAccountProvider";
		public const string Const_EncryptedAdditionalPropertyProvider = "IncidentsEncryptedAdditionalPrvider";
		public const string Const_TimeSpanProvider = "TimeSpanProvider";
		public const string Const_IsManagedProvider = "IsManagedProvider";
		public const string Const_IncidentUptimeWriteProvider = "IncidentUptimeWriteProvider";
		public const string Const_IncidentTotalMemoryInstalledProvider = "IncidentTotalMemoryInstalledProvider";
		public const string Const_NotManagedComputerNameProvider = "NotManagedComputerNameProvider";
		public const string Const_IncidentTypeProvider = "IncidentTypeProvider";

		#endregion

		#region Schema

		/// <summary>
		/// Maps each incident type to its table descriptor. CreateSchema fills it once, and this
		/// class never clears it. The lookup methods hand out the stored descriptor objects
		/// themselves, not copies, so a caller that edits a returned descriptor changes the shared
		/// schema for everyone.
		/// </summary>
		private Dictionary<eIncidentType, IncidentsTableDescriptor> _schema = new Dictionary<eIncidentType, IncidentsTableDescriptor>();

		/// <summary>
		/// Static shortcut that forces Current to be created and returns its live dictionary, not a
		/// copy. If another instance is made through the public constructor, this property still
		/// reads only Current's table.
		/// </summary>
		public static Dictionary<eIncidentType, IncidentsTableDescriptor> Schema { get { return Current._schema; } }

		#endregion

		/// <summary>
		/// CreateSchema only records provider names in the descriptors and never looks them up, so
		/// it does not depend on LoadIncidentProviders having run first. The provider registry is
		/// static, so each construction registers the same four keys again.
		/// </summary>
		public IncidentsSchema()
		{
			CreateSchema();
			LoadIncidentProviders();
		}

		/// <summary>
		/// create the incident schema
		/// </summary>
		private void CreateSchema()
		{
			// The key, not the builder's name, decides which incident type a table serves. For
			// example, FolderStress is served by GetLogonBottlenecksSchema and HostStress by
			// GetComputerDownSchema. Every builder returns a new table with new descriptors, so no
			// two keys share descriptor objects. The indexer assignment replaces an existing entry
			// instead of throwing, so repeating a key would keep only the last table.
			_schema[eIncidentType.FolderStress] = GetLogonBottlenecksSchema();
			_schema[eIncidentType.ComputerStress] = GetGeneralXenAppCIFSSchema();
			_schema[eIncidentType.SessionStress] = GetSessionsLogonSchema();
			_schema[eIncidentType.ProcessStress] = GetProcessesRunningSchema();
			_schema[eIncidentType.AccountStress] = GetXenServerSchema();
			_schema[eIncidentType.ExecutableStress] = GetEventLogSchema();
			// The EventEntryRecieved, ProcessStarted and ProcessExited tables, the two logon
			// tables, and the SessionStateChanged, ComputerDown, ScheduledSnapshot and Scheduled
			// tables are all built directly on AddCommonSchema. They therefore lack the Counters,
			// CategoryId, TableName, CounterName, Serverity and Value columns that GetCommonSchema
			// adds.
			_schema[eIncidentType.EventEntryRecieved] = GetGpeStartEndSchema();
			_schema[eIncidentType.ProcessStarted] = GetGpeStartSchema();
			_schema[eIncidentType.ProcessExited] = GetGpeEndSchema();
			// UserLoggedOn and UserLoggedOff share the same builder. Each call creates
			// separate descriptor objects, so changing one table does not affect the other.
			_schema[eIncidentType.UserLoggedOn] = GetSessionsLogoffSchema();
			_schema[eIncidentType.UserLoggedOff] = GetSessionsLogoffSchema();
			_schema[eIncidentType.SessionStateChanged] = GetSessionStateChangeSchema();
			_schema[eIncidentType.ComputerDown] = GetProcessesStartEndSchema();
			_schema[eIncidentType.ScheduledSnapshot] = GetUptimeChangeSchema();
			_schema[eIncidentType.HostStress] = GetComputerDownSchema();
			_schema[eIncidentType.DatastoreStress] = GetLowMemorySchema();
			_schema[eIncidentType.DSHAStress] = GetLowDiskSpaceSchema();
			_schema[eIncidentType.VDiskStress] = GetvDiskSchema();
			_schema[eIncidentType.LogicalDiskStress] = GetLogicalDiskPerformanceSchema();
			_schema[eIncidentType.FsLogixDiskStress] = GetHealthSchema();
			_schema[eIncidentType.NetScalerStress] = GetNetScalerSchema();
			_schema[eIncidentType.LoadBalancerStress] = GetVPXLoadBalancerSchema();
			_schema[eIncidentType.LBServiceGroupStress] = GetLBLoadBalancingServiceGroupSchema();
			_schema[eIncidentType.LBServiceStress] = GetLBLoadBalancingServiceSchema();
			_schema[eIncidentType.GatewayStress] = GetVPNVirtualServerSchema();
			_schema[eIncidentType.NICStress] = GetNetworkInterfaceCardSchema();
			_schema[eIncidentType.Scheduled] = GetdatastorePerformanceSchema();
			_schema[eIncidentType.AvdHostPoolStress] = GetAVDHostPoolsSchema();
			_schema[eIncidentType.AvdWorkspaceStress] = GetAVDWorkspacesSchema();
			_schema[eIncidentType.AvdApplicationGroupStress] = GetAVDApplicationGroupsSchema();
			_schema[eIncidentType.NetScalerSTAStress] = GetVPNServiceSchema();
			_schema[eIncidentType.CitrixLicensingStress] = GetLicenseStatusSchema();
			_schema[eIncidentType.CitrixConnectionFailureLogStress] = GetConnectionFailuresSchema();
			// RegistrationFailureEvent and RegistrationFailureIncident both get the plain
			// GetCommonSchema table with no extra columns. These are the only types outside
			// IsStressIncident whose tables include the counter and severity columns.
			_schema[eIncidentType.RegistrationFailureEvent] = GetProcessesTerminatedSchema();
			_schema[eIncidentType.RegistrationFailureIncident] = GetProcessesLoginTimeSchema();
			_schema[eIncidentType.Uag] = GetAccessRightsSchema();
			_schema[eIncidentType.GpuStress] = GetNvidiaGpuSchema();
			_schema[eIncidentType.VGpuStress] = GetNvidiaVGpuSchema();


			// Runs after every table is stored, because it walks only _schema.Values. Any
			// repository whose Width was never set, and so is still zero, is widened to 120. For
			// example, TotalProcesses in GetEventLogSchema and every column from either
			// GetSimpleIncidentPropertyDescriptor overload end up at 120. Columns with an explicit
			// width, such as Machine at 200, are left alone.
			foreach (var tableDescriptor in _schema.Values)
			{
				foreach (var propertyDescriptor in tableDescriptor.Columns.Values)
				{
					// A null entry is skipped rather than dereferenced, so the width pass cannot
					// throw on it.
					if (propertyDescriptor == null)
						continue;

					// The null-conditional yields null for descriptors without a repository, such
					// as the Id columns or a ComputerName whose repository was cleared. Null never
					// equals 0, so those descriptors are skipped, and the assignment below only
					// runs when Repository is non-null.
					if (propertyDescriptor.Repository?.Width == 0)
					{
						propertyDescriptor.Repository.Width = 120;
					}
				}
			}
		}

		/// <summary>
		/// Table for HostStress: the shared stress columns plus host hardware and hypervisor
		/// properties, with the machine column taken out of the viewer. HostName is the only
		/// encrypted column here and the only added one that is filtered by default. The rest are
		/// plain strings or numbers read and written by the default provider, and every added
		/// repository starts hidden.
		/// </summary>
		private IncidentsTableDescriptor GetComputerDownSchema()
		{
			var tableSchema = GetCommonSchema();

			IncidentPropertyDescriptor descriptor = null;

			// HostName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "HostName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Host Name", Visible = false, Width = 250, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			// Each column is stored under its own Name, so the key and Name always agree. Storing
			// a second descriptor with the same Name replaces the first.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// HypervisorType
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "HypervisorType", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Hypervisor Type", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Version	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Version", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Version", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;



			// CPUCores	
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "CPUCores",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(int),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "CPU Cores", Visible = false, Width = 200
				}
			};
			// CPUCores and CPUSockets set no group-by or default-filter flags, so those flags keep
			// whatever defaults IncidentPropertyRepository has. All the other added columns here
			// are explicitly group-by filters that are off by default.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CPUSockets
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "CPUSockets",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(int),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "CPU Sockets", Visible = false, Width = 200
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// InstalledMemory
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "InstalledMemory",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(float),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Installed Memory", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ServerVendor	
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "ServerVendor",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(string),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Server Vendor", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ServerModel	
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "ServerModel",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(string),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Server Model", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CPUModel
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "CPUModel",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(string),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "CPU Model", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			//Hyperthreading
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "Hyperthreading",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(float),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Hyperthreading", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			//HypervisorVersion
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "HypervisorVersion",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(string),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "HypervisorVersion", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			//NumberofNICs
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "NumberofNICs",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(float),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Number of NICs", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			//MaintenanceMode	
			descriptor = new IncidentPropertyDescriptor()
			{
				Name = "MaintenanceMode",
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(float),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Maintenance Mode", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			tableSchema.Columns["ComputerName"].IsInViewer = false;
			// Clearing the repository makes the width pass in CreateSchema skip this column. These
			// two statements do what SetComputerNameAsNoneViewerColumn does. Like that method,
			// they rely on GetCommonSchema having been called with computer columns enabled,
			// because otherwise ComputerName is absent and the indexer lookup fails.
			tableSchema.Columns["ComputerName"].Repository = null;

			return tableSchema;
		}

		/// <summary>
		/// Table for ExecutableStress: the shared stress columns plus executable identity columns.
		/// The machine column stays in the viewer but is removed from the group-by filters. Every
		/// added column except TotalProcesses is both a group-by filter and filtered by default.
		/// TotalProcesses sets no width or filter flags.
		/// </summary>
		private IncidentsTableDescriptor GetEventLogSchema()
		{
			var tableSchema = GetCommonSchema();

			// Indexes straight into ComputerName's repository. It exists only because
			// GetCommonSchema is called with add_ComputerCols left at true; with false there would
			// be no such column to index.
			tableSchema.Columns["ComputerName"].Repository.IsGroupByFilter = false;

			IncidentPropertyDescriptor descriptor = null;

			//TotalProcesses
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalProcesses", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Total Processes", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ImageName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ImageName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Image Name", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// EXEVersion	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "EXEVersion", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "EXE Version", Visible = false, Width = 250, IsGroupByFilter = true, IsFilterByDefault = true
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// XDPublishedAppName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "XDPublishedAppName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "XD Published App Name", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
				}

				#region ExecuteableType

			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			// The region directives around these initializers are only preprocessor markers and do
			// not change which properties are set. ExecuteableType is stored under that Name but
			// shown under the header Type.
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ExecuteableType", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Type", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
				}

				#endregion

				#region XDAppEnabled
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "XDAppEnabled", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "XD App Enabled", Visible = false, Width = 150, IsGroupByFilter = true, IsFilterByDefault = true
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion
			return tableSchema;
		}

		/// <summary>
		/// Table for SessionStress: the shared stress columns plus session timing, identity and
		/// client columns. Account name, domain, client name and initial program are read and
		/// written through the encrypted provider with IsEncrypted set. The trailing simple columns
		/// come from the bool overload of GetSimpleIncidentPropertyDescriptor.
		/// </summary>
		private IncidentsTableDescriptor GetSessionsLogonSchema()
		{
			var tableSchema = GetCommonSchema();

			IncidentPropertyDescriptor descriptor = null;

			// SessionID
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionID", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Session ID", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// LogonTime
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "LogonTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Logon Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// IdleTime
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "IdleTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(TimeSpan), ReaderProviderName = Const_TimeSpanProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Idle Time", Visible = false
				},
			};
			// IdleTime is the one column here whose two providers differ: it is read through the
			// TimeSpan provider but written through the default provider.
			tableSchema.Columns[descriptor.Name] = descriptor;



			// ConnectTime
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ConnectTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Connect Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DisconnectTime
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "DisconnectTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Disconnect Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "UserName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Account Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// AccountDomain	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "AccountDomain", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Account Domain", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ClientName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ClientName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Client Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// SessionState	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionState", SourceType = eSourcePropertyType.Property, ViewerTypeName = "CalnoRix.ZalriVio.e_SessionState", ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Session State", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// SessionState names its viewer type as a string through ViewerTypeName instead of
			// typeof. The compiler therefore does not check that type, and renaming the enum would
			// not be caught here. It is read through the enum provider and written by the default
			// provider.
			tableSchema.Columns[descriptor.Name] = descriptor;


			// InitialProgram	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "InitialProgram", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Initial Program", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CitrixReceiverVersion
			descriptor = GetSimpleIncidentPropertyDescriptor("CitrixReceiverVersion", "Receiver Version", false);
			// Passing false as the third argument selects the overload that takes isEncrypted,
			// because a bool cannot convert to Type. Calls that pass null or a Type select the
			// other overload. Here the result is a plain string column with the default reader and
			// the incident provider as writer.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// sBranchName
			descriptor = GetSimpleIncidentPropertyDescriptor("sBranchName", "Branch Name", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserLogonServer
			descriptor = GetSimpleIncidentPropertyDescriptor("UserLogonServer", "Logon Server", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ClientIP
			descriptor = GetSimpleIncidentPropertyDescriptor("ClientIP", "Client IP", true);
			// With true, ClientIP gets the encrypted provider as both reader and writer and is
			// marked IsEncrypted. It is the only encrypted column among the simple ones in this
			// table.
			tableSchema.Columns[descriptor.Name] = descriptor;


			// XDDeliveryGroup
			descriptor = GetSimpleIncidentPropertyDescriptor("XDDeliveryGroup", "XD Delivery Group", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "NotManagedComputerName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_NotManagedComputerNameProvider,
				IsEncrypted = true, IsInViewer = false
			};
			// NotManagedComputerName has no repository and IsInViewer is false, so it carries data
			// without a viewer column and the width pass skips it. It is read through the
			// encrypted provider but written through the dedicated not-managed-computer-name
			// provider.
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		/// <summary>
		/// Table for ProcessStress: the shared stress columns plus process identity, version,
		/// owner, priority and timestamps. User and CommandLine are the columns read and written
		/// through the encrypted provider. ImageName and ImageVersion are the only added columns
		/// filtered by default, both at the widths given here.
		/// </summary>
		private IncidentsTableDescriptor GetProcessesRunningSchema()
		{
			var tableSchema = GetCommonSchema();

			IncidentPropertyDescriptor descriptor = null;

			// PID
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "PID", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "PID", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// SessionID
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionID", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true
				, Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Session ID", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;


			// StartTime
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "StartTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true
				, Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Start Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			#region ImageName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ImageName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider, IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Image Name", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region ImageVersion
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ImageVersion", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider, IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "EXE Version", Visible = false, Width = 250, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			#endregion

			#region productname
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ProductName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Product Name", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region ProductVersion
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ProductVersion", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true, Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Product Version", Visible = false, Width = 250, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region Manufacturer
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Manufacturer", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true, Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Manufacturer", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			#endregion

			#region Username
			// The column's Name is User while its header reads User Name. Lookups and the incoming
			// property use the Name, not the header.
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "User", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "User Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region CommandLine
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CommandLine", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Command Line", Visible = false, Width = 350, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region Priority
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Priority", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider, IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Priority", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CreatedTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Created Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ModifiedTime", SourceType = eSourcePropertyType.Property, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Modified Time", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			#region Description
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Description", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Description", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			#endregion

			return tableSchema;
		}

		/// <summary>
		/// Table for AccountStress: session and process totals plus the account name and domain,
		/// both read and written through the encrypted provider. The account name is filtered by
		/// default.
		/// </summary>
		private IncidentsTableDescriptor GetXenServerSchema()
		{
			var tableSchema = GetCommonSchema();

			// Like the ExecutableStress table, this one keeps the machine column but stops
			// offering it as a group-by filter. It relies on ComputerName having been added by
			// GetCommonSchema.
			tableSchema.Columns["ComputerName"].Repository.IsGroupByFilter = false;

			IncidentPropertyDescriptor descriptor = null;

			//TotalSessions
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalSessions", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Total Sessions", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// TotalProcesses
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalProcesses", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Total Processes", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;


			// AccountName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "AccountName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Account Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// AccountDomain	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "AccountDomain", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = false,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Account Domain", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// AccountDomain has IsInViewer set to false but still carries a repository, so the
			// width pass in CreateSchema still gives it 120.
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		/// <summary>
		/// Table for ComputerStress: machine inventory columns, uptime and session-count groupings,
		/// managed-state columns and host placement. UptimeGroup is read into UptimeObject by the
		/// uptime reader and written by the uptime write provider. SessionCountGroup is read into
		/// SessionsCountGroupObject by its own reader. IsManagedComputer and NotManagedComputerName
		/// have dedicated writers and no viewer column.
		/// </summary>
		private IncidentsTableDescriptor GetGeneralXenAppCIFSSchema()
		{
			var tableSchema = GetCommonSchema();

			IncidentPropertyDescriptor descriptor = null;

			// Manufacturer	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Manufacturer", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Manufacturer", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Model
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Model", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Model", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			tableSchema.Columns[descriptor.Name] = descriptor;

			// OS	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "OS", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "OS", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			tableSchema.Columns[descriptor.Name] = descriptor;

			// ServicePack	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ServicePack", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Service Pack", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			tableSchema.Columns[descriptor.Name] = descriptor;

			// SystemType
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SystemType", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "System Type", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CPUCount	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CPUCount", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "CPU Logical Processors", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;


			// TotalMemoryInstalled	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalMemoryInstalled", SourceType = eSourcePropertyType.Property, ViewerType = typeof(float), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_IncidentTotalMemoryInstalledProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Total Memory Installed", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			// TotalMemoryInstalled is read by the default provider but written by the dedicated
			// total-memory provider, so storing and reading this value go through different code.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UptimeGroup
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "UptimeGroup", SourceType = eSourcePropertyType.Property, ViewerType = typeof(UptimeObject), ReaderProviderName = Const_UptimeProvider,
				WriterProviderName = Const_IncidentUptimeWriteProvider, IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Uptime", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// SessionCountGroup
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionCountGroup", SourceType = eSourcePropertyType.Property, ViewerType = typeof(SessionsCountGroupObject), Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Sessions Count Group", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
				ReaderProviderName = Const_SessionsCountGroupProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DomainRole
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "DomainRole", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Domain Role", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			tableSchema.Columns[descriptor.Name] = descriptor;

			// IsManagedComputer

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "IsManagedComputer", SourceType = eSourcePropertyType.Property, ViewerType = typeof(bool), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_IsManagedProvider,
				IsEncrypted = false, IsInViewer = false
			};

			// IsManagedComputer has no repository and is kept out of the viewer. It is written
			// through the is-managed provider, and the width pass skips it.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// NotManagedComputerName

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "NotManagedComputerName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_NotManagedComputerNameProvider,
				IsEncrypted = true, IsInViewer = false
			};

			tableSchema.Columns[descriptor.Name] = descriptor;

			//HostName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "HostName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Host Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// HostName sets no width, so the CreateSchema pass gives it 120. In the HostStress
			// table the same column is built at 250 and filtered by default.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// HypervisorType
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "HypervisorType", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Hypervisor Type", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		/// <summary>
		/// Table for FolderStress: only the shared stress columns, with the folder column filtered
		/// by default and the machine column dropped from the group-by filters. Both changes write
		/// into repositories that AddCommonSchema creates, so they must come after GetCommonSchema.
		/// </summary>
		private IncidentsTableDescriptor GetLogonBottlenecksSchema()
		{
			var tableSchema = GetCommonSchema();
			tableSchema.Columns["ComputerName"].Repository.IsGroupByFilter = false;

			// set default filters
			tableSchema.Columns["FolderName"].Repository.IsFilterByDefault = true;

			return tableSchema;
		}

		/// <summary>
		/// Table for DatastoreStress. It uses the Type-taking overload, where a null viewer type
		/// means string. The name column is a group-by filter that is on by default. The capacity
		/// column is a visible float kept out of the group-by filters. The remaining columns are
		/// hidden string group-by filters, and the machine column is taken out of the viewer.
		/// </summary>
		private IncidentsTableDescriptor GetLowMemorySchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// DatastoreName
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreName", "Datastore Name", null, false, true, true);
			// Worked example of the Type overload: the arguments null, false, true, true give a
			// string column that is hidden, offered as a group-by filter and filtered by default.
			// It is read and written by the default provider and gets width 120 later.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DatastorePath	
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastorePath", "Datastore Path", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DatastoreType	
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreType", "Datastore Type", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// MaintenanceMode	
			descriptor = GetSimpleIncidentPropertyDescriptor("MaintenanceMode", "Maintenance Mode", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;



			// DatastoreCapacity
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreCapacity", "Capacity", typeof(float), true, false, false);
			// The arguments typeof(float), true, false, false give a float column that is visible,
			// not a group-by filter and not filtered by default.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// LocalDatastore	
			descriptor = GetSimpleIncidentPropertyDescriptor("LocalDatastore", "Local Datastore", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;


			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		/// <summary>
		/// Table for DSHAStress: the datastore columns of GetLowMemorySchema without
		/// LocalDatastore, plus a HostName that is filtered by default, and with DSHACapacity in
		/// place of DatastoreCapacity. The machine column is again taken out of the viewer.
		/// </summary>
		private IncidentsTableDescriptor GetLowDiskSpaceSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// DatastoreName
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreName", "Datastore Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DatastorePath	
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastorePath", "Datastore Path", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// HostName	
			descriptor = GetSimpleIncidentPropertyDescriptor("HostName", "Host Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DatastoreType	
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreType", "Datastore Type", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// MaintenanceMode	
			descriptor = GetSimpleIncidentPropertyDescriptor("MaintenanceMode", "Maintenance Mode", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;


			// DSHACapacity	
			descriptor = GetSimpleIncidentPropertyDescriptor("DSHACapacity", "Capacity", typeof(float), true, false, false);
			tableSchema.Columns[descriptor.Name] = descriptor;


			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		/// <summary>
		/// Table for VDiskStress. It has three identity columns filtered by default: the virtual
		/// disk file name, VM name and datastore name. DiskCapacity is a visible float, the other
		/// columns are hidden string group-by filters, and the machine column is removed from the
		/// viewer.
		/// </summary>
		private IncidentsTableDescriptor GetvDiskSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;
			// vDiskFileName
			descriptor = GetSimpleIncidentPropertyDescriptor("vDiskFileName", "Virtual Disk File Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// VMName
			descriptor = GetSimpleIncidentPropertyDescriptor("VMName", "VM Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// DatastoreName
			descriptor = GetSimpleIncidentPropertyDescriptor("DatastoreName", "Datastore Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// DiskMode	
			descriptor = GetSimpleIncidentPropertyDescriptor("DiskMode", "Disk Mode", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// ControllerLabel	
			descriptor = GetSimpleIncidentPropertyDescriptor("ControllerLabel", "Controller Label", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// ControllerSummary	
			descriptor = GetSimpleIncidentPropertyDescriptor("ControllerSummary", "Controller Summary", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// DiskCapacity	
			descriptor = GetSimpleIncidentPropertyDescriptor("DiskCapacity", "Disk Capacity", typeof(float), true, false, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// DiskType	
			descriptor = GetSimpleIncidentPropertyDescriptor("DiskType", "Disk Type", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// Attachedto	
			descriptor = GetSimpleIncidentPropertyDescriptor("Attachedto", "Attached to", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// WriteThrough	
			descriptor = GetSimpleIncidentPropertyDescriptor("WriteThrough", "Write Through", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;
			// ThinProvisioned	
			descriptor = GetSimpleIncidentPropertyDescriptor("ThinProvisioned", "Thin Provisioned", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		/// <summary>
		/// Table for LogicalDiskStress. Unlike the datastore and NetScaler tables, it keeps the
		/// machine column in the viewer. The capacity column is stored under the Name
		/// LogicalDiskCapacity and shown under the header Capacity.
		/// </summary>
		private IncidentsTableDescriptor GetLogicalDiskPerformanceSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// DiskName
			descriptor = GetSimpleIncidentPropertyDescriptor("DiskName", "Disk Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// FileSystem	
			descriptor = GetSimpleIncidentPropertyDescriptor("FileSystem", "File System", null, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Capacity	
			descriptor = GetSimpleIncidentPropertyDescriptor("LogicalDiskCapacity", "Capacity", typeof(float), true, false, false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		private IncidentsTableDescriptor GetHealthSchema()
		{
			// Table for FsLogixDiskStress. The arguments true, false keep ComputerId and
			// ComputerName but make FolderName no longer a group-by filter. The following calls
			// add columns through AddSchemaHelper instead of assigning descriptors directly.
			var tableSchema = GetCommonSchema(true, false);

			AddSchemaHelper(tableSchema, "DiskName", "Disk Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "Health", "Health", typeof(float), true, false, false);
			AddSchemaHelper(tableSchema, "FreeSpacePercentage", "% Free Space", typeof(float), true, false, false);
			AddSchemaHelper(tableSchema, "FsLogixDiskPercentageEmptyBlocks", "FSLogix Disk % Empty Blocks", typeof(float), true, false, false);
			AddSchemaHelper(tableSchema, "FsLogixDiskMountTime", "FSLogix Disk Mount Total Time", typeof(float), true, false, false);
			// With only a name and header, AddSchemaHelper's defaults make FsLogixDiskPath a
			// hidden string column that is a group-by filter but not filtered by default.
			AddSchemaHelper(tableSchema, "FsLogixDiskPath", "FSLogix Path");

			return tableSchema;
		}

		/// <summary>
		/// Table for NetScalerStress: name and version as string group-by filters, both filtered by
		/// default, with the machine column removed from the viewer.
		/// </summary>
		private IncidentsTableDescriptor GetNetScalerSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// NetScalerName
			descriptor = GetSimpleIncidentPropertyDescriptor("NetScalerName", "NetScaler Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// NetScalerVersion
			descriptor = GetSimpleIncidentPropertyDescriptor("NetScalerVersion", "NetScaler Version", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		/// <summary>
		/// This builder and the next four share one shape: the shared stress columns, a single name
		/// column filtered by default, and the machine column removed from the viewer. They differ
		/// only in that column's Name and header.
		/// </summary>
		private IncidentsTableDescriptor GetVPXLoadBalancerSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// LoadBalancerName
			descriptor = GetSimpleIncidentPropertyDescriptor("LoadBalancerName", "Load Balancer Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetLBLoadBalancingServiceGroupSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// LBServiceGroupName
			descriptor = GetSimpleIncidentPropertyDescriptor("LBServiceGroupName", "LB Service Group Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetLBLoadBalancingServiceSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// LBServiceName
			descriptor = GetSimpleIncidentPropertyDescriptor("LBServiceName", "LB Service Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetVPNVirtualServerSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// GatewayName
			descriptor = GetSimpleIncidentPropertyDescriptor("GatewayName", "Gateway Name", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetNetworkInterfaceCardSchema()
		{
			var tableSchema = GetCommonSchema();
			IncidentPropertyDescriptor descriptor;

			// NICID
			descriptor = GetSimpleIncidentPropertyDescriptor("NICID", "NIC ID", null, false, true, true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// disable column ComputerName
			SetComputerNameAsNoneViewerColumn(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetVPNServiceSchema()
		{
			// Table for NetScalerSTAStress, built without machine columns. There is no
			// ComputerName to hide, so SetComputerNameAsNoneViewerColumn must not be called here.
			// FolderName is also not a group-by filter.
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "NetScalerName", "NetScaler Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "STAName", "STA Name", null, false, true, true);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetLicenseStatusSchema()
		{
			var tableSchema = GetCommonSchema();

			// Table for CitrixLicensingStress: nine hidden columns, each a group-by filter and
			// filtered by default. Only the two date columns and the day count have non-string
			// types; LicensesUsedPrecent stays a string.
			AddSchemaHelper(tableSchema, "Product", "Citrix Product", null, false, true, true);
			AddSchemaHelper(tableSchema, "LicenseInUse", "Citrix License In Use", null, false, true, true);
			AddSchemaHelper(tableSchema, "LicensesUsedPrecent", "Citrix License Used Percent", null, false, true, true);
			AddSchemaHelper(tableSchema, "LicenseExpirationDate", "Citrix License Expiration Date", typeof(DateTime), false, true, true);
			AddSchemaHelper(tableSchema, "LicenseSADate", "Citrix License Subscription Advantage Date", typeof(DateTime), false, true, true);
			AddSchemaHelper(tableSchema, "LicenseEdition", "Citrix License Edition", null, false, true, true);
			AddSchemaHelper(tableSchema, "LicenseModel", "Citrix License Model", null, false, true, true);
			AddSchemaHelper(tableSchema, "LocalizedProductName", "Citrix Localized Product Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "DaysUntilCertificateExpiration", "Citrix Days Until License Expiration", typeof(int), false, true, true);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetConnectionFailuresSchema()
		{
			// Table for CitrixConnectionFailureLogStress. It keeps the machine columns from
			// GetCommonSchema and adds a separate MachineName column, along with the user name and
			// failure reason, all filtered by default.
			var tableSchema = GetCommonSchema();

			// User Name

			AddSchemaHelper(tableSchema, "UserName", "User Name", null, false, true, true);

			// Machine Name

			AddSchemaHelper(tableSchema, "MachineName", "Machine Name", null, false, true, true);

			// Failure Reason

			AddSchemaHelper(tableSchema, "FailureReason", "Connection Failure Reason", null, false, true, true);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetAVDHostPoolsSchema()
		{
			// The three AVD builders share the same base: no machine columns and FolderName not a
			// group-by filter. Each adds one name column that is filtered by default, then the
			// resource group and subscription columns.
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "HostPoolName", "AVD Host Pool", null, false, true, true);

			AddAVDRGAndSubscription(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetAVDWorkspacesSchema()
		{
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "WorkspaceName", "AVD Workspace", null, false, true, true);

			AddAVDRGAndSubscription(tableSchema);
			return tableSchema;
		}

		private IncidentsTableDescriptor GetAVDApplicationGroupsSchema()
		{
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "ApplicationGroupName", "AVD Application Group", null, false, true, true);
			AddAVDRGAndSubscription(tableSchema);

			return tableSchema;
		}

		private void AddAVDRGAndSubscription(IncidentsTableDescriptor tableSchema)
		{

			// Adds two columns with the same flags as the AVD name columns. Calling it twice on
			// one table just overwrites the same two keys.
			AddSchemaHelper(tableSchema, "AZResourceGroup", "AZ Resource Group", null, false, true, true);
			AddSchemaHelper(tableSchema, "AZSubscription", "AZ Subscription", null, false, true, true);
		}

		private void AddSchemaHelper(IncidentsTableDescriptor tableSchema, string name, string columnHeader, Type viewerType = null, bool isVisible = false, bool isGroupByFilter = true, bool isFilterByDefault = false)
		{
			// Always goes through the Type-taking overload, because viewerType is declared as
			// Type, so even a null value cannot select the bool overload. For example, (t,
			// "Health", "Health", typeof(float), true, false, false) adds a visible float column
			// that is neither a group-by filter nor filtered by default. An existing column of
			// that name is replaced.
			tableSchema.Columns[name] = GetSimpleIncidentPropertyDescriptor(name, columnHeader, viewerType, isVisible, isGroupByFilter, isFilterByDefault);
		}

		private IncidentsTableDescriptor GetProcessesLoginTimeSchema()
		{
			// RegistrationFailureIncident uses this builder and RegistrationFailureEvent uses the
			// next one. Both return a fresh GetCommonSchema table with computer columns and
			// FolderName as a group-by filter.
			return GetCommonSchema();
		}

		private IncidentsTableDescriptor GetProcessesTerminatedSchema()
		{
			return GetCommonSchema();
		}

		private IncidentsTableDescriptor GetAccessRightsSchema()
		{
			// Table for Uag: the shared stress columns without ComputerId or ComputerName, and
			// with FolderName not a group-by filter.
			return GetCommonSchema(false, false);
		}

		private IncidentsTableDescriptor GetNvidiaGpuSchema()
		{
			// Table for GpuStress. It has no machine columns and adds GPU name and host name, both
			// filtered by default. The VGpuStress builder below does the same for the vGPU name
			// and adds the VM name.
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "GpuName", "GPU Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "HostName", "Host Name", null, false, true, true);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetNvidiaVGpuSchema()
		{
			var tableSchema = GetCommonSchema(false, false);

			AddSchemaHelper(tableSchema, "VGpuName", "vGPU Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "HostName", "Host Name", null, false, true, true);
			AddSchemaHelper(tableSchema, "VMName", "VM Name", null, false, true, true);

			return tableSchema;
		}

		private IncidentPropertyDescriptor GetSimpleIncidentPropertyDescriptor(string name, string columnHeader, Type viewerType = null,
			bool isInViewerAndVisible = false, bool isInViewerAndInIsGroupByFilter = true, bool isFilterByDefault = false)
		{
			// Builds a plain, unencrypted column that the default provider both reads and writes.
			// IsInViewer is always true whatever the arguments are. The three flags set only the
			// repository's Visible, IsGroupByFilter and IsFilterByDefault. Width is left unset, so
			// CreateSchema's pass sets it to 120 for tables stored in _schema.
			var descriptor = new IncidentPropertyDescriptor
			{
				Name = name,
				SourceType = eSourcePropertyType.Property,
				ViewerType = viewerType ?? typeof(string),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = columnHeader, Visible = isInViewerAndVisible, IsGroupByFilter = isInViewerAndInIsGroupByFilter, IsFilterByDefault = isFilterByDefault
				}
			};
			return descriptor;
		}

		private void SetComputerNameAsNoneViewerColumn(IncidentsTableDescriptor tableSchema)
		{
			// Leaves ComputerName in the table but marks it as not in the viewer and drops its
			// repository, which also takes it out of the width pass. The table must have been
			// built with computer columns; GetCommonSchema(false, …) tables have no such key, so
			// the lookup would fail.
			tableSchema.Columns["ComputerName"].IsInViewer = false;
			tableSchema.Columns["ComputerName"].Repository = null;
		}

		/// <summary>
		/// add commonly used columns to table
		/// </summary>
		/// <param name="tableSchema"></param>
		/// <param name="add_ComputerCols"></param>
		/// <param name="add_GroupByCol"></param>
		private static void AddCommonSchema(IncidentsTableDescriptor tableSchema, bool add_ComputerCols = true, bool add_GroupByCol = true)
		{
			// Adds the identity columns that every table in _schema starts from. Each Id column
			// has a Custom source, is written by the incident provider and has no repository. Each
			// matching Name column has source None, no writer, a reader that supplies the text,
			// and a repository. add_ComputerCols decides whether the machine pair exists at all;
			// add_GroupByCol only changes FolderName's group-by flag.
			IncidentPropertyDescriptor descriptor = null;

			// FolderId
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "FolderId",
				SourceType = eSourcePropertyType.Custom,
				ViewerType = typeof(Guid),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_IncidentProvider,
				IsEncrypted = false,
				IsInViewer = true
			};
			// FolderId is typed Guid and carries no repository, so the width pass skips it.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// FolderName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "FolderName",
				SourceType = eSourcePropertyType.None,
				ViewerType = typeof(string),
				ReaderProviderName = Const_FolderNameProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Folder", Visible = false, Width = 150, IsGroupByFilter = add_GroupByCol, IsFilterByDefault = false
				},
			};
			// FolderName's group-by flag follows add_GroupByCol, and FolderStress later turns on
			// its default filter. It has no writer, so it is only ever filled by the folder-name
			// reader.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// When add_ComputerCols is false, neither ComputerId nor ComputerName is added, so any
			// later code that indexes ComputerName on such a table would fail. The builders shown
			// that pass false never index it.
			if (add_ComputerCols)
			{
				// ComputerId
				descriptor = new IncidentPropertyDescriptor
				{
					Name = "ComputerId",
					SourceType = eSourcePropertyType.Custom,
					ViewerType = typeof(Guid),
					ReaderProviderName = Const_DefaultProvider,
					WriterProviderName = Const_IncidentProvider,
					IsEncrypted = false,
					IsInViewer = true
				};
				tableSchema.Columns[descriptor.Name] = descriptor;

				// ComputerName
				descriptor = new IncidentPropertyDescriptor
				{
					Name = "ComputerName",
					SourceType = eSourcePropertyType.None,
					ViewerType = typeof(string),
					ReaderProviderName = Const_ComputerNameProvider,
					IsEncrypted = false,
					IsInViewer = true,
					Repository = new IncidentPropertyRepository
					{
						ColumnHeader = "Machine", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
					},
				};
				// As built here, the Machine column is 200 wide, a group-by filter and filtered by
				// default. Several builders later turn off its group-by flag or take it out of the
				// viewer through SetComputerNameAsNoneViewerColumn.
				tableSchema.Columns[descriptor.Name] = descriptor;
			}

			// TriggerId	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TriggerId",
				SourceType = eSourcePropertyType.Custom,
				ViewerType = typeof(Guid),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_IncidentProvider,
				IsEncrypted = false,
				IsInViewer = true
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// TriggerName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TriggerName",
				SourceType = eSourcePropertyType.None,
				ViewerType = typeof(string),
				ReaderProviderName = Const_TriggerNameProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Trigger", Visible = false, Width = 230, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// TriggerName follows the same Name-column pattern as FolderName, reading its text
			// through the trigger-name provider. It is 230 wide and is always a group-by filter,
			// regardless of add_GroupByCol.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// TimeStamp
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TimeStamp",
				SourceType = eSourcePropertyType.None,
				ViewerType = typeof(DateTime),
				ReaderProviderName = ConstDateTimeProvider,
				IsEncrypted = false,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Recorded on", Visible = false, Width = 140
				},
			};
			// TimeStamp reads through the date-time provider, which LoadIncidentProviders
			// registers, so this column resolves its reader without any outside registration.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// IncidentId
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "IncidentId",
				SourceType = eSourcePropertyType.Custom,
				ViewerType = typeof(uint),
				ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_IncidentProvider,
				IsEncrypted = false, IsInViewer = true
			};
			// IncidentId is typed uint, unlike the Guid Id columns. It is written by the incident
			// provider and has no repository.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// IncidentType
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "IncidentType", SourceType = eSourcePropertyType.None, ViewerType = typeof(eIncidentType), ReaderProviderName = Const_EnumProvider,
				IsEncrypted = false, IsInViewer = true, Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Incident Type", Width = 150
				},
			};
			// The repository sets only the header and a width of 150, so Visible and both filter
			// flags keep the repository's defaults.
			tableSchema.Columns[descriptor.Name] = descriptor;
		}

		/// <summary>
		/// Base for every stress-type table and for both registration failure tables: the identity
		/// columns, then the counter and severity columns. The two flags pass straight through to
		/// AddCommonSchema and change nothing else.
		/// </summary>
		private static IncidentsTableDescriptor GetCommonSchema(bool add_ComputerCols = true, bool add_GroupByCol = true)
		{
			IncidentsTableDescriptor tableSchema = new IncidentsTableDescriptor();
			IncidentPropertyDescriptor descriptor = null;

			AddCommonSchema(tableSchema, add_ComputerCols, add_GroupByCol);

			// Counters	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Counters", SourceType = eSourcePropertyType.Custom, WriterProviderName = Const_StressedCounterProvider,
				IsEncrypted = false,
				IsInViewer = false
			};
			// Counters has no viewer type, reader or repository, and is not in the viewer.
			// Together with CategoryId it is written by the stressed-counter provider.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CategoryId	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CategoryId", SourceType = eSourcePropertyType.Custom, ViewerTypeName = "CalnoRix.Common.eRecordSeverityLevel", ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_StressedCounterProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Stress Level", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// CategoryId names its enum type as a string and reads it through the enum provider.
			// It is shown as Stress Level and offered as a group-by filter.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// TableName
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TableName", SourceType = eSourcePropertyType.None, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Record Type", Visible = false
				},
			};
			// TableName and CounterName have source None and no writer, so their values come only
			// from the default reader. CounterName is 160 wide; TableName sets no width and gets
			// 120.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CounterName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CounterName", SourceType = eSourcePropertyType.None, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Column Name", Visible = false, Width = 160, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;


			// Serverity
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Serverity", SourceType = eSourcePropertyType.None, ViewerTypeName = "CalnoRix.Common.eSeverityLevel", ReaderProviderName = Const_EnumProvider,
				IsEncrypted = false, IsInViewer = true
			};
			// Serverity has no repository, so it has no header and the width pass skips it. It
			// reads its enum, named as a string, through the enum provider.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Value	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Value", SourceType = eSourcePropertyType.None, ViewerType = typeof(string), ViewerTypeName = "CalnoRix.ZalriVio.Incidents.IncidentValueCounter",
				ReaderProviderName = Const_CounterValueProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Value", Visible = false, Width = 160
				},
			};
			// Value is the only column in this file that sets both ViewerType and ViewerTypeName.
			// It is read through the counter-value provider and has no writer.
			tableSchema.Columns[descriptor.Name] = descriptor;
			return tableSchema;


		}

		/// <summary>
		/// This is built from AddCommonSchema only, so it has no Counters or CategoryId columns.
		/// That matches EventEntryRecieved not being a stress type in IsStressIncident.
		/// </summary>
		private static IncidentsTableDescriptor GetGpeStartEndSchema()
		{
			IncidentsTableDescriptor tableSchema = new IncidentsTableDescriptor();

			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// EventId
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "EventId", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Event Id", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// EventLog	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "EventLog", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Event Log", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// EventSource	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "EventSource", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Event Source", Visible = false, Width = 220, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// EventType
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "EventType", SourceType = eSourcePropertyType.Property, ViewerTypeName = "CalnoRix.ZalriVio.Common.paEventLogEntryType", ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_DefaultProvider, IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Event Type", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// RowMessage	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "RowMessage", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Raw Message", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// MessageParams	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "MessageParams", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_RawMessageProvider, WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true
			};
			// MessageParams has no repository and so no header. It is written through the
			// encrypted provider and read through the raw-message reader, the same reader
			// FullMessage uses.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// FullMessage	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "FullMessage", SourceType = eSourcePropertyType.None, ViewerType = typeof(string), ReaderProviderName = Const_RawMessageProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Full Message", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// FullMessage has source None and no writer, so its value comes only from the
			// raw-message reader registered in LoadIncidentProviders.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// User
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "User", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "User", Visible = false, Width = 215, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// This User column is 215 wide, while the User column from AddGpeStartEndCommonSchema
			// sets no width and ends up at 120.
			tableSchema.Columns[descriptor.Name] = descriptor;



			return tableSchema;
		}

		private static void AddGpeStartEndCommonSchema(IncidentsTableDescriptor tableSchema)
		{
			// Adds the process columns shared by the ProcessStarted and ProcessExited tables. It
			// assumes AddCommonSchema has already run on the table and only adds columns,
			// replacing any with the same name. CommandLine and User are read and written through
			// the encrypted provider.
			IncidentPropertyDescriptor descriptor = null;

			//CommandLine
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "CommandLine", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Command Line", Visible = false, Width = 350, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ImageName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ImageName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Image Name", Visible = false, Width = 200, IsGroupByFilter = true, IsFilterByDefault = true
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ImageVersion	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ImageVersion", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Image Version", Visible = false, Width = 250, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// User
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "User", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "User", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
		}

		private IncidentsTableDescriptor GetGpeStartSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			AddCommonSchema(tableSchema, true, true);

			// Table for ProcessStarted: the common identity columns plus the shared process
			// columns, with no stress columns.
			AddGpeStartEndCommonSchema(tableSchema);

			return tableSchema;
		}

		private IncidentsTableDescriptor GetGpeEndSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			AddCommonSchema(tableSchema, true, true);

			// Table for ProcessExited: the same columns as ProcessStarted, plus an integer
			// ExitCode added after the shared columns.
			AddGpeStartEndCommonSchema(tableSchema);

			IncidentPropertyDescriptor descriptor = null;

			//ExitCode
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ExitCode", SourceType = eSourcePropertyType.Property, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Exit Code", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		private IncidentsTableDescriptor GetSessionsLogoffSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			// Shared builder for UserLoggedOn and UserLoggedOff. SessionID is a string group-by
			// column here, while the SessionStress table types it as int. UserName is read through
			// the encrypted provider but written through the session-account provider.
			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// InitialProgram	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "InitialProgram", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Initial Program", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// SessionID
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionID", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Session ID", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "UserName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedSessionAccountPropertyProvider, IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "User Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CitrixReceiverVersion
			descriptor = GetSimpleIncidentPropertyDescriptor("CitrixReceiverVersion", "Receiver Version", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// sBranchName
			descriptor = GetSimpleIncidentPropertyDescriptor("sBranchName", "Branch Name", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserLogonServer
			descriptor = GetSimpleIncidentPropertyDescriptor("UserLogonServer", "Logon Server", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ClientIP
			descriptor = GetSimpleIncidentPropertyDescriptor("ClientIP", "Client IP", true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		private IncidentPropertyDescriptor GetSimpleIncidentPropertyDescriptor(string name, string columnHeader, bool isEncrypted = false)
		{
			// Builds a plain string column whose providers depend on isEncrypted. True uses the
			// encrypted provider for both reader and writer. False uses the default reader and the
			// incident provider as writer, unlike the Type-taking overload, which writes plain
			// columns through the default provider. Every column from this overload is hidden, a
			// group-by filter and not filtered by default.
			IncidentPropertyDescriptor descriptor = new IncidentPropertyDescriptor
			{
				Name = name,
				SourceType = eSourcePropertyType.Property,
				ViewerType = typeof(string),
				ReaderProviderName = isEncrypted ? Const_EncryptedPropertyProvider : Const_DefaultProvider,
				WriterProviderName = isEncrypted ? Const_EncryptedPropertyProvider : Const_IncidentProvider,
				IsEncrypted = isEncrypted,
				IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = columnHeader, Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};

			return descriptor;
		}

		private IncidentsTableDescriptor GetSessionStateChangeSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			// Table for SessionStateChanged: the logoff-style session columns plus FromState and
			// ToState. UserName here is written through the encrypted additional-property provider
			// instead of the session-account one.
			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// InitialProgram	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "InitialProgram", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedPropertyProvider,
				IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Initial Program", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// SessionID
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "SessionID", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Session ID", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserName	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "UserName", SourceType = eSourcePropertyType.Property, ViewerType = typeof(string), ReaderProviderName = Const_EncryptedPropertyProvider,
				WriterProviderName = Const_EncryptedAdditionalPropertyProvider, IsEncrypted = true, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "User Name", Visible = false, IsGroupByFilter = true, IsFilterByDefault = true
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// FromState
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "FromState", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerTypeName = "CalnoRix.ZalriVio.e_SessionState", ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "From State", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			// FromState and ToState have an IncidentAdditionalProperty source and are written by
			// the additional-properties provider. They are read back as e_SessionState, named as a
			// string, through the enum provider.
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ToState
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ToState", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerTypeName = "CalnoRix.ZalriVio.e_SessionState", ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "To State", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// CitrixReceiverVersion
			descriptor = GetSimpleIncidentPropertyDescriptor("CitrixReceiverVersion", "Receiver Version", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// sBranchName
			descriptor = GetSimpleIncidentPropertyDescriptor("sBranchName", "Branch Name", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// UserLogonServer
			descriptor = GetSimpleIncidentPropertyDescriptor("UserLogonServer", "Logon Server", false);
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ClientIP
			descriptor = GetSimpleIncidentPropertyDescriptor("ClientIP", "Client IP", true);
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		private IncidentsTableDescriptor GetProcessesStartEndSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			// Table for ComputerDown. All three added columns are additional properties written by
			// the additional-properties provider. Action is read as eComputerDownFlags through the
			// enum provider and shown under the header Reason. LastUptimeRecorded is read as a
			// TimeSpan.
			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// Action
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Action", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(eComputerDownFlags), ReaderProviderName = Const_EnumProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Reason", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// ErrorDescription
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "ErrorDescription", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Error Description", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;


			// LastUptimeRecorded	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "LastUptimeRecorded", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(TimeSpan), ReaderProviderName = Const_TimeSpanProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last Uptime Recorded", Visible = false
				},
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			return tableSchema;
		}

		private IncidentsTableDescriptor GetUptimeChangeSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			// Table for ScheduledSnapshot: four string additional properties, Day, Month, Year and
			// Weekday, each a hidden group-by filter written by the additional-properties
			// provider.
			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// Day	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Day", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Day", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Month	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Month", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Month", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Year
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Year", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Year", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			// Weekday
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Weekday", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Weekday", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;

			return tableSchema;
		}

		private IncidentsTableDescriptor GetdatastorePerformanceSchema()
		{
			var tableSchema = new IncidentsTableDescriptor();
			// Table for Scheduled: the common identity columns plus one string additional
			// property, Schedule.
			AddCommonSchema(tableSchema, true, true);

			IncidentPropertyDescriptor descriptor = null;

			// Schedule	
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "Schedule", SourceType = eSourcePropertyType.IncidentAdditionalProperty, ViewerType = typeof(string), ReaderProviderName = Const_DefaultProvider,
				WriterProviderName = Const_AdditionalPropertiesProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Schedule", Visible = false, IsGroupByFilter = true, IsFilterByDefault = false
				}
			};
			tableSchema.Columns[descriptor.Name] = descriptor;
			return tableSchema;
		}

		/// <summary>
		/// columns with the recent event counts and the history bar shown for each incident type
		/// </summary>
		/// <param name="incidentType"></param>
		/// <returns></returns>
		public Dictionary<string, IncidentPropertyDescriptor> GetAdditionalColumnsForGroup(eIncidentType incidentType)
		{
			// add description fields
			Dictionary<string, IncidentPropertyDescriptor> incidentSchema = new Dictionary<string, IncidentPropertyDescriptor>();
			// Builds a new dictionary and new descriptors on every call, so callers can change the
			// result without touching _schema. None of these columns go through CreateSchema's
			// width pass, so each sets its width explicitly. Index places the four count columns
			// at 101 to 104 and History at 0.
			IncidentPropertyDescriptor descriptor = null;

			// LastEventOn
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "LastEventOn", SourceType = eSourcePropertyType.None, ViewerType = typeof(DateTime), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last Event On", Visible = true, Index = 101, Width = 120
				},

			};
			incidentSchema[descriptor.Name] = descriptor;


			// number of incidents of each type occurred in the last 60 minutes
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalRecentEventsOnLastHour", SourceType = eSourcePropertyType.None, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last Hour", Visible = true, Width = 70, Index = 102
				}
			};
			// Both hour and day counts are visible int columns 70 wide with no writer. The
			// last-days count header and the History header contain a {0} placeholder instead of a
			// fixed number of days.
			incidentSchema[descriptor.Name] = descriptor;

			// number of incidents of each type occurred in the last 24 hours
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalRecentEvents", SourceType = eSourcePropertyType.None, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last Day", Visible = true, Width = 70, Index = 103
				}
			};
			incidentSchema[descriptor.Name] = descriptor;

			//number of incidents of each type occurred in the last {LastDays} days
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "TotalRecentEventsOnLast14Days", SourceType = eSourcePropertyType.None, ViewerType = typeof(int), ReaderProviderName = Const_DefaultProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last {0} Days", Visible = true, Width = 90, Index = 104
				}
			};
			incidentSchema[descriptor.Name] = descriptor;

			// History
			descriptor = new IncidentPropertyDescriptor
			{
				Name = "History", SourceType = eSourcePropertyType.None, ViewerType = typeof(HistoryBar), ReaderProviderName = ConstHistoryBarProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Last {0} Days", Visible = true, Index = 0, Width = 220
				},
			};
			incidentSchema[descriptor.Name] = descriptor;

			// Here descriptor still refers to the History column, and the dictionary holds the
			// same object, so retyping it changes the returned entry. This check must stay after
			// History is built; moved earlier, it would retype another column. For example,
			// FolderStress returns true and gets ComplexHistoryBar, while EventEntryRecieved keeps
			// HistoryBar.
			if (IsStressIncident(incidentType)) // is stressed incident
			{
				descriptor.ViewerType = typeof(ComplexHistoryBar);
			}
			return incidentSchema;
		}

		/// <summary>
		/// Returns the cached table itself. An unknown type throws KeyNotFoundException from the
		/// dictionary indexer.
		/// </summary>
		public IncidentsTableDescriptor GetTableDescriptor(eIncidentType incidentType) => _schema[incidentType];

		public IncidentsTableDescriptor GetTableDescriptor(eIncidentType incidentType, List<string> visibleColumns)
		{
			// Copies into a new table only those requested names that the cached table has.
			// Unknown names are skipped silently, and a repeated name ends up as one entry. The
			// descriptors are shared with the cache, so editing them edits _schema. A null list
			// throws when the loop enumerates it.
			var incidentSchema = _schema[incidentType];
			var tableDescriptor = new IncidentsTableDescriptor();

			foreach (string colName in visibleColumns)
			{
				if (incidentSchema.Columns.TryGetValue(colName, out var descriptor))
				{
					tableDescriptor.Columns[colName] = descriptor;
				}
			}

			return tableDescriptor;
		}

		/// <summary>
		/// There is no fallback: both lookups index directly, so an unknown type throws
		/// KeyNotFoundException.
		/// </summary>
		public IncidentPropertyDescriptor GetCulumnDescriptor(eIncidentType incidentType, string propName) => _schema[incidentType].Columns[propName];

		public IncidentsTableDescriptor GetSchemaForTypes()
		{
			// Builds a fresh table with one row per type in mind. It has a display-name column
			// read by the incident-type provider into IncidentTypeObj, an IncidentType enum column
			// without a repository, and the group summary columns.
			IncidentsTableDescriptor incidentSchemaFormatTypes = new IncidentsTableDescriptor();
			IncidentPropertyDescriptor descriptor = null;

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "DisplayNameIncidentType", SourceType = eSourcePropertyType.None, ViewerType = typeof(IncidentTypeObj), ReaderProviderName = Const_IncidentTypeProvider,
				IsEncrypted = false, IsInViewer = true,
				Repository = new IncidentPropertyRepository
				{
					ColumnHeader = "Incident Type", Width = 150, Visible = true
				}
			};
			incidentSchemaFormatTypes.Columns[descriptor.Name] = descriptor;

			descriptor = new IncidentPropertyDescriptor
			{
				Name = "IncidentType", SourceType = eSourcePropertyType.Property, ViewerType = typeof(eIncidentType), ReaderProviderName = Const_EnumProvider,
				IsEncrypted = false, IsInViewer = true
			};
			incidentSchemaFormatTypes.Columns[descriptor.Name] = descriptor;

			// EventEntryRecieved is used only to obtain the shared set of group columns. Forcing History
			// back to HistoryBar keeps this table independent of whether that type counts as a
			// stress incident. The descriptors come from a fresh GetAdditionalColumnsForGroup
			// call, so the reset does not touch any per-type table.
			foreach (var kpv in GetAdditionalColumnsForGroup(eIncidentType.EventEntryRecieved))
			{
				if (kpv.Key == "History")
				{
					kpv.Value.ViewerType = typeof(HistoryBar);
				}
				incidentSchemaFormatTypes.Columns[kpv.Key] = kpv.Value;
			}

			return incidentSchemaFormatTypes;
		}

		/// <summary>
		/// Lists 27 of the 38 keys that CreateSchema stores. The other 11 return false: event
		/// entry, process start and exit, logon and logoff, session state change, computer down,
		/// the two scheduled types and both registration failure types. Any value not listed also
		/// returns false. Every type that returns true has a table built on GetCommonSchema, so it
		/// has Counters and CategoryId.
		/// </summary>
		public static bool IsStressIncident(eIncidentType incidentType)
		{
			switch (incidentType)
			{
				case eIncidentType.FolderStress:
				case eIncidentType.ComputerStress:
				case eIncidentType.ProcessStress:
				case eIncidentType.SessionStress:
				case eIncidentType.AccountStress:
				case eIncidentType.ExecutableStress:
				case eIncidentType.HostStress:
				case eIncidentType.DatastoreStress:
				case eIncidentType.DSHAStress:
				case eIncidentType.VDiskStress:
				case eIncidentType.LogicalDiskStress:
				case eIncidentType.FsLogixDiskStress:
				case eIncidentType.NetScalerStress:
				case eIncidentType.LoadBalancerStress:
				case eIncidentType.LBServiceGroupStress:
				case eIncidentType.LBServiceStress:
				case eIncidentType.GatewayStress:
				case eIncidentType.NICStress:
				case eIncidentType.NetScalerSTAStress:
				case eIncidentType.CitrixLicensingStress:
				case eIncidentType.AvdHostPoolStress:
				case eIncidentType.AvdWorkspaceStress:
				case eIncidentType.AvdApplicationGroupStress:
				case eIncidentType.CitrixConnectionFailureLogStress:
				case eIncidentType.Uag:
				case eIncidentType.GpuStress:
				case eIncidentType.VGpuStress:
					return true;
			}
			return false;
		}
		public List<eIncidentType> GetSchemaTypes()
		{
			// Copies the keys into a new list in the dictionary's enumeration order. The list is
			// independent of _schema, so changing it does not change the schema.
			var selectedIncidentTypes = new List<eIncidentType>();

			foreach (var incident_type in _schema.Keys)
			{
				selectedIncidentTypes.Add(incident_type);
			}
			return selectedIncidentTypes;
		}
	}

	/// <summary>
	/// Incident Provides
	/// </summary>
	public partial class IncidentsSchema
	{
		#region provides

		/// <summary>
		/// register reflection provides
		/// </summary>
		private static void LoadIncidentProviders()
		{
			// Registers the four built-in readers: enum, encrypt-decrypt, date-time and
			// raw-message. Each is filed under the reader key, and also under the writer key only
			// if it implements IIncidentPropertyWriter. Any other provider name that the
			// descriptors use has no entry until RegisterIncidentProvider is called for it.
			RegisterIncidentProvider(Const_EnumProvider, new IncidentEnumPropertyReader());
			RegisterIncidentProvider(ConstEncryptDecryptProvider, new IncidentEncryptedPropertyReader());
			RegisterIncidentProvider(ConstDateTimeProvider, new IncidentTimePropertyReader());
			RegisterIncidentProvider(Const_RawMessageProvider, new IncidentRawMessagePropertyReader());
		}

		#region Incident Custom Providers
		// provider dictionary: key = name:type
		private static CalnoRix.Collections.Dictionary<string, Type, object> _incidentProviders = new CalnoRix.Collections.Dictionary<string, Type, object>();

		/// <summary>
		/// Register new provider to incident data collector
		/// </summary>
		/// <param name="key">the provider name</param>
		/// <param name="provider">the provider object</param>
		public static void RegisterIncidentProvider(String key, Object provider)
		{
			// Null is rejected with a plain ArgumentException that carries no message or parameter
			// name.
			if (provider == null)
			{
				throw new ArgumentException();
			}

			// An object can implement both interfaces. It is then stored twice, once under each
			// interface type, so a lookup by either type returns the same instance.
			bool isReader = provider is IIncidentPropertyReader;
			bool isWriter = (provider is IIncidentPropertyWriter);

			// An object implementing neither interface is rejected with the same exception type as
			// null, so callers cannot tell the two failures apart by type. In both cases nothing
			// is stored.
			if (!(isReader || isWriter))
			{
				throw new ArgumentException();
			}
			if (isReader)
			{
				// The key pair is the name together with the interface type, so one name can hold
				// a different reader and writer. Registering the same name and type again assigns
				// through the indexer under that same pair.
				_incidentProviders[key, typeof(IIncidentPropertyReader)] = provider;
			}
			if (isWriter)
			{
				_incidentProviders[key, typeof(IIncidentPropertyWriter)] = provider;
			}
		}

		/// <summary>
		/// Get Object of name 'key' if type 'type'
		/// </summary>
		/// <param name="key">the provider name</param>
		/// <param name="type">the provider type (reader or writer interface)</param>
		/// <returns></returns>
		public static object GetIncidentProvider(String key, Type type)
		{
			// The type argument must be typeof(IIncidentPropertyReader) or
			// typeof(IIncidentPropertyWriter), because those are the only types entries are stored
			// under. Passing a concrete provider class or any other interface matches no stored
			// entry.
			return _incidentProviders[key, type];
		}

		/// <summary>
		/// Get the casted T provider instance
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <returns></returns>
		public static T GetIncidentProvider<T>(String key) where T : class
		{
			// typeof(T) is used as the key, so T must be one of the two interfaces. The as cast
			// yields null instead of throwing if the stored object is not a T.
			return _incidentProviders[key, typeof(T)] as T;
		}
		#endregion
		#endregion
	}
}
