/*
 * A Windows Forms control that lets the user pick a CSV file, either by typing a path or by
 * browsing, choose the text encoding, and preview the file's contents in a grid. Browsing, leaving
 * the path box with a changed path, and picking a new encoding all go through UpdateFileSelected.
 * That method rebuilds the sxCSVFile held in m_oFile, reports the result through
 * evntValidFileSelected, and then fills the preview grid. Grid refreshes are bracketed by the
 * waiting event so a host can show a busy state. After selection the loaded file stays reachable
 * through oFile.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Globalization;
using System.Threading;

using CalnoRix.General;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace CalnoRix.Controls
{
    public class ucCSVFileBrowser : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public ucCSVFileBrowser()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Encodings are loaded before the handler is attached, so setting the default
            // SelectedIndex here does not trigger a file reload.
            LoadEncodings();
            RegisterAPIEvents();
        }

        private Panel pnlEncoding;
        private ComboBoxEx cmbEncoding;
        private Label label5;
        private Panel pnlPrimaryInput;
        private TextBoxX txtPriInputFile;
        private Panel pnlHSpace;
        private ButtonX btnBrowse4InputFile;
        private Label lblPriInputFileName;
        private Panel pnlFilePreview;
        public delegate void dlgFileSelected(bool bValid);
        public delegate void dlgWaiting(bool bWaiting);

        public event dlgFileSelected evntValidFileSelected;

        /// <summary>
        /// Kept private and exposed through evntWaiting, so outside code can only subscribe or
        /// unsubscribe. Inside, it is raised only after a null check.
        /// </summary>
        private event dlgWaiting evntWaitingStatusChanged;

        public event dlgWaiting evntWaiting
        {
            add
            {
                evntWaitingStatusChanged += value;
            }
            remove
            {
                evntWaitingStatusChanged -= value;
            }
        }

        /// <summary>
        /// Each entry is formatted as "[codepage] name", which is the format SelectedEncoding
        /// parses. The entry whose code page matches the current culture's ANSI code page is
        /// preselected; if none matches, nothing is selected. For example, a culture with ANSI code
        /// page 1252 preselects the "[1252] ..." entry.
        /// </summary>
        void LoadEncodings()
        {
            cmbEncoding.Items.Clear();

            int ANSIPos = -1;
            foreach (EncodingInfo enc in Encoding.GetEncodings())
            {
                int nPos = cmbEncoding.Items.Add("[" + enc.CodePage.ToString() + "] " +
                                                 enc.DisplayName);
                if (enc.CodePage == Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage)
                    ANSIPos = nPos;
            }

            if (ANSIPos > -1)
                cmbEncoding.SelectedIndex = ANSIPos;
        }

        private void RegisterAPIEvents()
        {
            cmbEncoding.SelectedIndexChanged += new EventHandler(cmbEncoding_OnSelectedIndexChanged);
        }

        /// <summary>
        /// The code page is read back from the text between the brackets. For "[65001] Unicode
        /// (UTF-8)", IndexOf("]") is 6, so Substring(1, 5) gives "65001". Changing the item format
        /// in LoadEncodings would break this parse.
        /// </summary>
        Encoding SelectedEncoding
        {
            get
            {
                return Encoding.GetEncoding(
                    Convert.ToInt32(cmbEncoding.Text.Substring(1, cmbEncoding.Text.IndexOf("]") - 1)));
            }
        }

        void UpdateFileSelected(string input)
        {
            try
            {
                txtPriInputFile.Text = input;
                // m_oFile is cleared first so that bSelectedFileOK reads false on the empty-path
                // and missing-file paths.
                m_oFile = null;

                if ((input == null) || (input == ""))
                {
                    // An empty or null path clears the preview and reports false without showing a
                    // message.
                    grdFilePreview.ClearGrid();
                    evntValidFileSelected(false);
                    return;
                }

                if (File.Exists(input) == false)
                {
                    grdFilePreview.ClearGrid();
                    DialogResult ret = MessageBoxEx.Show("File '" + input + "' does not exist.",
                      this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    evntValidFileSelected(false);
                    return;
                }

                // don't use "using" with the oFile, it needs to stay alive after the method is complete. a public property
                // is exposed to give access to the oFile.
                m_oFile = new sxCSVFile(input, 0, SelectedEncoding);

                // A non-null sLastError means sxCSVFile reported problems while loading, so the
                // selection is reported as invalid.
                if (oFile.sLastError != null)
                {
                    grdFilePreview.ClearGrid();
                    DialogResult ret = MessageBoxEx.Show(
                        "One or more errors occurred while loading '" + input + "'.\n" + oFile.sLastError);

                    evntValidFileSelected(false);
                    return;
                }

                // raise the file selected event, we are now able to access the oFile object that was
                // created in the abve lines of code.
                evntValidFileSelected(true);

                // The grid is refilled only after the event has been raised. Handlers can already
                // read oFile, but nRows and nCols still reflect the grid's earlier contents.
                LoadPreview();
            }
            catch (Exception oEx)
            {
                // Unexpected exceptions are only shown to the user, not rethrown, and m_oFile
                // keeps whatever value it had reached.
                MessageBoxEx.Show("An unexpected error occurred while selecting file.\n" + oEx.Message,
                      this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void LoadPreview()
        {
            // An empty path box means there is nothing to preview.
            if (txtPriInputFile.Text == "")
                return;

            if (evntWaitingStatusChanged != null)
                evntWaitingStatusChanged(true);

            // The grid receives the raw rows of the file together with the current header-row
            // choice.
            grdFilePreview.Init(m_oFile.arrFile, chkUseHeaderRow.Checked);

            if (evntWaitingStatusChanged != null)
                evntWaitingStatusChanged(false);
        }

        sxCSVFile m_oFile = null;

        private void btnBrowse4InputFile_Click(object sender, EventArgs e)
        {
            // The filter limits the dialog to *.csv files. Canceling leaves the current selection
            // unchanged.
            openFileDlg.Filter = "CSV Files (*.csv)|*.csv";
            openFileDlg.FileName = "";

            if (openFileDlg.ShowDialog() == DialogResult.Cancel)
                return;

            UpdateFileSelected(openFileDlg.FileName);
        }

        /// <summary>
        /// Toggling the header option re-applies it to the existing grid data without reloading the
        /// file.
        /// </summary>
        private void chkUseHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (evntWaitingStatusChanged != null)
                evntWaitingStatusChanged(true);

            grdFilePreview.SetUseHeaderRow(chkUseHeaderRow.Checked);

            if (evntWaitingStatusChanged != null)
                evntWaitingStatusChanged(false);
        }

        /// <summary>
        /// Holds the path text as it was at the last Leave, so leaving the box unchanged does not
        /// reload the file.
        /// </summary>
        string sLastFile = "";

        private void txtPriInputFile_Leave(object sender, EventArgs e)
        {
            if (sLastFile != txtPriInputFile.Text)
                UpdateFileSelected(txtPriInputFile.Text);

            sLastFile = txtPriInputFile.Text;
        }

        private Panel pnlVSpace;
        private Panel pnlPrimary;
        private Panel pnlUseHeaderRow;
        private Label label4;
        private CheckBoxX chkUseHeaderRow;
        private OpenFileDialog openFileDlg;
        public CalnoRix.General.sxCSVFile oFile
        {
            get { return m_oFile; }
        }

        public bool bUseHeaderRow
        {
            get { return chkUseHeaderRow.Checked; }
        }

        private sxArrayGrid grdFilePreview;

        public sxArrayGrid oGrid
        {
            get { return grdFilePreview; }
        }

        /// <summary>
        /// True whenever a sxCSVFile object has been assigned in UpdateFileSelected.
        /// </summary>
        public bool bSelectedFileOK
        {
            get { return (m_oFile != null); }
        }

        /// <summary>
        /// nCols and nRows come from the preview grid, not from the file object.
        /// </summary>
        public int nCols
        {
            get { return grdFilePreview.nCols; }
        }

        public int nRows
        {
            get { return grdFilePreview.nRows; }
        }

        public bool bUseHeaderRowCheckBoxVisible
        {
            get { return chkUseHeaderRow.Visible; }
            set { chkUseHeaderRow.Visible = value; }
        }

        /// <summary>
        /// A new encoding reloads the current path with that encoding. An empty path reports false.
        /// </summary>
        private void cmbEncoding_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFileSelected(txtPriInputFile.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlEncoding = new System.Windows.Forms.Panel();
            this.cmbEncoding = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlPrimaryInput = new System.Windows.Forms.Panel();
            this.txtPriInputFile = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlHSpace = new System.Windows.Forms.Panel();
            this.btnBrowse4InputFile = new DevComponents.DotNetBar.ButtonX();
            this.lblPriInputFileName = new System.Windows.Forms.Label();
            this.pnlFilePreview = new System.Windows.Forms.Panel();
            this.grdFilePreview = new CalnoRix.Controls.sxArrayGrid();
            this.pnlUseHeaderRow = new System.Windows.Forms.Panel();
            this.chkUseHeaderRow = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.label4 = new System.Windows.Forms.Label();
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.pnlVSpace = new System.Windows.Forms.Panel();
            this.pnlPrimary = new System.Windows.Forms.Panel();
            this.pnlEncoding.SuspendLayout();
            this.pnlPrimaryInput.SuspendLayout();
            this.pnlFilePreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFilePreview)).BeginInit();
            this.pnlUseHeaderRow.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlEncoding
            // 
            this.pnlEncoding.Controls.Add(this.cmbEncoding);
            this.pnlEncoding.Controls.Add(this.label5);
            this.pnlEncoding.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEncoding.Location = new System.Drawing.Point(0, 3);
            this.pnlEncoding.Name = "pnlEncoding";
            this.pnlEncoding.Size = new System.Drawing.Size(503, 24);
            this.pnlEncoding.TabIndex = 23;
            // 
            // cmbEncoding
            // 
            this.cmbEncoding.DisplayMember = "Text";
            this.cmbEncoding.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbEncoding.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEncoding.FormattingEnabled = true;
            this.cmbEncoding.Location = new System.Drawing.Point(91, 0);
            this.cmbEncoding.Name = "cmbEncoding";
            this.cmbEncoding.Size = new System.Drawing.Size(412, 21);
            this.cmbEncoding.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Left;
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Padding = new System.Windows.Forms.Padding(0, 5, 36, 5);
            this.label5.Size = new System.Drawing.Size(91, 23);
            this.label5.TabIndex = 18;
            this.label5.Text = "Encoding:";
            // 
            // pnlPrimaryInput
            // 
            this.pnlPrimaryInput.Controls.Add(this.txtPriInputFile);
            this.pnlPrimaryInput.Controls.Add(this.pnlHSpace);
            this.pnlPrimaryInput.Controls.Add(this.btnBrowse4InputFile);
            this.pnlPrimaryInput.Controls.Add(this.lblPriInputFileName);
            this.pnlPrimaryInput.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPrimaryInput.Location = new System.Drawing.Point(0, 30);
            this.pnlPrimaryInput.Name = "pnlPrimaryInput";
            this.pnlPrimaryInput.Size = new System.Drawing.Size(503, 24);
            this.pnlPrimaryInput.TabIndex = 24;
            // 
            // txtPriInputFile
            // 
            this.txtPriInputFile.Border.Class = "TextBoxBorder";
            this.txtPriInputFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPriInputFile.Location = new System.Drawing.Point(90, 0);
            this.txtPriInputFile.Name = "txtPriInputFile";
            this.txtPriInputFile.Size = new System.Drawing.Size(377, 20);
            this.txtPriInputFile.TabIndex = 17;
            this.txtPriInputFile.Leave += new System.EventHandler(this.txtPriInputFile_Leave);
            // 
            // pnlHSpace
            // 
            this.pnlHSpace.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlHSpace.Location = new System.Drawing.Point(467, 0);
            this.pnlHSpace.Name = "pnlHSpace";
            this.pnlHSpace.Size = new System.Drawing.Size(5, 24);
            this.pnlHSpace.TabIndex = 20;
            // 
            // btnBrowse4InputFile
            // 
            this.btnBrowse4InputFile.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse4InputFile.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnBrowse4InputFile.Location = new System.Drawing.Point(472, 0);
            this.btnBrowse4InputFile.Name = "btnBrowse4InputFile";
            this.btnBrowse4InputFile.Size = new System.Drawing.Size(31, 24);
            this.btnBrowse4InputFile.TabIndex = 16;
            this.btnBrowse4InputFile.Text = "...";
            this.btnBrowse4InputFile.Click += new System.EventHandler(this.btnBrowse4InputFile_Click);
            // 
            // lblPriInputFileName
            // 
            this.lblPriInputFileName.AutoSize = true;
            this.lblPriInputFileName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblPriInputFileName.Location = new System.Drawing.Point(0, 0);
            this.lblPriInputFileName.Name = "lblPriInputFileName";
            this.lblPriInputFileName.Padding = new System.Windows.Forms.Padding(0, 5, 40, 5);
            this.lblPriInputFileName.Size = new System.Drawing.Size(90, 23);
            this.lblPriInputFileName.TabIndex = 18;
            this.lblPriInputFileName.Text = "CSV File:";
            // 
            // pnlFilePreview
            // 
            this.pnlFilePreview.Controls.Add(this.grdFilePreview);
            this.pnlFilePreview.Controls.Add(this.pnlUseHeaderRow);
            this.pnlFilePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilePreview.Location = new System.Drawing.Point(0, 54);
            this.pnlFilePreview.Name = "pnlFilePreview";
            this.pnlFilePreview.Size = new System.Drawing.Size(503, 182);
            this.pnlFilePreview.TabIndex = 25;
            // 
            // grdFilePreview
            // 
            this.grdFilePreview.AllowUserToAddRows = false;
            this.grdFilePreview.AllowUserToDeleteRows = false;
            this.grdFilePreview.BackgroundColor = System.Drawing.Color.Silver;
            this.grdFilePreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdFilePreview.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdFilePreview.DefaultCellStyle = dataGridViewCellStyle1;
            this.grdFilePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFilePreview.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.grdFilePreview.Location = new System.Drawing.Point(0, 26);
            this.grdFilePreview.Name = "sxArrayGrid1";
            this.grdFilePreview.ReadOnly = true;
            this.grdFilePreview.RowHeadersVisible = false;
            this.grdFilePreview.Size = new System.Drawing.Size(503, 156);
            this.grdFilePreview.TabIndex = 24;
            // 
            // pnlUseHeaderRow
            // 
            this.pnlUseHeaderRow.Controls.Add(this.chkUseHeaderRow);
            this.pnlUseHeaderRow.Controls.Add(this.label4);
            this.pnlUseHeaderRow.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUseHeaderRow.Location = new System.Drawing.Point(0, 0);
            this.pnlUseHeaderRow.Name = "pnlUseHeaderRow";
            this.pnlUseHeaderRow.Size = new System.Drawing.Size(503, 26);
            this.pnlUseHeaderRow.TabIndex = 23;
            // 
            // chkUseHeaderRow
            // 
            this.chkUseHeaderRow.Checked = true;
            this.chkUseHeaderRow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseHeaderRow.CheckValue = "Y";
            this.chkUseHeaderRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkUseHeaderRow.Location = new System.Drawing.Point(320, 0);
            this.chkUseHeaderRow.Name = "chkUseHeaderRow";
            this.chkUseHeaderRow.Size = new System.Drawing.Size(183, 26);
            this.chkUseHeaderRow.TabIndex = 21;
            this.chkUseHeaderRow.Text = "Use First Line as Header Row";
            this.chkUseHeaderRow.CheckedChanged += new System.EventHandler(this.chkUseHeaderRow_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Left;
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.label4.Size = new System.Drawing.Size(48, 23);
            this.label4.TabIndex = 20;
            this.label4.Text = "Preview:";
            // 
            // openFileDlg
            // 
            this.openFileDlg.FileName = "";
            // 
            // pnlVSpace
            // 
            this.pnlVSpace.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlVSpace.Location = new System.Drawing.Point(0, 0);
            this.pnlVSpace.Name = "pnlVSpace";
            this.pnlVSpace.Size = new System.Drawing.Size(503, 3);
            this.pnlVSpace.TabIndex = 26;
            // 
            // pnlPrimary
            // 
            this.pnlPrimary.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPrimary.Location = new System.Drawing.Point(0, 27);
            this.pnlPrimary.Name = "panel1";
            this.pnlPrimary.Size = new System.Drawing.Size(503, 3);
            this.pnlPrimary.TabIndex = 27;
            // 
            // ucCSVFileBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFilePreview);
            this.Controls.Add(this.pnlPrimaryInput);
            this.Controls.Add(this.pnlPrimary);
            this.Controls.Add(this.pnlEncoding);
            this.Controls.Add(this.pnlVSpace);
            this.Name = "ucCSVFileBrowser";
            this.Size = new System.Drawing.Size(503, 236);
            this.pnlEncoding.ResumeLayout(false);
            this.pnlEncoding.PerformLayout();
            this.pnlPrimaryInput.ResumeLayout(false);
            this.pnlPrimaryInput.PerformLayout();
            this.pnlFilePreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdFilePreview)).EndInit();
            this.pnlUseHeaderRow.ResumeLayout(false);
            this.pnlUseHeaderRow.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
