using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using System.Windows.Forms;

namespace paConsole.UI.Forms.Computers.ExtractedClasses
{
    internal class FolderSyncApprover : IFolderSyncApprover
    {
        private readonly Control controlThatBelongsToUiThread;
        /// <summary>
        /// Capacity 1 of 1, so only one thread waits on the UI thread for an answer while others
        /// block in Wait.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim askForApprovalAtOneTime = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// There may be parallel calls to Approve, for example the organization might be syncing a Horizon connection while an Azure connection syncs at the same time.
        /// To avoid cross-cutting behavior, we need to display one approval request at a time.
        /// </summary>
        public FolderSyncApprover(Control controlThatBelongsToUiThread)
        {
            this.controlThatBelongsToUiThread = controlThatBelongsToUiThread;
        }

        /// <summary>
        /// Blocks the calling thread until the user answers. Returns true only when Yes is chosen.
        /// </summary>
        public bool Approve(string extensionName, FolderSyncCounts counts)
        {
            // Built before taking the semaphore, so waiting callers don't hold up message
            // formatting.
            var message = GetMessage(extensionName, counts);

            askForApprovalAtOneTime.Wait();
            try
            {
                // Invoke marshals the dialog onto the UI thread of the given control. If Approve
                // is called from that same UI thread while another approval is pending, Wait
                // blocks the thread that would have to show the first dialog.
                return (bool)controlThatBelongsToUiThread.Invoke(new System.Func<bool>(() => Approve(message)));
            }
            finally
            {
                // Released in finally, so a failed Invoke still lets the next waiting approval
                // proceed.
                askForApprovalAtOneTime.Release();
            }
        }

        /// <summary>
        /// Must be invoked on the UI thread.
        /// </summary>
        private static bool Approve(string message) => DevComponents.DotNetBar.MessageBoxEx.Show(message, Application.ProductName,
                                                                                   MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                                                   MessageBoxDefaultButton.Button2) == DialogResult.Yes;

        /// <summary>
        /// Shows a preview of the changes made to the tree when an extension syncs with an organization.
        /// </summary>
        internal static string GetMessage(string extensionName, FolderSyncCounts counts)
        {
            var message = new System.Text.StringBuilder();

            message.AppendLine($"Folder Sync will change the tree for '{extensionName}'.");
            message.AppendLine();
            message.AppendLine($"Machines to add: {FormatCount(counts.MachinesToAdd)}");
            message.AppendLine($"Machines to move: {FormatCount(counts.MachinesToMove)}");
            message.AppendLine($"Machines to update: {FormatCount(counts.MachinesToUpdate)}");
            message.AppendLine($"Machines to remove: {FormatCount(counts.MachinesToRemove)}");
            message.AppendLine();
            message.AppendLine($"Folders to add: {FormatCount(counts.FoldersToAdd)}");
            message.AppendLine($"Folders to remove: {FormatCount(counts.FoldersToRemove)}");
            message.AppendLine();
            message.Append("Apply these changes?");

            return message.ToString();
        }

        /// <summary>
        /// N0 with invariant culture gives comma thousands separators and no decimals, e.g. 12345
        /// becomes "12,345" whatever the user's locale.
        /// </summary>
        private static string FormatCount(int count) => count.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }
}
