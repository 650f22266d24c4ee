using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	/// <summary>
	/// This class contains definitions constants for STATS aggregating columns
	/// </summary>
	public class StatsCols
	{
		/// <summary>
		/// Folder level !
		/// 
		/// Computers count in broker state is in folders
		/// 
		///  # of pay load computers with summary active stats  
		/// </summary>             
		public const string BrokersCount = "BrokersCount";

		/// <summary>
		/// Folder level !
		/// 
		///  # of pay load computers with summary active stats and VDA installed
		/// </summary>                     
		public const string BrokersWithVDACount = "BrokersWithVDACount";

		/// <summary>
		/// Folder level !
		/// 
		///  # of pay laod computers under broker  without agent status != active
		/// </summary>                             
		public const string UnmanagedBrokersCount = "UnmanagedBrokersCount";

		/// <summary>
		///  Folder level !
		/// 
		///   # of XD computers belonging to unmanaged broker payload
		/// </summary>                
		public const string UnmanagedXDComputers = "UnmanagedXDComputers";

		/// <summary>
		///  Folder level !
		/// 
		///   # of Azure computers belonging to unmanaged broker payload
		/// </summary>           
		public const string UnmanagedAzureComputers = "UnmanagedAzureComputers";

		/// <summary>
		///  Folder level !
		/// 
		///   # of XD user sessions belonging to unmanaged broker payload (Type==1)
		/// </summary>           
		public const string UnmanagedXDSessions = "UnmanagedXDSessions";

		/// <summary>
		/// Folder level !
		///
		///  SUM of all the computers under the folder CPU # of sockets
		/// </summary>                 
		public const string SumHostCPUSockets = "SumHostCPUSockets";

		/// <summary>
		/// Folder level !
		///
		/// Count of the computers that Enabled the NetScaler Force integration.
		/// </summary>             
		public const string ConnectedNetScalers = "ConnectedNetScalers";

		/// <summary>
		/// Folder level !
		/// 
		/// Average XD sessions per site, (unmanaged XD session + managed) / power state is running.
		/// </summary>              
		public const string XDAvgSessions = "XDAvgSessions";

		#region Unification keys

		/// <summary>
		/// Record file field name , used during a multi-node environment refresh folder stats at Global Aggregator
		/// This field is virtual and does not exist at any DB or at data source but rather aggregated
		/// </summary>
		public const string VolatileKind = "FolderKind";

		/// <summary>
		/// Keyword !!!
		/// 
		/// Folder level !
		/// 
		/// Parent folder ID
		/// 
		/// This is an internal field declaration which used to aggregate values from a sub folders
		/// </summary>              
		public const string VolatileParent = "vParent";
		#endregion

		/// <summary>
		/// A file that contains SITE_FD_EXIST.txt indicates that folder was exist on SITE at the last time it was refreshed.
		/// </summary>
		public const string FolderExist = "FolderExist";

		/// <summary>
		/// a file that contains SITE_FD_EXC_ROOT.txt, indicates that this folders should be excluded from all records of this site
		/// 
		/// </summary>
		public const string ExcludeFromRoot = "ExcludeFromRoot";


		/// <summary>
		/// A file that contains SITE_FD_EXC_PRNT.txt indicates which fields should be skipped during an aggregation step on the way UP
		/// 
		/// </summary>
		public const string ExcludeFromParent = "ExcludeFromParent";

		/// <summary>
		/// Used by GA node to unify two or more records of the same folder in the scope of ONE SITE    
		/// </summary>
		public const string AggregationUnificationKey = "AggregationUnificationKey";
				
		/// <summary>
		/// A list of a root excluded filed
		///
		///  SITE_FD_EXC_ROOT
		/// 
		/// </summary>
		public const string ExcludeFromRootFieldList = "ExcludeFields";


		/// <summary>
		/// A list of a parent excluded filed
		///
		/// SITE_FD_EXC_PRNT
		/// 
		/// </summary>
		public const string ExcludeFromParentFieldList = "ExcludeFromParentFieldList";
		

		/// <summary>
		/// The same as AggregationUnificationKey, This is a helper fields that will
		/// tell aggregator  which fields should use same rule to meet equation of a records without comparing keys equality
		///
		///  SITE_UNIFICATION_KEYS
		/// 
		/// </summary>
		public const string FieldsForUnification = "FieldsForUnification";



		/// <summary>
		/// Sum all the available names id the browser HZSDetails and channel names count
		/// </summary>             
		public const string UnmanagedHZSessions = "UnmanagedHZSessions";

		/// <summary>
		/// Folder level !
		///
		/// the computers under each folder, that have  isCloudOnboardingAvailable ==true (from surveillance cloud onboarding props file)
		/// </summary>             
		public const string UnmanagedCloudConnectors = "CloudConnectors";

		/// <summary>
		/// Folder level !
		/// 
		/// the computers under each folder, that have isCloudOnboardingHealthyServiceAccount=true (from surveillance  cloud onboarding props file)
		/// </summary>             
		public const string ConnectedCloudConnectors = "ConnectedCloudConnectors";

		/// <summary>
		/// Folder level !
		/// 
		/// Calulating  from  XD unmanaged sessions
		/// </summary>  
		public const string XdPublishedApp = "XdpublishedAppForSite";

		/// <summary>
		/// Folder level !
		/// 
		/// Calulating  from  UnmanagedXDSessionsNonSystem  unmanaged sessions that not containing a DOMAIN10/CitrixDomain account
		/// </summary>  
		public const string UnmanagedXDSessionsNonSystem = "UnmanagedXDSessionsNonSystem";

		/// <summary>
		/// Folder level !
		/// 
		/// Total sessions count from azure stats
		/// </summary>  
		public const string UnmanagedAvdSessions = "UnmanagedAvdSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Chromium servers count from overall chromium stats
		/// </summary>  
		public const string ConnectedExtensions = "ConnectedExtensions";


		/// <summary>
		/// Folder level !
		/// 
		/// Active machines with AgentVersion.Source>0 count
		/// 
		/// </summary> 
		public const string ConnectedAgentSources = "ConnectedAgentSources";

		/// <summary>
		/// Folder level !
		/// 
		/// Active machines from type EUC count
		/// 
		/// </summary> 
		public const string ConnectedEuc = "ConnectedEuc";

		/// <summary>
		/// Folder level !
		/// 
		/// Amounts of currencies that were set on services under the folder
		/// 
		/// </summary> 
		public const string AzureCurrenciesInUse = "AzureCurrenciesInUse";

		/// <summary>
		/// Folder level !
		/// 
		/// Hz computer's in maintenance mode count.
		/// </summary> 
		public const string HZMachinesInMaintenanceMode = "HZMachinesInMaintenanceMode";

		/// <summary>
		/// Folder level !
		/// 
		/// Low Hz user sessions count amount
		/// </summary> 
		public const string LowUnmanagedHzUserSessions = "LowUnmanagedHzUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Low Xd user sessions count amount
		/// </summary> 
		public const string LowUnmanagedXdUserSessions = "LowUnmanagedXdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Low Avd user sessions count amount
		/// </summary> 
		public const string LowUnmanagedAvdUserSessions = "LowUnmanagedAvdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Med Hz user sessions count amount
		/// </summary> 
		public const string MedUnmanagedHzUserSessions = "MedUnmanagedHzUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Med Xd user sessions count amount
		/// </summary> 
		public const string MedUnmanagedXdUserSessions = "MedUnmanagedXdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Med Avd user sessions count amount
		/// </summary> 
		public const string MedUnmanagedAvdUserSessions = "MedUnmanagedAvdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// High Hz user sessions count amount
		/// </summary> 
		public const string HighUnmanagedHzUserSessions = "HighUnmanagedHzUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// High Xd user sessions count amount
		/// </summary> 
		public const string HighUnmanagedXdUserSessions = "HighUnmanagedXdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// High Avd user sessions count amount
		/// </summary> 
		public const string HighUnmanagedAvdUserSessions = "HighUnmanagedAvdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Critical high Hz user sessions count amount
		/// </summary> 
		public const string CriticalUnmanagedHzUserSessions = "UnmanagedHzUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Critical high Xd user sessions count amount
		/// </summary> 
		public const string CriticalUnmanagedXdUserSessions = "CriticalUnmanagedXdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Critical high Avd user sessions count amount
		/// </summary> 
		public const string CriticalUnmanagedAvdUserSessions = "CriticalUnmanagedAvdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Total folder user sessions count amount
		/// </summary> 
		public const string TotalUserSessions = "TotalUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Total folder HZ user sessions count amount
		/// </summary> 
		public const string HzUserSessions = "HzUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Total folder XD user sessions count amount
		/// </summary> 
		public const string XdUserSessions = "XdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Total folder AVD user sessions count amount
		/// </summary> 
		public const string AvdUserSessions = "AvdUserSessions";

		/// <summary>
		/// Folder level !
		/// 
		/// Total folder Managed(Active) user sessions count amount
		/// </summary> 
		public const string ManagedUserSessions = "ManagedUserSessions";

		/// <summary>
		/// Key under which a folder's statistics record holds its site names as one string, several
		/// sites separated by ';'. The permission evaluator reads this key and splits on ';', so a
		/// different separator or key name would make every folder yield no site or a single wrong
		/// site.
		/// </summary>
		public const string FolderSites = "Sites";
	}
}
