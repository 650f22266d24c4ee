/*
 * Serves as the base control for computer result lists: it loads status icons in its constructor
 * and maps resolve statuses to those icons and to a success flag.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.General;

namespace paConsole.UI.Wizards.QueryControls
{
    public partial class ucBaseComputerResults : UserControl
    {
        protected System.Drawing.Image ImgPending, ImgOk, ImgWarning, ImgFail, ImgDisabled;

        /// <summary>
        /// Start, Succuess and NotFullySupported each have their own image; every other status
        /// falls back to ImgFail.
        /// </summary>
        public System.Drawing.Image GetImageFromStatus(ResolveEntryStatus status)
        {
            switch (status)
            {
                case ResolveEntryStatus.Start:
                    return ImgPending;

                case ResolveEntryStatus.Succuess:
                    return ImgOk;

                case ResolveEntryStatus.NotFullySupported:
                    return ImgWarning;

                default:
                    return ImgFail;

            }
        }

        /// <summary>
        /// Parses the row's Status column text back to the enum. Succuess and NotFullySupported
        /// both count as success, while any other status or an unparsable value gives false.
        /// </summary>
        public bool IsSuccuessStatus(DataRowView row)
        {
            if (Enum.TryParse(row.Row["Status"].ToString(), out ResolveEntryStatus status))
            {
                if (status == ResolveEntryStatus.Succuess || status == ResolveEntryStatus.NotFullySupported)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The images are assigned before InitializeComponent, and ImgWarning uses the Pending
        /// resource.
        /// </summary>
        public ucBaseComputerResults()
        {
            ImgFail = Properties.Resources.not_connected;
            ImgOk = Properties.Resources.Computer16;
            ImgDisabled = Properties.Resources.Disabled;
            ImgWarning = Properties.Resources.Pending;

            InitializeComponent();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
