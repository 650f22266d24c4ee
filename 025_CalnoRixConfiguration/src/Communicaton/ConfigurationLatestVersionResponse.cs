using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// A full copy of the latest configuration of an instance: the directory store's object and
	/// the relational models.
	/// </summary>
	[DataContract]
	public class ConfigurationLatestVersionResponse : BaseResponseObject, ICompressesData, IProtectedDataHolder
	{
		/// <summary>
		/// Only CompressedData is sent; the receiver rebuilds this object by calling Decompress.
		/// </summary>
		public ConfigurationBaseObject ConfigurationObject { get; set; }

		[DataMember]
		public CompressedData CompressedData { get; set; }

		[DataMember]
		public InstanceData Instance { get; set; }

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
