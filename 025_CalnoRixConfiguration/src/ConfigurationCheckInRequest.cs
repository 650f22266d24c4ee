using System.Linq;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The local changes a client checks in to the store: element updates of the directory store
	/// and changes of the relational models. The element updates travel either as ElementUpdates
	/// or, after Compress, only inside CompressedData.
	/// </summary>
	[DataContract]
	public class ConfigurationCheckInRequest : ConfigurationRequest, ICompressesData, IProtectedDataHolder
	{
		public ConfigurationCheckInRequest()
		{
		}

		public ConfigurationCheckInRequest(ConfigurationVersionDescriptor version) : base(version)
		{
		}

		[DataMember]
		public ElementsUpdateCollection ElementUpdates { get; set; }

		[DataMember]
		public ModelChanges[] ModelChanges { get; set; }

		[DataMember]
		public bool IsDataCompressed { get; set; }

		[DataMember]
		public CompressedData CompressedData { get; set; }

		/// <summary>
		/// The reply is to carry the updates other clients made meanwhile.
		/// </summary>
		[DataMember]
		public bool PullLatestUpdates { get; set; }

		[DataMember]
		public string NtAccount { get; set; }

		[DataMember]
		public string Origin { get; set; }

		/// <summary>
		/// The number of element updates, also while they are compressed.
		/// </summary>
		[DataMember]
		public int ChangeCount { get; set; }

		public void FillChanges(ApplicationPendingChangesInfo changes)
		{
			ElementUpdates = new ElementsUpdateCollection();
			foreach (ConfigurationElementUpdate update in changes.UpdateRequests)
			{
				ElementUpdates.Add(update);
			}
			ChangeCount = ElementUpdates.Count;
		}

		public void Compress()
		{
			IsDataCompressed = true;
			ChangeCount = ElementUpdates == null ? 0 : ElementUpdates.Count;
			CompressedData = new CompressedData();
			CompressedData.WriteObject(ElementUpdates);
			ElementUpdates = null;
		}

		public void Decompress()
		{
			if (IsDataCompressed && CompressedData != null)
			{
				ElementUpdates = CompressedData.ReadOject<ElementsUpdateCollection>();
				IsDataCompressed = false;
			}
			CompressedData = null;
		}

		public void PrepareForSubmission(IDataRenderProvider renderer)
		{
			if (ElementUpdates != null)
			{
				ElementUpdates.PrepareForSubmission(renderer);
			}
		}

		public void ParseProtectedData(IDataRenderProvider renderer)
		{
			if (ElementUpdates != null)
			{
				ElementUpdates.ParseProtectedData(renderer);
			}
		}
	}
}
