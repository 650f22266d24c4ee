/*
 * Declares the messages exchanged for configuration changes and queries. Change requests batch
 * folder and computer additions with removals, moves and per-computer updates, and query requests
 * have matching detail responses, alongside per-item and batch results. Every move, remove and
 * update request names its target through ObjectDescriptor. Apart from ConfigurationResponse, each
 * class is marked both DataContract and ProtoContract, so its ProtoMember numbers are wire tags
 * that must stay fixed for peers to read it. BatchResult is the only type with behaviour: it
 * appends item results to its list.
 */
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ProtoBuf;


namespace ZalriVio.PowerShell.Configuration
{
	/// <summary>
	/// This class has DataContract only, with no ProtoContract, so only the DataContract serializer
	/// carries it. Its ErrorCode is the ConfigurationErrorCodes enum, whereas ItemResult and
	/// BatchResult use a plain int.
	/// </summary>
	[DataContract]
	public class ConfigurationResponse
	{
		[DataMember]
		public bool IsSuccess { get; set; }

		[DataMember]
		public ConfigurationErrorCodes ErrorCode { get; set; }

		[DataMember]
		public string ErrorDescription { get; set; }

		[DataMember]
		public string AdditionalInfo { get; set; }

	}


	[DataContract]
	[ProtoContract]
	public class ChangeConfigurationRequest
	{
		/// <summary>
		/// One request can mix several kinds of change, with one list per kind. Each list sits
		/// under its own tag, 1 to 9.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public List<AddFolderRequest> AddFolders { get; set; }

		[DataMember, ProtoMember(2)]
		public List<AddComputerRequest> AddComputers { get; set; }

		[DataMember, ProtoMember(3)]
		public List<ObjectDescriptor> Remove { get; set; }

		[DataMember, ProtoMember(4)]
		public List<MoveRequest> Move { get; set; }

		[DataMember, ProtoMember(5)]
		public List<UpdateDescriptionRequest> ComputerDescription { get; set; }

		[DataMember, ProtoMember(6)]
		public bool WaitForComputerUpdate { get; set; }

		[DataMember, ProtoMember(7)]
		public List<UpdateOutboundReadyRequest> ComputerOutboundReady { get; set; }

		[DataMember, ProtoMember(8)]
		public List<UpdateAddedViaSyncByExtensionIdRequest> ComputerAddedViaSyncByExtensionId { get; set; }
		
		[DataMember, ProtoMember(9)]
		public bool ValidateDomain { get; set; }
	}


	[DataContract]
	[ProtoContract]
	public class ChangeAgentDeploymentExtractSettingsRequest
	{
		/// <summary>
		/// The response has the same single ExtractLocal flag under tag 1.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public bool ExtractLocal { get; set; }
	}


	[DataContract]
	[ProtoContract]
	public class ChangeAgentDeploymentExtractSettingsResponse
	{
		[DataMember, ProtoMember(1)]
		public bool ExtractLocal { get; set; }
	}


	[DataContract]
	[ProtoContract]
	public class ItemResult
	{
		/// <summary>
		/// Records the outcome of one action on one subject. When CreateNew builds it, IsSuccess
		/// stays false and ErrorCode stays 0 until the caller sets them.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public string ActionName { get; set; }

		[DataMember, ProtoMember(2)]
		public string Subject { get; set; }


		[DataMember, ProtoMember(3)]
		public bool IsSuccess { get; set; }
				
		[DataMember, ProtoMember(4)]
		public int ErrorCode { get; set; }

		[DataMember, ProtoMember(5)]
		public string ErrorDescription { get; set; }

		[DataMember, ProtoMember(6)]
		public string AdditionalInfo { get; set; }
	}

	[DataContract]
	[ProtoContract]
	public class BatchResult
	{
		[DataMember, ProtoMember(1)]
		public bool IsSuccess { get; set; }
		[DataMember, ProtoMember(2)]
		public int ErrorCode { get; set; }
		[DataMember, ProtoMember(3)]
		public string ErrorDescription { get; set; }
		[DataMember, ProtoMember(4)]
		public List<ItemResult> Items { get; set; }

