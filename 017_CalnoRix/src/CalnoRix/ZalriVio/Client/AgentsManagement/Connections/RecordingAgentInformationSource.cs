/*
 * Records an agent's live data to a zip archive in the given folder while passing the data on as
 * usual. Each received snapshot opens a sink named after the computer and writes the snapshot into
 * it. Later dispatched events go to that sink. Closing first terminates the source through the
 * base class, then disposes the sink.
 */
using System.IO;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class RecordingAgentInformationSource : AgentInformationSource
    {
        private readonly string FolderName;

        private BufferedRecordSink BufferedRecordSink { get; set; }

        public RecordingAgentInformationSource(AgentConnection connection, string folderName, bool isReconnectEstablished) : base(connection, isReconnectEstablished)
        {
            FolderName = folderName ?? throw new System.ArgumentNullException(nameof(folderName));
        }

        protected override void OnSnapshotReceived(ComputerSnapshot snapshot)
        {
            base.OnSnapshotReceived(snapshot);

            // Path.GetFileName keeps only the last path segment of the computer name, so the
            // archive lands directly in FolderName.
            BufferedRecordSink = new BufferedRecordSink($@"{FolderName}\{Path.GetFileName(snapshot.GetComputerName())}.zip");
            BufferedRecordSink.WriteSnapshot(snapshot);
        }

        protected override void OnEventDispatched(RecordEventCollection informationEvents)
        {
            base.OnEventDispatched(informationEvents);

            BufferedRecordSink.WriteEvents(informationEvents);
        }

        protected override async Task CloseSource()
        {
            await base.CloseSource();
            // The sink is null if no snapshot arrived, hence the null-conditional dispose.
            BufferedRecordSink?.Dispose();
        }
    }
}
