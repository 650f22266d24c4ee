/*
 * PowerShell cmdlet base that settles which process to talk to before any record is processed.
 * BeginProcessing calls EnsureProcessId. That method keeps a ProcessId supplied by parameter or
 * pipeline. Otherwise it scans running processes and keeps those whose names pass the overridable
 * CheckIfZalriVioProcess. A single match is taken silently; several are listed on the host and the
 * user picks one by number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace ZalriVio.PowerShell.Common
{
    /// <summary>
    /// Base for cmdlets that need a console process id; derived classes decide which process names
    /// count by overriding CheckIfZalriVioProcess.
    /// </summary>
    public abstract class OpenConnection : PSCmdlet
    {
        /// <summary>
        /// -1 means not supplied; any value of zero or more, including 0, is kept as is and skips
        /// the process scan.
        /// </summary>
        private int processId = -1;

        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true)]
        public int ProcessId
        {
            get
            {
                return this.processId;
            }
            set
            {
                this.processId = value;
            }
        }

        protected override void BeginProcessing()
        {
            base.BeginProcessing();
            // BeginProcessing runs before ProcessRecord, so derived cmdlets can rely on processId
            // being resolved there.
            this.EnsureProcessId();
        }

        private void EnsureProcessId()
        {
            if (this.processId < 0)
            {
                var processes = Process.GetProcesses();
                var availableProcess = new List<Process>();
                foreach (var candidate in processes)
                {
                    if (this.CheckIfZalriVioProcess(candidate.ProcessName))
                    {
                        availableProcess.Add(candidate);
                    }
                }

                // The base CheckIfZalriVioProcess returns false for every name, so without an
                // override this list is empty and the exception is thrown.
                if (availableProcess.Count == 0)
                {
                    throw new Exception("Could not found an instance of ZalriVio");
                }

                if (availableProcess.Count == 1)
                {
                    this.processId = availableProcess[0].Id;
                    return;
                }

                var selectedProcessMessage = new StringBuilder();
                selectedProcessMessage.AppendLine();
                selectedProcessMessage.AppendLine("Select one of the following:");
                for (var i = 0; i < availableProcess.Count; i++)
                {
                    selectedProcessMessage.AppendFormat("  {0}). {1} ({2})", i + 1, availableProcess[i].ProcessName, availableProcess[i].Id).AppendLine();
                }

                selectedProcessMessage.AppendLine();
                this.Host.UI.WriteLine(selectedProcessMessage.ToString());

                int selectedProcessIndex;
                // The menu is 1-based: typing 2 selects availableProcess[1]. Non-numeric text, 0
                // or a number above the count throws, with no retry.
                if (int.TryParse(this.Host.UI.ReadLine(), out selectedProcessIndex) && selectedProcessIndex > 0 && selectedProcessIndex <= availableProcess.Count)
                {
                    this.processId = availableProcess[selectedProcessIndex - 1].Id;
                }
                else
                {
                    throw new Exception("Invalid selection");
                }
            }
        }
        /// <summary>
        /// Derived cmdlets override this to accept process names; it receives Process.ProcessName,
        /// which has no path or extension.
        /// </summary>
        public virtual bool CheckIfZalriVioProcess(string processName)
        {
            return false;
        }
    }
}