		/// <summary>
		/// Builds an ItemResult for the given action and subject, appends it to Items and returns
		/// it so the caller can fill in the outcome. Items must already be assigned, because
		/// nothing in this class creates the list; with a null list the Add call throws
		/// NullReferenceException. Each call appends a new entry, so calling twice with the same
		/// action and subject gives two entries.
		/// </summary>
		public ItemResult CreateNew(string action, string subject)
		{
			var itemResult = new ItemResult() { ActionName = action, Subject = subject };
			Items.Add(itemResult);
			return itemResult;
		}
	}

	[DataContract]
	[ProtoContract]
	public class AddFolderRequest
	{
		[DataMember, ProtoMember(1)]
		public string Name { get; set; }
		[DataMember, ProtoMember(2)]
		public string ParentPath { get; set; }
		[DataMember, ProtoMember(3)]
		public string Description { get; set; }
		/// <summary>
		/// This is a plain int. FolderDetails returns the same field under ExcludeOptions, along
		/// with an ExcludeText string.
		/// </summary>
		[DataMember, ProtoMember(4)]
		public int ExcludeOptions { get; set; }
		[DataMember, ProtoMember(5)]
		public string ObjectGuid { get; set; }
	}


	[DataContract]
	[ProtoContract]
	public class AddComputerRequest
	{
		/// <summary>
		/// Name and FQDN are separate fields, and nothing here derives one from the other.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public string Name { get; set; }
		[DataMember, ProtoMember(2)]
		public string FQDN { get; set; }
		[DataMember, ProtoMember(3)]
		public string Domain { get; set; }
		[DataMember, ProtoMember(4)]
		public string SiteId { get; set; }
		[DataMember, ProtoMember(5)]
		public string ParentPath { get; set; }
		[DataMember, ProtoMember(6)]
		public string Description { get; set; }
		/// <summary>
		/// ComputerDetails carries the same string. UpdateAddedViaSyncByExtensionIdRequest can
		/// later change it for a computer that already exists.
		/// </summary>
		[DataMember, ProtoMember(7)]
		public string AddedViaSyncByExtensionId { get; set; }
	}


	[DataContract]
	[ProtoContract]
	public class MoveRequest
	{
		[DataMember, ProtoMember(1)]
		public ObjectDescriptor Object { get; set; }
		[DataMember, ProtoMember(2)]
		public string ParentPath { get; set; }
	}

	[DataContract]
	[ProtoContract]
	public class UpdateDescriptionRequest
	{
		[DataMember, ProtoMember(1)]
		public ObjectDescriptor Object { get; set; }
		[DataMember, ProtoMember(2)]
		public string Description { get; set; }
	}

	[DataContract]
	[ProtoContract]
	public class UpdateOutboundReadyRequest
	{
		[DataMember, ProtoMember(1)]
		public ObjectDescriptor Object { get; set; }
		[DataMember, ProtoMember(2)]
		public bool OutboundReady { get; set; }
	}

	[DataContract]
	[ProtoContract]
	public class UpdateAddedViaSyncByExtensionIdRequest
	{
		[DataMember, ProtoMember(1)]
		public ObjectDescriptor Object { get; set; }
		[DataMember, ProtoMember(2)]
		public string AddedViaSyncByExtensionId { get; set; }
	}


	/// <summary>
	/// Holds three separate ways to point at an object: Id, NameOrPath and Table. These types set
	/// no rule on which of them must be filled.
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class ObjectDescriptor
	{
		[DataMember, ProtoMember(1)]
		public string Id { get; set; }
		[DataMember, ProtoMember(2)]
		public string NameOrPath { get; set; }
		[DataMember, ProtoMember(3)]
		public string Table { get; set; }
	}

	[DataContract, ProtoContract]
	public class ComputerDetails
	{

		[DataMember, ProtoMember(1)]
		public string Id { get; set; }
		[DataMember, ProtoMember(2)]
		public string FQDN { get; set; }
		[DataMember, ProtoMember(3)]
		public string Name { get; set; }
		[DataMember, ProtoMember(4)]
		public string Domain { get; set; }
		[DataMember, ProtoMember(5)]
		public int Port { get; set; }
		[DataMember, ProtoMember(6)]
		public string Path { get; set; }
		[DataMember, ProtoMember(7)]
		public string SiteId { get; set; }
		[DataMember, ProtoMember(8)]
		public string Description { get; set; }
		/// <summary>
		/// This is kept as a string rather than a DateTime, so its format is whatever the sender
		/// writes.
		/// </summary>
		[DataMember, ProtoMember(9)]
		public string MissedInEucSinceDateTimeUtc { get; set; }
		[DataMember, ProtoMember(10)]
		public string AddedViaSyncByExtensionId { get; set; }
	}


