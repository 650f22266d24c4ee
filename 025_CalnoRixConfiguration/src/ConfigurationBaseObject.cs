using System;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// One configuration instance as the store and the cache hold it: the version descriptor and
	/// the element tree under RootElement.
	/// </summary>
	[DataContract]
	public class ConfigurationBaseObject : ConfigurationVersionDescriptor, IProtectedDataHolder
	{
		/// <summary>
		/// The instance name of the configuration that all of a product's clients share.
		/// </summary>
		public const string CommonConfigurationInstanceName = "CommonConfiguration";

		public ConfigurationBaseObject()
		{
		}

		public ConfigurationBaseObject(ConfigurationBaseObject other) : base(other)
		{
			if (other != null)
			{
				RootElement = other.RootElement;
				ValidationString = other.ValidationString;
				LastSecuredConnection = other.LastSecuredConnection;
			}
		}

		/// <summary>
		/// While set, loading does not apply the rules an organisation customised.
		/// </summary>
		public static bool IgnoreCostumableRules { get; set; }

		[DataMember]
		public ConfigurationElement RootElement { get; set; }

		/// <summary>
		/// The hash a cache file was written with; a file whose content does not match is not
		/// loaded.
		/// </summary>
		[DataMember]
		public string ValidationString { get; set; }

		/// <summary>
		/// When the client last reached the store over a secured connection.
		/// </summary>
		[DataMember]
		public DateTime LastSecuredConnection { get; set; }

		/// <summary>
		/// Whether this copy stands joined to the store's version.
		/// </summary>
		public bool IsJoined => Status == ConfigurationVersionStatus.Joined;

		/// <summary>
		/// Every product keeps its shared configuration under the same instance name.
		/// </summary>
		public static bool IsCommonConfiguration(string productKey, string instanceName)
		{
			return string.Equals(instanceName, CommonConfigurationInstanceName, StringComparison.OrdinalIgnoreCase);
		}

		public void PrepareForSubmission(IDataRenderProvider renderer)
		{
			if (RootElement != null)
			{
				RootElement.PrepareForSubmission(renderer);
			}
		}

		public void ParseProtectedData(IDataRenderProvider renderer)
		{
			if (RootElement != null)
			{
				RootElement.ParseProtectedData(renderer);
			}
		}
	}
}
