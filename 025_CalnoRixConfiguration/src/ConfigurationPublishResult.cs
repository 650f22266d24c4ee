using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The store's answer to a publish: the configuration it now holds, or the operation to wait
	/// for, and how the client is to go on.
	/// </summary>
	[DataContract]
	public class ConfigurationPublishResult : BaseResponseObject, ICompressesData, IProtectedDataHolder
	{
		/// <summary>
		/// Only CompressedData is sent; the receiver rebuilds this object by calling Decompress.
		/// </summary>
		public ConfigurationBaseObject ConfigurationObject { get; set; }

		[DataMember]
		public CompressedData CompressedData { get; set; }

		[DataMember]
		public AsyncActionInfo AsyncActionInfo { get; set; }

		[DataMember]
		public SyncMethod UsedMethod { get; set; }

		public void Compress()
		{
			if (ConfigurationObject != null)
			{
				CompressedData = new CompressedData();
				CompressedData.WriteObject(ConfigurationObject);
			}
		}

		public void Decompress()
		{
			if (CompressedData != null)
			{
				ConfigurationObject = CompressedData.ReadOject<ConfigurationBaseObject>();
			}
		}

		public void PrepareForSubmission(IDataRenderProvider renderer)
		{
			if (ConfigurationObject != null)
			{
				ConfigurationObject.PrepareForSubmission(renderer);
			}
		}

		public void ParseProtectedData(IDataRenderProvider renderer)
		{
			if (ConfigurationObject != null)
			{
				ConfigurationObject.ParseProtectedData(renderer);
			}
		}
	}
}