	[DataContract, ProtoContract]
	public class FolderDetails
	{
		[DataMember, ProtoMember(1)]
		public string Id { get; set; }
		[DataMember, ProtoMember(2)]
		public string Name { get; set; }
		[DataMember, ProtoMember(3)]
		public string Path { get; set; }
		[DataMember, ProtoMember(4)]
		public int ExcludeOptions { get; set; }
		[DataMember, ProtoMember(5)]
		public string ExcludeText { get; set; }
		[DataMember, ProtoMember(6)]
		public string FolderType { get; set; }
	}


	[DataContract, ProtoContract]
	public class SiteDetails
	{
		[DataMember, ProtoMember(1)]
		public string Id { get; set; }
		[DataMember, ProtoMember(2)]
		public string Name { get; set; }
	}


	/// <summary>
	/// In protobuf an empty list writes no field, so a receiver should treat a null List the same
	/// as an empty one.
	/// </summary>
	[DataContract, ProtoContract]
	public class ComputerDetailsResponse
	{
		[DataMember, ProtoMember(1)]
		public List<ComputerDetails> List { get; set; }
	}

	[DataContract, ProtoContract]
	public class FolderDetailsResponse
	{
		[DataMember, ProtoMember(1)]
		public List<FolderDetails> List { get; set; }
	}

	[DataContract, ProtoContract]
	public class SiteDetailsResponse
	{
		[DataMember, ProtoMember(1)]
		public List<SiteDetails> List { get; set; }
	}


	[DataContract, ProtoContract]
	public class GetComputersRequest
	{
		[DataMember, ProtoMember(1)]
		public string FolderPath { get; set; }
		[DataMember, ProtoMember(2)]
		public string Search { get; set; }
	}

	[DataContract, ProtoContract]
	public class QueryADRequest
	{
		[DataMember, ProtoMember(1)]
		public string Domain { get; set; }
		[DataMember, ProtoMember(2)]
		public string OU { get; set; }
		[DataMember, ProtoMember(3)]
		public string Search { get; set; }
	}

	[DataContract, ProtoContract]
	public class GetColumnLimitConfigRequest
	{
		[DataMember, ProtoMember(1)]
		public string TableName { get; set; }
		[DataMember, ProtoMember(2)]
		public string ColumnName { get; set; }
	}

	[DataContract, ProtoContract]
	public class GetColumnLimitConfigResponse
	{
		[DataMember, ProtoMember(1)]
		public string TableName { get; set; }
		[DataMember, ProtoMember(2)]
		public string ColumnName { get; set; }
		[DataMember, ProtoMember(3)]
		public int Limit { get; set; }
		/// <summary>
		/// Exist is a separate flag, so a Limit of 0 cannot by itself be read as "no limit
		/// configured".
		/// </summary>
		[DataMember, ProtoMember(4)]
		public bool Exist { get; set; }
	}

	[DataContract, ProtoContract]
	public class SetColumnLimitConfigRequest
	{
		[DataMember, ProtoMember(1)]
		public string TableName { get; set; }
		[DataMember, ProtoMember(2)]
		public string ColumnName { get; set; }
		/// <summary>
		/// Unlike the response, this request has no Exist flag; it sends only TableName, ColumnName
		/// and Limit.
		/// </summary>
		[DataMember, ProtoMember(3)]
		public int Limit { get; set; }
	}

	[DataContract, ProtoContract]
	public class ChangeMonitorMgmtConfigurationRequest
	{
		[DataMember, ProtoMember(1)]
		public bool IsMonitorMgmtAllowed { get; set; }
	}

	[DataContract, ProtoContract]
	public class SetBrokerRatioRequest
	{
		/// <summary>
		/// This is a single-precision float under tag 1, which protobuf-net writes as a 32-bit
		/// fixed value.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public float BrokerRatio { get; set; }
	}
}
