/*
 * Runs a PowerShell script asynchronously and gathers everything it produces into one shared
 * result list. Stream messages from the base class's provider arrive as prefixed strings, and
 * pipeline output objects arrive through a per-run collection. Error records are queued
 * separately, from both the error stream and exceptions thrown when the run ends. After the run,
 * InvokeExecution formats the collected list as text, and GetErrorData flattens the queued errors
 * into one message.
 */
namespace ZalriVio.PowerShell.Runner
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using log4net;

    /// <summary>
    /// PowerShell runner that collects all output
    /// </summary>
    public class PowerShellRunnerAllOutput : PowerShellRunner
    {
        #region private
        /// <summary>
        /// Shared list that both stream messages and pipeline output are appended to; additions go
        /// through lockObject.
        /// </summary>
        private PSDataCollection<PSObject> results = new PSDataCollection<PSObject>();
        /// <summary>
        /// Concurrent queue, so the error event handler and the exception handlers in
        /// InvokeExecution can enqueue without taking the lock.
        /// </summary>
        private ConcurrentQueue<ErrorRecord> errors = new ConcurrentQueue<ErrorRecord>();
        private readonly object lockObject = new object();
        #endregion

        #region constructor

        public PowerShellRunnerAllOutput() : base(new StreamsDataProvider())
        {
            this.ConfigureStreams();
        }

        private void ConfigureStreams()
        {
            // Subscribes in the constructor body, after the base constructor has run, so
            // StreamsDataProvider and powerShellInstance from the base class already exist.
            this.StreamsDataProvider.DataAdded += this.OnStreamDataAdded;
            powerShellInstance.Streams.Error.DataAdded += this.OnErrorDataAdded;
        }

        #endregion
        #region overrided methods
        protected override ErrorRecord GetErrorData(out string errorsString)
        {
            // A null record with an empty string means no errors were collected.
            if (this.errors == null || this.errors.Count == 0)
            {
                errorsString = string.Empty;
                return null;
            }

            var errors = this.errors.ToArray();
            errorsString = string.Join(Environment.NewLine,
                errors.Select(e => e?.Exception.Message + Environment.NewLine + e?.InvocationInfo?.PositionMessage + Environment.NewLine + " + CategoryInfo \t:" + e?.CategoryInfo?.ToString() + Environment.NewLine + " + FullyQualifiedErrorId : " + e?.FullyQualifiedErrorId + Environment.NewLine));
            // The last queued record is returned as the representative error, while errorsString
            // describes all of them.
            return this.errors.LastOrDefault();
        }

        protected override bool InvokeExecution(out PSObject[] outputCollection)
        {
            var results = new PSDataCollection<PSObject>();
            results.DataAdded += this.OnResultsDataAdded;
            // Output objects land in this local collection and are copied into the shared field by
            // OnResultsDataAdded as each one is added.
            var async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, results);

            // Waiting while script is running
            if (HandleAbort(async))
            {
                // When HandleAbort reports an abort, EndInvoke is skipped and no output is
                // returned.
                outputCollection = null;
                return false;
            }

            try
            {
                // Exceptions from EndInvoke are recorded as errors instead of propagating, and the
                // method still returns true.
                var result = powerShellInstance.EndInvoke(async);
            }
            catch (RuntimeException rx)
            {
                log.Error("RuntimeException occurs during script execution", rx);
                this.errors.Enqueue(rx.ErrorRecord);
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped in an ErrorRecord that uses the HResult as its
                // error id.
                this.errors.Enqueue(new ErrorRecord(ex, ex.HResult.ToString(), ErrorCategory.FromStdErr, null));
                log.Error("Error occurs during script execution", ex);
            }

            // Output is built from the shared field, which also holds stream messages, not from
            // the local collection.
            outputCollection = this.ConvertResultsToPsObjects();
            return true;
        }

        private PSObject[] ConvertResultsToPsObjects()
        {
            if (this.results == null)
            {
                return null;
            }

            try
            {
                using (var p = PowerShell.Create())
                {
                    var ps = p.AddCommand("out-string");
                    // Pipes the collected objects through out-string in a separate PowerShell
                    // instance, turning them into formatted text.
                    return ps.Invoke(this.results)?.ToArray();
                }
            }
            catch (Exception x)
            {
                log.Error("Error occurs during script convertion", x);
                // If formatting fails, the raw objects are returned instead.
                return results.ToArray();
            }
        }

        #endregion

        #region event handlers
        private void OnStreamDataAdded(object sender, InfoDataAddedEventArgs e)
        {
            this.AddDataToResults(e.Prefix, e.Message);
        }

        private void OnErrorDataAdded(object sender, DataAddedEventArgs e)
        {
            // Reads the newly added record by its index in the sending collection; null entries
            // are skipped.
            var error = ((PSDataCollection<ErrorRecord>)sender)[e.Index];
            if (error != null)
            {
                this.errors.Enqueue(error);
            }
        }

        private void OnResultsDataAdded(object sender, DataAddedEventArgs e)
        {
            var result = ((PSDataCollection<PSObject>)sender)[e.Index];
            if (result != null)
            {
                this.AddDataToResults(result);
            }
        }
        #endregion

        #region private methods
        private void AddDataToResults(string prefix, string message)
        {
            // Prefix and message become one string object, e.g. prefix "W: " and message "x" give
            // "W: x".
            this.AddDataToResults(new PSObject(prefix + message));
        }

        private void AddDataToResults(PSObject data)
        {
            lock (this.lockObject)
            {
                this.results.Add(data);
            }
        }
        #endregion
    }
}
