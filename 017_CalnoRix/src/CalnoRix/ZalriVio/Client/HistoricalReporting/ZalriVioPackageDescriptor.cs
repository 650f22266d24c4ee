/*
 * Holds the serializable record of one package: its own, previous and chain ids, create and end
 * times, position in the chain, byte counters, status code and the files to upload. Every property
 * except ActivityKind is a data member, so ActivityKind is not carried through serialization.
 * Helper methods compare two descriptors by creation time and measure elapsed time, using an
 * upload stopwatch once it is started and the creation time before that. Others check how many
 * listed files are uploaded and build a readable dump for diagnostics.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
	[DataContract]
	public class ZalriVioPackageDescriptor
	{
		/// <summary>
		/// These are the values kept in Status; GetStatusString names codes 1 to 5 and prints any
		/// other value as its number.
		/// </summary>
		public const int STATUS_CREATED = 1;

		public const int STATUS_ACTIVE = 2;

		public const int STATUS_CLOSED = 3;

		public const int STATUS_UPLOAD = 4;

		public const int STATUS_UPLOADCOMPLETED = 5;

		/// <summary>
		/// This is not a data member, so a deserialized descriptor has none until StartTimer runs,
		/// and GetElapsedTime falls back to CreateTimeUTC until then.
		/// </summary>
		private Stopwatch uploadStopWatch;

		private Guid _organizationId;

		private Guid _id;

		private Guid _previousId;

		private Guid _chainId;

		private DateTime _createTimeUTC;

		private DateTime _endTimeUTC;

		private int _order;

		private string _localPath;

		private bool _hasSnapshot;

		private long _totalBytes;

		private int _status;

		private ZalriVioPackageFormat _format;

		private long _uploadedBytes;

		private bool _completedFlush;

		private bool _ticketCreated;

		private string _clusterName;

		private int _dbVersion;

		private Guid _schemaVersion;

		private int _orgHashTime;

		private InputFileForUploadCollection _filesForUpload;

		private ActivityTypes _activityKind;

		[DataMember]
		public Guid OrganizationId
		{
			get
			{
				return _organizationId;
			}
			set
			{
				_organizationId = value;
			}
		}

		[DataMember]
		public Guid Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		[DataMember]
		public Guid PreviousId
		{
			get
			{
				return _previousId;
			}
			set
			{
				_previousId = value;
			}
		}

		[DataMember]
		public Guid ChainId
		{
			get
			{
				return _chainId;
			}
			set
			{
				_chainId = value;
			}
		}

		[DataMember]
		public DateTime CreateTimeUTC
		{
			get
			{
				return _createTimeUTC;
			}
			set
			{
				_createTimeUTC = value;
			}
		}

		[DataMember]
		public DateTime EndTimeUTC
		{
			get
			{
				return _endTimeUTC;
			}
			set
			{
				_endTimeUTC = value;
			}
		}

		[DataMember]
		public int Order
		{
			get
			{
				return _order;
			}
			set
			{
				_order = value;
			}
		}

		[DataMember]
		public string LocalPath
		{
			get
			{
				return _localPath;
			}
			set
			{
				_localPath = value;
			}
		}

		[DataMember]
		public bool HasSnapshot
		{
			get
			{
				return _hasSnapshot;
			}
			set
			{
				_hasSnapshot = value;
			}
		}

		[DataMember]
		public long TotalBytes
		{
			get
			{
				return _totalBytes;
			}
			set
			{
				_totalBytes = value;
			}
		}

		[DataMember]
		public int Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		[DataMember]
		public ZalriVioPackageFormat Format
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;
			}
		}

		[DataMember]
		public long UploadedBytes
		{
			get
			{
				return _uploadedBytes;
			}
			set
			{
				_uploadedBytes = value;
			}
		}

		[DataMember]
		public bool CompletedFlush
		{
			get
			{
				return _completedFlush;
			}
			set
			{
				_completedFlush = value;
			}
		}

		[DataMember]
		public bool TicketCreated
		{
			get
			{
				return _ticketCreated;
			}
			set
			{
				_ticketCreated = value;
			}
		}

		[DataMember]
		public string ClusterName
		{
			get
			{
				return _clusterName;
			}
			set
			{
				_clusterName = value;
			}
		}

		[DataMember]
		public int DBVersion
		{
			get
			{
				return _dbVersion;
			}
			set
			{
				_dbVersion = value;
			}
		}

		[DataMember]
		public Guid SchemaVersion
		{
			get
			{
				return _schemaVersion;
			}
			set
			{
				_schemaVersion = value;
			}
		}

		[DataMember]
		public int OrganizationHashTime
		{
			get
			{
				return _orgHashTime;
			}
			set
			{
				_orgHashTime = value;
			}
		}

		[DataMember]
		public InputFileForUploadCollection FilesForUpload
		{
			get
			{
				return _filesForUpload;
			}
			set
			{
				_filesForUpload = value;
			}
		}

		/// <summary>
		/// Marked IgnoreDataMember, so after a serialization round trip this holds its default
		/// value.
		/// </summary>
		[IgnoreDataMember]
		public ActivityTypes ActivityKind
		{
			get
			{
				return _activityKind;
			}
			set
			{
				_activityKind = value;
			}
		}

		/// <summary>
		/// Gives ascending order by CreateTimeUTC: it returns 1 when l is later, -1 when l is
		/// earlier and 0 for equal times.
		/// </summary>
		internal static int CompareByCreateTime(ZalriVioPackageDescriptor l, ZalriVioPackageDescriptor r)
		{
			if (l.CreateTimeUTC > r.CreateTimeUTC)
			{
				return 1;
			}
			if (l.CreateTimeUTC < r.CreateTimeUTC)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Each call replaces the stopwatch, so elapsed time starts again from zero.
		/// </summary>
		internal void StartTimer()
		{
			uploadStopWatch = Stopwatch.StartNew();
		}

		public TimeSpan GetElapsedTime()
		{
			if (uploadStopWatch != null)
			{
				return uploadStopWatch.Elapsed;
			}
			// Without a stopwatch, a descriptor created 300 seconds before the session clock's
			// current time reports 300 seconds.
			DateTime utcNow = ZalriVioSession.UtcNow;
			return utcNow.Subtract(CreateTimeUTC);
		}

		internal bool AllFilesUploaded()
		{
			// An empty list returns true because no file is found pending; a null FilesForUpload
			// makes the foreach throw.
			foreach (InputFileForUpload file in FilesForUpload)
			{
				if (!file.Uploaded)
				{
					return false;
				}
			}
			return true;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Status goes through GetStatusString, so known codes appear as names rather than
			// numbers.
			sb.AppendFormat("Id: {0}, Previous Id: {1} , ChainId: {2}, Create Time UTC : {3}\r\nEnd Time UTC: {4}, Order: {5} ,Has Snapshot: {6} , Total Bytes: {7}, Status: {8}, UploadedBytes: {9}, TicketCreated: {10}\r\n OrganizationHashTime: {11}\r\n", Id, PreviousId, ChainId, CreateTimeUTC, EndTimeUTC, Order, HasSnapshot, TotalBytes, GetStatusString(Status), UploadedBytes, TicketCreated, OrganizationHashTime);
			sb.AppendLine("Files: ");
			// This walks FilesForUpload the same way, so a null list throws here as well.
			foreach (InputFileForUpload file in FilesForUpload)
			{
				sb.AppendLine(file.ToString());
			}
			return sb.ToString();
		}

		private string GetStatusString(int status)
		{
			switch (status)
			{
			case 1:
				return "STATUS CREATED";
			case 2:
				return "STATUS ACTIVE";
			case 3:
				return "STATUS CLOSED";
			case 4:
				return "STATUS UPLOAD";
			case 5:
				return "STATUS UPLOADCOMPLETED";
			default:
				return status.ToString();
			}
		}

		internal bool IsOneFileRemaining()
		{
			int num = FilesForUpload.Count;
			int uploaded = 0;
			foreach (InputFileForUpload file in FilesForUpload)
			{
				if (file.Uploaded)
				{
					uploaded++;
				}
			}
			// True only when exactly one file is still pending; for example, 4 files with 3
			// uploaded gives 4 - 3 = 1, while an empty list or a fully uploaded one gives false.
			return num - uploaded == 1;
		}
	}
}
