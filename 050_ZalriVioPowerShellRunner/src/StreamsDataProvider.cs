using System;
using System.Management.Automation;
using System.Management.Automation.Host;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Provides an interface for retrieving data from the various streams: debug, verbose, warning and progress.
    /// </summary>
    /// <seealso cref="ZalriVio.PowerShell.Runner.IStreamsDataProvider" />
    public class StreamsDataProvider : EmptyHostUserInterface , IStreamsDataProvider
    {
        /// <summary>
        /// The host
        /// </summary>
        private readonly LightWeightHost _host;


        /// <summary>
        /// Initializes a new instance of the <see cref="StreamsDataProvider" /> class.
        /// </summary>
        public StreamsDataProvider()
        {
            _host = new LightWeightHost(this);
        }

        /// <summary>
        /// Gets the host.
        /// </summary>
        public PSHost GetHost()
        {
            // This is always the one host created in the constructor, so ExitCode reads the value
            // from the same host the script ran in.
            return _host;
        }

        /// <summary>
        /// Gets the exit code.
        /// </summary>
        /// <value>
        /// The exit code.
        /// </value>
        public int ExitCode => _host.ExitCode;

        /// <summary>
        /// Occurs when data was added.
        /// </summary>
        public event EventHandler<InfoDataAddedEventArgs> DataAdded;

        /// <summary>
        /// Fires the output data added event.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="message">The message.</param>
        private void FireInfoReceivedEvent(string prefix,string message)
        {
            // The handler is copied to a local first, so a listener unsubscribing on another
            // thread between the check and the call cannot cause a NullReferenceException.
            EventHandler<InfoDataAddedEventArgs> handler = DataAdded;
            handler?.Invoke(this , new InfoDataAddedEventArgs{ Message = message, Prefix = prefix});
        }


        #region Overrides of PSHostUserInterface

        /// <summary>
        /// Writes a string to the user interface.
        /// </summary>
        /// <param name="value">The text to write to the user interface.</param>
        public override void Write(string value)
        {
            FireInfoReceivedEvent(string.Empty , value);
        }

        /// <summary>
        /// Writes a string to the user interface using the specified foreground color and background color.
        /// </summary>
        /// <param name="foregroundColor">The color to use for the foreground of the text.</param>
        /// <param name="backgroundColor">The color to use for the background of the text.</param>
        /// <param name="value">The text to write to the user interface.</param>
        public override void Write(ConsoleColor foregroundColor , ConsoleColor backgroundColor , string value)
        {
            // The colors are ignored, so listeners cannot tell colored text from plain text.
            FireInfoReceivedEvent(string.Empty, value);
        }

        /// <summary>
        /// Writes a debug message to the user interface.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void WriteDebugLine(string message)
        {
            // The prefix stays separate from the message and ends with a space, so listeners can
            // either join the two or use the prefix alone to sort messages by stream.
            FireInfoReceivedEvent("DEBUG: " , message);
        }

        /// <summary>
        /// Writes a line of text to the user interface.
        /// </summary>
        /// <param name="value">The string text to write to the user interface.</param>
        public override void WriteLine(string value)
        {
            // No line break is added, so to a listener WriteLine looks the same as Write.
            FireInfoReceivedEvent(string.Empty , value);
        }

        /// <summary>
        /// Reports the progress of long-running operation to the user interface.
        /// </summary>
        /// <param name="sourceId">The ID of the running operation that is reporting this progress.</param>
        /// <param name="record">The current state of the record that is reporting this progress.</param>
        public override void WriteProgress(long sourceId , ProgressRecord record)
        {
            // Completed records are dropped, so listeners never get a final line when an activity
            // ends.
            if (record.RecordType == ProgressRecordType.Completed) return;

            // PowerShell uses -1 for an unknown percentage or time, which passes through as is.
            // For example, 40, "Copying" and 90 give "40% Copying 90 sec remaining.", while a
            // record with neither value set gives "-1% Copying -1 sec remaining."
            FireInfoReceivedEvent("PROGRESS: " ,  $"{record.PercentComplete}% {record.StatusDescription} {record.SecondsRemaining} sec remaining.");

        }

        /// <summary>
        ///  Writes a verbose message to the user interface.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void WriteVerboseLine(string message)
        {
            FireInfoReceivedEvent("VERBOSE: " , message);
        }

        /// <summary>
        /// Writes a warning line to the user interface.
        /// </summary>
        /// <param name="message">The text of the warning.</param>
        public override void WriteWarningLine(string message)
        {
            FireInfoReceivedEvent("WARNING: " , message);
        }

        #endregion
    }
}
