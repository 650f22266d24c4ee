/*
 * Generic two-item pair for data contract serialization; the Order values put Item1 before Item2
 * in serialized output.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common
{
	[DataContract]
	public class CustomTuple<T1, T2>
	{
		[DataMember(Order = 1)]
		public T1 Item1 { get; set; }
		[DataMember(Order = 2)]
		public T2 Item2 { get; set; }

		public CustomTuple()
		{
		}

		public CustomTuple(T1 item1, T2 item2)
		{
			this.Item1 = item1;
			this.Item2 = item2;
		}
	}
}
