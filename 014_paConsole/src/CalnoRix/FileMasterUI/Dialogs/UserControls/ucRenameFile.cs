/*
 * Backs the panel of a rename-file dialog. It shows the chosen file's folder and name, takes a new
 * name, and turns them into source and target paths plus the chosen instances.
 * CreateAdvancedControl must run before InitFilesDashbordUC, because initialisation, validation
 * and the response all use the ucAdvanceFiles control it creates. Picking another file in that
 * control replaces the shown name, but the folder from the original request path stays fixed.
 * GetFilesDashbordUCResponse builds both paths from that folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.FileMasterEngine;
using Dashboards.Shared;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucRenameFile : UserControl, IFilesDashboardUC
    {
        /// <summary>
        /// Request path after drive normalisation; only its directory part is used to build the
        /// source and target paths.
        /// </summary>
        private string _fullPath;
        private string _fileName;
        private ProviderDescriptor[] _SelectedInstances;
        /// <summary>
        /// Files keyed by lower-case file name, as passed in the init request.
        /// </summary>
        internal Dictionary<string, EngineFileInfo> _files;
        protected int _originalHeight;
        private string _newPath;
        private ucAdvanceFiles _advFiles;
        private IContainer components;
        private ErrorProvider errorProvider1;
        protected DevComponents.DotNetBar.Controls.TextBoxX selectedFolder;
        protected DevComponents.DotNetBar.Controls.TextBoxX newFileName;
        protected DevComponents.DotNetBar.LabelX labelX1;
        protected DevComponents.DotNetBar.Controls.TextBoxX selectedFile;
        protected DevComponents.DotNetBar.LabelX label2;
        protected DevComponents.DotNetBar.LabelX label4;

        public ucRenameFile()
        {
            InitializeComponent();
            this._originalHeight = this.Size.Height;
        }

        public string FullPath
        {
            get
            {
                return this._fullPath;
            }
            protected set
            {
                this._fullPath = value;
            }
        }

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            protected set
            {
                this._fileName = value;
            }
        }

        public ProviderDescriptor[] SelectedInstances
        {
            get
            {
                return this._SelectedInstances;
            }
            protected set
            {
                this._SelectedInstances = value;
            }
        }

        public string NewPath
        {
            get
            {
                return this._newPath;
            }
            protected set
            {
                this._newPath = value;
            }
        }

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            this._files = request.Files;

            // A path such as "C:temp\a.txt" has a colon but no colon-backslash, so a backslash is
            // added after every colon, giving "C:\temp\a.txt".
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
                request.Path = request.Path.Replace(":", ":\\");

            this.FullPath = request.Path;            
            this.FileName = Path.GetFileName(request.Path);
            this.selectedFolder.Text = Path.GetDirectoryName(this.FullPath);
            this.selectedFile.Text = this.FileName;


            this.newFileName.Select();

            // The dictionary must hold the lower-cased file name or the indexer throws. That
            // entry's instance keys go to the advanced control along with the request's checked
            // instances.
            this._advFiles.Init(request.Files, this._files[this.FileName.ToLower()].Instances.Keys.ToArray(), request.FileIconsImageList, request.Items, request.CheckedInstances, null);
            return "Rename File";            
        }   
     
        public Control CreateAdvancedControl()
        {
            this._advFiles = new ucAdvanceFiles();
            _advFiles.SelectedIndexChanged += new EventHandler(_manageFiles_SelectedIndexChanged);
            return this._advFiles;
        }

        /// <summary>
        /// Only the first selected item counts. FullPath is left alone, so the folder shown and
        /// used for both paths does not change.
        /// </summary>
        void _manageFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._advFiles.SelectedItems.Count > 0)
            {
                this.FileName = this._advFiles.SelectedItems[0].Text;               
                this.selectedFile.Text = this.FileName;
            }
        }

        /// <summary>
        /// Checks stop at the first failure, in this order: the advanced control's own check, a
        /// blank or whitespace-only name, then reserved characters. Any exception is shown as error
        /// text on the name box instead of propagating.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            try
            {
                if (!this._advFiles.ValidateChildControl())
                    return false;
                if (this.newFileName.Text.Trim().Length == 0)
                {
                    errorProvider1.SetIconAlignment(this.newFileName, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(this.newFileName, "Please enter the file name.");
                    return false;
                }

                string _folder = Path.GetDirectoryName(this.FullPath);
                string _subFolder = Path.Combine(_folder, this.newFileName.Text);

                // Separators and the colon are among the rejected characters, so the new name
                // stays a single name inside the current folder.
                char[] invalidChars = { '"', '<', '>', '?', '/', '\\', '|', ':', '*' };
                if (this.newFileName.Text.IndexOfAny(invalidChars) != -1)
                {
                    errorProvider1.SetIconAlignment(this.newFileName, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(this.newFileName, "Illegal characters");
                    return false;
                }

                return true;                
            }
            catch (Exception e)
            {
                errorProvider1.SetIconAlignment(this.newFileName, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(this.newFileName, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Source and target share the directory of FullPath. With FullPath "C:\data\a.txt",
        /// "b.txt" picked in the list and "c.txt" typed, Source is "C:\data\b.txt" and Target is
        /// "C:\data\c.txt". The typed name is used untrimmed.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            var _resp = new UcFilesDashboardResponse();
            this._newPath = Path.Combine(Path.GetDirectoryName(this.FullPath), this.newFileName.Text);
            this.FileName = this.selectedFile.Text;
            // The chosen instances are copied from the advanced control into both this control's
            // property and the response.
            _resp.SelectedInstances = this.SelectedInstances = this._advFiles.SelectedInstances;
            _resp.Source = Path.Combine(Path.GetDirectoryName(this.FullPath), this.FileName);
            _resp.Target = this._newPath;
            return _resp;
        }

        public String GetDescription()
        {
            return "This action will rename the selected file on the machine/s you have selected. " +
                   "Please entre a new name for the folder / file. " +
                   "You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        private void newFileName_TextChanged(object sender, EventArgs e)
        {
            // An empty message removes the error icon as soon as the user edits the name.
            this.errorProvider1.SetError(this.newFileName, "");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two disabled boxes only display the folder and file. The new-name box has tab index
        /// 0, so it receives focus first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.selectedFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.newFileName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.selectedFile = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.label4 = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // errorProvider1
            this.errorProvider1.ContainerControl = this;
            // selectedFolder
            this.selectedFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedFolder.Border.Class = "TextBoxBorder";
            this.selectedFolder.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedFolder.Enabled = false;
            this.selectedFolder.Location = new System.Drawing.Point(105, 10);
            this.selectedFolder.Name = "selectedFolder";
            this.selectedFolder.Size = new System.Drawing.Size(307, 20);
            this.selectedFolder.TabIndex = 1;
            // newFileName
            this.newFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newFileName.Border.Class = "TextBoxBorder";
            this.newFileName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.newFileName.Location = new System.Drawing.Point(105, 62);
            this.newFileName.Name = "newFileName";
            this.newFileName.Size = new System.Drawing.Size(307, 20);
            this.newFileName.TabIndex = 0;
            this.newFileName.TextChanged += new System.EventHandler(this.newFileName_TextChanged);
            // labelX1
            this.labelX1.AutoSize = true;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 67);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(60, 15);
            this.labelX1.TabIndex = 37;
            this.labelX1.Text = "New Name:";
            // selectedFile
            this.selectedFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedFile.Border.Class = "TextBoxBorder";
            this.selectedFile.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedFile.Enabled = false;
            this.selectedFile.Location = new System.Drawing.Point(105, 36);
            this.selectedFile.Name = "selectedFile";
            this.selectedFile.Size = new System.Drawing.Size(307, 20);
            this.selectedFile.TabIndex = 2;
            // label2
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.BackgroundStyle.Class = "";
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 15);
            this.label2.TabIndex = 34;
            this.label2.Text = "Selected Folder:";
            // label4
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.BackgroundStyle.Class = "";
            this.label4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label4.Location = new System.Drawing.Point(10, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 15);
            this.label4.TabIndex = 35;
            this.label4.Text = "Selected File:";
            // ucRenameFile
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectedFolder);
            this.Controls.Add(this.newFileName);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.selectedFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Name = "ucRenameFile";
            this.Size = new System.Drawing.Size(424, 91);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
