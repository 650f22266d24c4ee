/*
 * Describes one file queued for upload as a database document: its path, hash, status, target
 * table, size, record count and upload tries, plus per-step timings. ToString renders it as
 * indented JSON, with Status written by name and the JsonIgnore members left out.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Database;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class FileForUpload : IDbDocument
	{
		/// <summary>
		/// Computed from FullFileName on each read, e.g. C:\out\a.csv gives a.csv.
		/// </summary>
		public string FileName => Path.GetFileName(FullFileName);

		public string FullFileName { get; set; }

		public string Hash { get; set; }

		/// <summary>
		/// Serialized as the enum member's name rather than its number.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))] 
		public FileUploadStatusEnum Status { get; set; }

		public string TableName { get; set; }

		public long TotalBytes { get; set; }

		public string ID { get; set; }
		
		public int NumOfRecords { get; set; }

		public int UploadTries { get; set; }

		/// <summary>
		/// Records and the three durations below are skipped by JSON, so they are kept only in
		/// memory and absent from ToString output.
		/// </summary>
		[JsonIgnore]
		public IList<SchemaRecordSummary> Records { get; set; }

		[JsonIgnore]
		public long AppendDuration { get; set; }

		[JsonIgnore]
		public long FlushDuration { get; set; }

		[JsonIgnore]
		public long UpdateMetadataDuration { get; set; }


		public override string ToString()
		{
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}
	}
}
