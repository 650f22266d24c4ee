/*
 * Holds one Horizon machine's inventory as a flat set of settable properties, mixing desktop-pool
 * fields with farm and RDS server fields in a single type. The HorizonType override tags each
 * instance as a Computer. UpdateRecord refreshes an existing instance in place from another
 * record, so anything holding a reference to this object sees the new values without the object
 * being swapped out.
 */
using System;
using ZalriVio.Horizon.API.Reps;
using ZalriVio.Horizon.API.Services;

namespace HorizonCommon.HorizonObjects
{
	public class HorizonComputer : HorizonRecord
	{

		public string FQDN { get; set; }
		
		public string AssignedUser { get; set; }

		public string PoolName { get; set; }
		
		public string PoolDisplayName { get; set; }
		
		public string SiteName { get; set; }
		
		public string PodName { get; set; }

		public string PoolNameForFolderPath { get; set; }

		public string SessionId { get; set; }

		public string BasicState { get; set; }

		public string ManagedMachineType { get; set; }
		
		public string GuestOperatingSystem { get; set; }
		
		public string RemoteExperienceAgentVersion { get; set; }

		public string Path { get; set; }

		public string vGPUType { get; set; }

		public bool InUseByLocalDesktop { get; set; }

		public bool InUseByNonLocalDesktop { get; set; }

		/// <summary>
		/// Nullable, like CloningErrorTime, Memory and LastMaintenanceTime, so a missing value
		/// stays null instead of turning into a default date or zero.
		/// </summary>
		public DateTime? CreateTime { get; set; }

		public string CloningErrorMessage { get; set; }

		public DateTime? CloningErrorTime { get; set; }

		public bool MaintenanceMode { get; set; }

		public string VirtualCenter { get; set; }

		public string HostName { get; set; }
		
		public int? Memory { get; set; }

		public string PowerState { get; set; }

		public string Source { get; set; }

		public string MachineGuid { get; set; }

		public string FarmId { get; set; }

		/// <summary>
		/// The pool or farm the machine belongs to, whether it is available and enabled, the
		/// application it is assigned to and the ';'-separated ids of the applications it is enabled
		/// for: what the View collector's application availability count reads.
		/// </summary>
		public string ParentId { get; set; }

		public bool IsAvailable { get; set; }

		public bool Enabled { get; set; }

		public string AssignedApp { get; set; }

		public string EnabledForApps { get; set; }

		/// <summary>
		/// return the amount of sessions.
		/// </summary>
		public long UserSessions { get; set; }

		public string State { get; set; }

		public string ServerLoadPreference { get; set; }

		/// <summary>
		/// Not nullable, so a fresh instance reads 0 here, which looks the same as a reported index
		/// of 0.
		/// </summary>
		public int ServerLoadIndex { get; set; }

		public string GuestName { get; set; }

		public bool RdsServerEnabled { get; set; }

		/// <summary>
		/// Kept as text rather than a number, so any comparison made on it is a string comparison.
		/// </summary>
		public string MaxSessionsConfigured { get; set; }

		public string FarmName { get; set; }

		public  bool IsRdsServer { get; set; }

		public string AgentVersion { get; set; }

		public string OperatingSystem { get; set; }

		public string PoolId { get; set; }

		public string PrimaryConnectionServer { get; set; }
		public string MissingApplications { get; set; }

		public string MissingApplicationIds { get; set; }

		public string RdsServerHealth { get; set; }

		public DateTime? LastMaintenanceTime { get; set; }

		/// <summary>
		/// Fixed to Computer for every instance, matching the type that UpdateRecord's cast
		/// accepts.
		/// </summary>
		public override HorizonType HorizonType
		{
			get
			{
				return HorizonType.Computer;
			}
		}

		/// <summary>
		/// Overwrites this instance with the values of another record by plain property assignment,
		/// field by field. A property added to this class must also be added here, or updates will
		/// leave it holding its old value.
		/// </summary>
		public override void UpdateRecord(HorizonRecord record)
		{
			// The 'as' cast yields null both for a null argument and for a record of another kind,
			// and either case returns early, leaving this instance untouched and raising no error.
			var computerRecord = record as HorizonComputer;
			if (computerRecord == null)
				return;
				
			// Every property declared in this class is copied, including null and default values,
			// so an incoming record with an empty field clears the stored one rather than keeping
			// it.
			MachineGuid = computerRecord.MachineGuid;
			FQDN = computerRecord.FQDN;
			AssignedUser = computerRecord.AssignedUser;
			PoolName = computerRecord.PoolName;
			PoolDisplayName = computerRecord.PoolDisplayName;
			SiteName = computerRecord.SiteName;
			PodName = computerRecord.PodName;
			PoolNameForFolderPath = computerRecord.PoolNameForFolderPath;
			SessionId = computerRecord.SessionId;
			BasicState = computerRecord.BasicState;
			ManagedMachineType = computerRecord.ManagedMachineType;
			GuestOperatingSystem = computerRecord.GuestOperatingSystem;
			AgentVersion = computerRecord.AgentVersion;
			RemoteExperienceAgentVersion = computerRecord.RemoteExperienceAgentVersion;
			Path = computerRecord.Path;
			OperatingSystem = computerRecord.OperatingSystem;
			vGPUType = computerRecord.vGPUType;
			InUseByLocalDesktop = computerRecord.InUseByLocalDesktop;
			InUseByNonLocalDesktop = computerRecord.InUseByNonLocalDesktop;
			CreateTime = computerRecord.CreateTime;
			CloningErrorMessage = computerRecord.CloningErrorMessage;
			CloningErrorTime = computerRecord.CloningErrorTime;
			MaintenanceMode = computerRecord.MaintenanceMode;
			VirtualCenter = computerRecord.VirtualCenter;
			HostName = computerRecord.HostName;
			Memory = computerRecord.Memory;
			PowerState = computerRecord.PowerState;
			Source = computerRecord.Source;
			FarmId = computerRecord.FarmId;
			ParentId = computerRecord.ParentId;
			IsAvailable = computerRecord.IsAvailable;
			Enabled = computerRecord.Enabled;
			AssignedApp = computerRecord.AssignedApp;
			EnabledForApps = computerRecord.EnabledForApps;
			UserSessions = computerRecord.UserSessions;
			State = computerRecord.State;
			ServerLoadPreference = computerRecord.ServerLoadPreference;
			ServerLoadIndex = computerRecord.ServerLoadIndex;
			GuestName = computerRecord.GuestName;
			RdsServerEnabled = computerRecord.RdsServerEnabled;
			MaxSessionsConfigured = computerRecord.MaxSessionsConfigured;
			FarmName = computerRecord.FarmName;
			IsRdsServer = computerRecord.IsRdsServer;
			RdsServerHealth = computerRecord.RdsServerHealth;
			// Name and Id come from HorizonRecord and are copied as well, so after the update this
			// instance takes on the incoming record's identity.
			Name = computerRecord.Name;
			Id = computerRecord.Id;
			PoolId = computerRecord.PoolId;
			PrimaryConnectionServer = computerRecord.PrimaryConnectionServer;
			MissingApplications = computerRecord.MissingApplications;
			MissingApplicationIds = computerRecord.MissingApplicationIds;
			LastMaintenanceTime = computerRecord.LastMaintenanceTime;
		}
	}
}
