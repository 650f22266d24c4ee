using System;
using System.IO;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Names one configuration instance of a product and the version of it that a client holds:
	/// what every request carries to the store and every reply carries back.
	/// </summary>
	[DataContract]
	public class ConfigurationVersionDescriptor
	{
		public ConfigurationVersionDescriptor()
		{
		}

		public ConfigurationVersionDescriptor(ConfigurationVersionDescriptor other)
		{
			CopyFrom(other);
		}

		[DataMember]
		public string ProductKey { get; set; }

		[DataMember]
		public string InstanceName { get; set; }

		[DataMember]
		public string StoreId { get; set; }

		[DataMember]
		public int Revision { get; set; }

		/// <summary>
		/// The highest revision the client understands, or the revision the store wants its
		/// clients at.
		/// </summary>
		[DataMember]
		public int MaxRevision { get; set; }

		/// <summary>
		/// Set when the instance carries a desired revision of its own, rather than the product's.
		/// </summary>
		[DataMember]
		public bool HasOrgDesiredRevision { get; set; }

		[DataMember]
		public int StructureVersion { get; set; }

		[DataMember]
		public int Version { get; set; }

		[DataMember]
		public DateTime VersionTimestamp { get; set; }

		/// <summary>
		/// The version as a sequence number: the ticks of its timestamp.
		/// </summary>
		public long VersionNumber
		{
			get { return VersionTimestamp.Ticks; }
		}

		[DataMember]
		public ConfigurationVersionStatus Status { get; set; }

		/// <summary>
		/// Asks the store to widen the time window of a diff by its time skew tolerance.
		/// </summary>
		[DataMember]
		public bool HasDoubleCheck { get; set; }

		[DataMember]
		public string CallerId { get; set; }

		[DataMember]
		public string DBName { get; set; }

		[DataMember]
		public string UserName { get; set; }

		/// <summary>
		/// Takes over the identity and version of another descriptor. The revision is switched
		/// only while this copy's revision is above zero.
		/// </summary>
		public virtual void UpdateVersionDescriptor(ConfigurationVersionDescriptor version)
		{
			int revision = Revision;
			CopyFrom(version);
			if (revision <= 0)
			{
				Revision = revision;
			}
		}

		public ConfigurationVersionDescriptor ToVersionDescriptor()
		{
			return new ConfigurationVersionDescriptor(this);
		}

		public string GetInstanceDescription()
		{
			return string.Format("Product: {0}\r\nInstance: {1}\r\nStore: {2}\r\nRevision: {3}\r\nVersion time: {4:o}",
				ProductKey, InstanceName, StoreId, Revision, VersionTimestamp);
		}

		/// <summary>
		/// True when the client asked for a double check and the store allows any skew at all.
		/// </summary>
		public bool IsNeedDoubleCheck(TimeSpan timeskewTollarance)
		{
			return HasDoubleCheck && timeskewTollarance > TimeSpan.Zero;
		}

		/// <summary>
		/// Moves the version time back by the tolerance, so that changes stamped close to the
		/// client's version are read again.
		/// </summary>
		public void ConsiderTimeSkew(TimeSpan timeskewTollarance)
		{
			if (VersionTimestamp - DateTime.MinValue > timeskewTollarance)
			{
				VersionTimestamp = VersionTimestamp - timeskewTollarance;
			}
			HasDoubleCheck = false;
		}

		/// <summary>
		/// Models are cached in files named after them ("Computers.dat"): the model's name is the
		/// file name without folder and extension.
		/// </summary>
		public static string FileNameToModelName(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}
			return Path.GetFileNameWithoutExtension(fileName.Replace('\\', Path.DirectorySeparatorChar));
		}

		private void CopyFrom(ConfigurationVersionDescriptor other)
		{
			if (other == null)
			{
				return;
			}
			ProductKey = other.ProductKey;
			InstanceName = other.InstanceName;
			StoreId = other.StoreId;
			Revision = other.Revision;
			MaxRevision = other.MaxRevision;
			HasOrgDesiredRevision = other.HasOrgDesiredRevision;
			StructureVersion = other.StructureVersion;
			Version = other.Version;
			VersionTimestamp = other.VersionTimestamp;
			Status = other.Status;
			HasDoubleCheck = other.HasDoubleCheck;
			CallerId = other.CallerId;
			DBName = other.DBName;
			UserName = other.UserName;
		}
	}
}
