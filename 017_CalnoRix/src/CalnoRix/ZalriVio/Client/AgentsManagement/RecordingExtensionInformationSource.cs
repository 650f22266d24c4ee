/*
 * Extends an extension information source so that what it receives is also written to a zip file
 * in a given folder. Each snapshot opens a new BufferedRecordSink named after the extension type
 * and the connection URL. Later event batches go to that sink, and closing the source disposes it.
 * Each override runs the base handling first.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class RecordingExtensionInformationSource
		: ExtensionInformationSource
	{
		private readonly string logPath;
		private InformationSources.BufferedRecordSink _sink;

		public RecordingExtensionInformationSource(AgentConnection connection, CalnoRix.ZalriVio.Hypervisors.VMConnectionSettings connectionSettings, string folderName, int connectionSchema = -1)
			: base(connection, connectionSettings, connectionSchema)
		{
			if (folderName == null) throw new ArgumentNullException(nameof(folderName));
			this.logPath = folderName;
		}

		private BufferedRecordSink BufferedRecordSink
		{
			get => _sink;
			set => _sink = value;
		}

		protected override void OnSnapshotReceived(ComputerSnapshot snapshot)
		{
			base.OnSnapshotReceived(snapshot);

			// Every character invalid in file names or paths is replaced by an underscore, so the
			// URL, including any slashes or colon, becomes one file name segment.
			var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			var invalidReStr = @"[" + Regex.Escape(invalidChars) + @"]";
			var cleanedUrl = new Regex(invalidReStr).Replace(Settings.Url, "_");

			// A later snapshot replaces the sink reference with a new sink for the same path; the
			// earlier sink is not disposed here.
			BufferedRecordSink = new InformationSources.BufferedRecordSink($@"{logPath}\{Settings.ExtensionType}_{cleanedUrl}.zip");
			BufferedRecordSink.WriteSnapshot(snapshot);
		}

		protected override void OnEventDispatched(RecordEventCollection informationEvents)
		{
			base.OnEventDispatched(informationEvents);
			// Relies on a snapshot having already set the sink.
			BufferedRecordSink.WriteEvents(informationEvents);
		}

		protected override async Task CloseSource()
		{
			await base.CloseSource();
			// The null-conditional covers a source closed before any snapshot arrived.
			BufferedRecordSink?.Dispose();
		}
	}
}
