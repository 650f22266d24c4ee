/*
 * Guards process-kill actions. When a kill action is created for a process whose name is in a
 * fixed list of core Windows processes, the user must confirm in a warning box. Declining cancels
 * the action and throws ActionAbortedException. The three checks are virtual, so a subclass can
 * change the list or the prompt.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class KillUIHandler : ConsoleUIHandlerBase
    {
        public KillUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        virtual public void ValidateSystemProcess(ActionCreatedEventArgs e, string processName)
        {
            // IsSystemProcess is checked first, so the confirmation box appears only for listed
            // names. A refusal both sets e.Cancel and throws.
            if (IsSystemProcess(processName) && AllowKillSysytemProcess() == false)
            {
                e.Cancel = true;
                throw new ActionAbortedException("User aborted.");
            }
        }

        virtual public bool AllowKillSysytemProcess()
        {
            DialogResult res = MessageBox.Show(String.Format("You are about to kill a critical system process.\r\nThis might produce unexpected results, including system crashes.\r\nAre you sure?"),
                "ZalriVio Console", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if(res == DialogResult.Yes)
                return(true);
            
            return(false);
        }

        virtual public bool IsSystemProcess(string procName)
        {
            // Matching ignores case through ToLower and needs the exact file name with its
            // extension. For example, "LSASS.EXE" matches, but "lsass" does not.
            switch (procName.ToLower())
            {
                case "lsass.exe":
                case "csrss.exe":
                case "winlogon.exe":
                case "services.exe":
                case "lsm.exe":
                case "smss.exe":
                case "wininit.exe":
                    return(true);
                default:
                    return(false);
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The record must be a paProcessRecord, and its oData.sName supplies the process name
            // to check.
            paProcessRecord record = e.Record as paProcessRecord;
            ValidateSystemProcess(e, record.oData.sName);
        }
    }
}
