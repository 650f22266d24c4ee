namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using CalnoRix.ZalriVio.Instructions;
	using System;
	using System.Linq;
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// Every field carries both attributes, so each property has to keep the same meaning under
	/// protobuf numbers and under DataContract names.
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class ActionRequestEntry
	{
		/// <summary>
		/// Gets or sets the action ID that triggered this request.
		/// </summary>
		[DataMember]
		[ProtoMember(1)]
		public string Id
		{
			get;
			set;
		}

		/// <summary>
		/// RequestId, OperationId and Id are separate strings, and nothing here requires them to
		/// match.
		/// </summary>
		[ProtoMember(2)]
		[DataMember]
		public string RequestId
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(3)]
		public string OperationId
		{
			get;
			set;
		}

		/// <summary>
		/// Last update time for these requests, from the console to see when last the progress was updated.
		/// </summary>
		[DataMember]
		[ProtoMember(4)]
		public double UpdateTime
		{
			// Stored as a double rather than a DateTime, so both ends must agree on the epoch and
			// unit.
			get;
			set;
		}

		/// <summary>
		/// The identifier of the Subject (it can refer to resource type names or hostnames etc.)
		/// </summary>
		[DataMember]
		[ProtoMember(5)]
		public string SubjectId
		{
			get;
			set;
		}

		/// <summary>
		/// A descriptive, human readable format of the subject.
		/// </summary>
		[ProtoMember(6)]
		[DataMember]
		public string SubjectDescriptive
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(7)]
		public bool IsAdvanced
		{
			get;
			set;
		}

		/// <summary>
		/// The identifier of the actual object that the Subject is taken from
		/// </summary>
		[DataMember]
		[ProtoMember(8)]
		public string RecordId
		{
			get;
			set;
		}

		/// <summary>
		/// Determine if the action even got to be executed with the action runner engine.
		/// </summary>
		[ProtoMember(9)]
		[DataMember]
		public bool Started
		{
			get;
			set;
		}

		/// <summary>
		/// A human readable representation of the record object.
		/// </summary>
		[DataMember]
		[ProtoMember(10)]
		public string RecordDescriptive
		{
			get;
			set;
		}

		/// <summary>
		/// Paired with CreateActionRequest.NodeIds.
		/// </summary>
		[DataMember]
		[ProtoMember(11)]
		public string NodeId
		{
			get;
			set;
		}

		[ProtoMember(12)]
		[DataMember]
		public string RequestingMonitor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the location from which the request was made, where console is the console, monitor the master service, and an empty string otherwise.
		/// </summary>
		[DataMember]
		[ProtoMember(13)]
		public string Location
		{
			get;
			set;
		}

		/// <summary>
		/// The result of the action
		/// </summary>
		[ProtoMember(14)]
		[DataMember]
		public string Result
		{
			get;
			set;
		}

		/// <summary>
		/// The output of the action
		/// </summary>
		[ProtoMember(15)]
		[DataMember]
		public IActionOutputResult Output
		{
			// Declared as an interface, so each concrete output type has to be known to both
			// serializers or decoding fails.
			get;
			set;
		}

		[ProtoMember(16)]
		[DataMember]
		public string ErrorMessage
		{
			get;
			set;
		}

		[ProtoMember(17)]
		[DataMember]
		public int ErrorCode
		{
			get;
			set;
		}

		/// <summary>
		/// A zero-length TimeSpan is the default when nothing sets it.
		/// </summary>
		[ProtoMember(18)]
		[DataMember]
		public TimeSpan Timeout
		{
			get;
			set;
		}

		/// <summary>
		/// Typed as object, so the runtime value needs a type the serializer can resolve or
		/// serialization fails.
		/// </summary>
		[DataMember]
		[ProtoMember(19)]
		public object MessageOut
		{
			get;
			set;
		}
	}
}
