/*
 * Records everything an extension source receives into a zip file in a given folder. When a
 * snapshot arrives, the base handling runs first, then a sink is opened at a path built from the
 * extension type and the settings URL with unusable characters removed, and the snapshot is
 * written to it. Events dispatched later are appended to that sink, and on close the base teardown
 * finishes before the sink is disposed.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class RecordingExtensionInformationSource : ExtensionInformationSource
    {

        public RecordingExtensionInformationSource(
            AgentConnection connection, 
            VMConnectionSettings connectionSettings,
            string folderName,
            int connectionSchema = -1
            ) : base(connection, connectionSettings,connectionSchema) 
        {
            // A null folder is rejected at construction rather than when the first file path is
            // built.
            _folderName = folderName ?? throw new System.ArgumentNullException("folderName");
        }

        protected override void OnSnapshotReceived(CalnoRix.ZalriVio.Communication.Data.ComputerSnapshot snapshot)
        {
            base.OnSnapshotReceived(snapshot);

            // Every character invalid in a file name or path is replaced by an underscore; on
            // Windows, a URL "a/b:c" becomes "a_b_c".
            var invalid = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            // Escaping keeps characters such as backslash literal inside the character class.
            var escapedInvalid = Regex.Escape(invalid);
            var invalidRegex = @"[" + escapedInvalid + @"]";
            var regex = new Regex(invalidRegex);
            string safeName = regex.Replace(Settings.Url, "_");
            // The file lands at folder\<extension type>_<safe URL>.zip.
            BufferedRecordSink = new InformationSources.BufferedRecordSink($"{_folderName}\\{Settings.ExtensionType}_{safeName}.zip");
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

            // The null check covers a source closed before any snapshot opened a sink.
            BufferedRecordSink?.Dispose();
        }

        #region Export

        private InformationSources.BufferedRecordSink BufferedRecordSink
        {
            get { return _bufferedRecordSink; }
            set { _bufferedRecordSink = value; }
        }

        #endregion

        #region Members

        private string _folderName;
        InformationSources.BufferedRecordSink _bufferedRecordSink;

        #endregion
    }
}
