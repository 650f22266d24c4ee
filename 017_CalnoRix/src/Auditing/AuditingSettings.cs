/*
 * Holds the auditing configuration: whether auditing and enforcement are on, the syslog target and
 * protocol, and the async-collection size cap. Properties whose ConfigAttribute sets AuditOnUpdate
 * and an AuditName are marked for auditing when they change. The fixed identity properties supply
 * the IConfigurationAuditElement members. Equality compares the setting values.
 */
using CalnoRix.ZalriVio.Client.Auditing;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using System;

namespace Auditing
{
    public class AuditingSettings : IConfigurationAuditElement
    {
		[ConfigAttribute]
		public bool IsAuditingEnabled { get; set; }


		[ConfigAttribute]
		public bool IsEnforcmentMode { get; set; }

		[ConfigAttribute(AuditOnUpdate = true, AuditName = "Is Send To Syslog Server")]
		public bool IsSendToSysLogServer { get; set; }

		[ConfigAttribute(AuditOnUpdate = true, AuditName = "Syslog Hostname")]
		public string SysLogHostname { get; set; }

		[ConfigAttribute(AuditOnUpdate = true, AuditName = "Syslog Host Port")]
		public int SysLogHostPort { get; set; }

		[ConfigAttribute(AuditOnUpdate = true, AuditName = "Syslog Selected Protocol")]
		public AuditSysLogProtocols SysLogSelectedProtocol { get; set; }

		[ConfigAttribute]
		public bool AutoConfigured { get; set; }

		[ConfigAttribute(AuditOnUpdate = true, AuditName = "Maximum async-collection size")]
		public int MaxAsyncCollectionSize { get; set; }

		/// <summary>
		/// Builds a new object on every read, so changing one copy never affects another. Syslog
		/// forwarding starts off, with an empty hostname and port 514 over TCP.
		/// </summary>
		public static AuditingSettings Default
        {
            get
            {
				return new AuditingSettings()
				{
					IsAuditingEnabled = true,
					AutoConfigured = true,
					IsEnforcmentMode = false,
					IsSendToSysLogServer = false,
					SysLogHostname = string.Empty,
					SysLogHostPort = 514,
					SysLogSelectedProtocol = AuditSysLogProtocols.Tcp,
                    MaxAsyncCollectionSize = 1000
				};
            }
        }


		public string ObjectGuid
		{
			// Every instance returns the same identifier, so all settings objects share one audit
			// identity.
			get { return "3F284C0B-3ACC-4629-A413-B32BDE07385C"; }
		}

		public string ObjectType
		{
			get { return "Settings"; }
		}

		public string Type
		{
			get { return nameof(AuditingSettings); }
		}

		public string ObjectPath
		{
			get { return ""; }
		}

		public string sName
		{
			get { return ""; }
		}

		public override bool Equals(object obj)
		{
			if (obj is AuditingSettings settings)
			{
				return Equals(settings);
			}
			return false;
		}

		/// <summary>
		/// AutoConfigured is not compared, so two settings that differ only in that flag are equal.
		/// The public overload passes only a matched AuditingSettings.
		/// </summary>
		protected bool Equals(AuditingSettings other)
		{
			return IsAuditingEnabled == other.IsAuditingEnabled && IsEnforcmentMode == other.IsEnforcmentMode
				&& IsSendToSysLogServer == other.IsSendToSysLogServer && string.Equals(SysLogHostname, other.SysLogHostname)
				&& SysLogHostPort == other.SysLogHostPort && SysLogSelectedProtocol == other.SysLogSelectedProtocol
				&& MaxAsyncCollectionSize == other.MaxAsyncCollectionSize;
		}
	}
}
