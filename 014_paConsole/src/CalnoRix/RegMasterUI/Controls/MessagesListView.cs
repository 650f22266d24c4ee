/*
 * List view for pipe-separated log messages, with one icon per severity. AddMessage parses each
 * message into a row and can be called from any thread. ShowOnlyErrors filters messages as they
 * arrive.
 */
using System;
using System.Windows.Forms;

namespace CalnoRix.RegMasterUI.Controls
{
    public class MessagesListView : ListView
    {
        public MessagesListView() : base()
        {
            ImageList myImageList = new ImageList();
            myImageList.ImageSize = new System.Drawing.Size(16, 16);
            myImageList.Images.Add("error", paConsole.UI.Properties.Resources.error);
            myImageList.Images.Add("warning", paConsole.UI.Properties.Resources.Waiting_16);
            myImageList.Images.Add("info", paConsole.UI.Properties.Resources.Information_16);
            this.SmallImageList = myImageList;
            this.LargeImageList = myImageList;
        }

        bool showOnlyErrors = false;
        /// <summary>
        /// Only checked when a message is added. Changing it later does not hide or restore rows
        /// already shown.
        /// </summary>
        public bool ShowOnlyErrors
        {
            get { return showOnlyErrors; }
            set { showOnlyErrors = value; }
        }

        public void AddMessage(string message)
        {

            // Calls from other threads are queued onto the UI thread, so the row appears after
            // this call has returned.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(delegate() { this.AddMessage(message); }));
                return;
            }
            string[] parts = message.Split(new char[] { '|' });
            // Anything without exactly five fields is dropped without notice.
            if (parts.Length != 5)
                return;

            string type = parts[0].ToLower();
            // The type field is blanked so the first column shows only the icon, while the second
            // field becomes the tooltip.
            parts[0] = "";
            if (ShowOnlyErrors && !type.Contains("error") && !type.Contains("fatal"))
                return;

            ListViewItem lItem = this.Items.Add(new ListViewItem(parts));
            lItem.ToolTipText = parts[1];
            // Matching is case-insensitive and by substring. For example, "FatalError" maps to
            // "error" and "Warning" to "warning". The keys match the ones registered in the
            // constructor.
            if (type.Contains ("error")
                || type.Contains ("fatal"))
                lItem.ImageKey = "error";
            else
                if (type.Contains("warn"))
                    lItem.ImageKey = "warning";
                else
                    lItem.ImageKey = "info";
        }
    }
}
