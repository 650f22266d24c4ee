/*
 * Carries two integer query settings, Threshold and Timeout, tagged 1 and 2 for protobuf-net and
 * marked for DataContractSerializer; both start at 0.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class DataLossQueryOptions
{
	/// <summary>
	/// Default is created once and shared by every reader of it.
	/// </summary>
	public static readonly DataLossQueryOptions Default = new DataLossQueryOptions();

	private int _threshold;

	private int _timeout;

	[DataMember]
	[ProtoMember(1)]
	public int Threshold
	{
			get
		{
				return _threshold;
			}
		set
		{
				_threshold = value;
			}
	}

	[DataMember]
	[ProtoMember(2)]
	public int Timeout
	{
			get
		{
				return _timeout;
			}
		set
		{
				_timeout = value;
			}
	}

	public DataLossQueryOptions()
	{
	}

	/// <summary>
	/// Copies both ints, so the two objects stay independent; a null copy throws
	/// NullReferenceException on the first read.
	/// </summary>
	public DataLossQueryOptions(DataLossQueryOptions copy)
	{
		Threshold = copy.Threshold;
		Timeout = copy.Timeout;
	}
}
