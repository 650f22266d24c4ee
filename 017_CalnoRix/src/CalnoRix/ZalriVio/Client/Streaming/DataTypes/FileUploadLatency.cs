/*
 * Collects upload timing figures for JSON output, where any property left null is dropped from the
 * serialized object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class FileUploadLatency
	{
		public FileUploadLatency()
		{
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public long? UploadLatencyInMilliseconds { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public long[] TryUploadFileElapsedMilliseconds { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public long[] ReadAndUploadFileElapsedMilliseconds { get; set; }
		
		/// <summary>
		/// A null or empty list leaves the property as it was, so it keeps an earlier value or
		/// stays null and is omitted; otherwise the list is copied, e.g. [12, 40] becomes a
		/// two-element array.
		/// </summary>
		public void SetTryUploadFileElapsedMilliseconds(List<long> values)
		{
			if (values == null) return;

			if (values.Count > 0)
			{
				TryUploadFileElapsedMilliseconds = values.ToArray();
			}
		}

		/// <summary>
		/// Follows the same null and empty rules as the setter above.
		/// </summary>
		public void SetReadAndUploadFileElapsedMilliseconds(List<long> values)
		{
			if (values == null) return;

			if (values.Count > 0)
			{
				ReadAndUploadFileElapsedMilliseconds = values.ToArray();
			}
		}
	}
}
