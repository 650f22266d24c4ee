/*
 * Provides the edit-file-attributes step of a files dashboard. It shows the chosen file's folder
 * and name, lets the user tick Hidden, ReadOnly and Archive, and returns those choices with the
 * selected target instances. The host must call CreateAdvancedControl first, so that
 * _ucAdvanceFiles exists, then InitFilesDashbordUC, then Validate and GetFilesDashbordUCResponse.
 * Picking another item in the advanced control replaces the shown file name, and the response
 * target is rebuilt from the two text boxes, so that pick reaches the response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;
using CalnoRix.FileMasterEngine;
using Dashboards.WinControls;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucEditFileAttributes : UserControl, IFilesDashboardUC
    {
        #region [Class Memebers]

        string _fullPath;
        string _fileName;
        ProviderDescriptor[] _selectedInstances;
        private ucAdvanceFiles _ucAdvanceFiles;
        
        #endregion [Class Memebers]

        #region [Properties]

        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            protected set { _fileName = value; }
        }

        public ProviderDescriptor[] SelectedInstances
        {
            get { return _selectedInstances; }
            protected set { _selectedInstances = value; }
        }

        public FileAttributes[] Attributes { get; private set; }

        #endregion [Properties]

        #region [Protected Members]

        /// <summary>
        /// Keyed by lowercased file name; InitFilesDashbordUC looks the current file up here to
        /// find the instances that hold it.
        /// </summary>
        internal Dictionary<string, EngineFileInfo> _files;
        /// <summary>
        /// Records the designer height of the control as it was at construction.
        /// </summary>
        protected int _originalHeight;

        #endregion [Protected Members]

        #region [C'tor]
        public ucEditFileAttributes()
        {
            InitializeComponent();
            _originalHeight = this.Size.Height;
        }

        #endregion [C'tor]

        #region [IFilesDashboardUC implementations]

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            _files = request.Files;

            // Adds a backslash after a bare drive colon, e.g. "C:Temp\a.txt" becomes
            // "C:\Temp\a.txt"; a path that already contains ":\" is left unchanged.
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
            {
                request.Path = request.Path.Replace(":", ":\\");
            }

            this.FullPath = request.Path;
            this.FileName = Path.GetFileName(request.Path);

            this.selectedFolder.Text = Path.GetDirectoryName(FullPath);
            this.selectedFile.Text = this.FileName;

            // The dictionary indexer throws if the lowercased file name is not a key, so
            // request.Files must contain the file named by the path; that entry's instance keys
            // seed the advanced control's list.
            _ucAdvanceFiles.Init(request.Files, _files[FileName.ToLower()].Instances.Keys.ToArray(),
                request.FileIconsImageList, request.Items, request.CheckedInstances, null);

            return "Edit File Attributes";
        }

        public Control CreateAdvancedControl()
        {
            _ucAdvanceFiles = new ucAdvanceFiles();
            _ucAdvanceFiles.SelectedIndexChanged += _ucAdvanceFiles_SelectedIndexChanged;
            return _ucAdvanceFiles;
        }

        /// <summary>
        /// Only the advanced control is checked; with no attribute ticked the response still
        /// carries Normal, so the boxes need no check here.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!_ucAdvanceFiles.Validate())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the attribute list in the fixed order Hidden, ReadOnly, Archive; e.g. Hidden and
        /// Archive ticked gives [Hidden, Archive]. The array is kept in Attributes and also sent as
        /// the response Tag.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse ucFilesDashboardResponse = new UcFilesDashboardResponse();

            List<FileAttributes> attributes = new List<FileAttributes>();

            if (this.hiddenCheck.Checked)
            {
                attributes.Add(FileAttributes.Hidden);
            }
            if (this.readOnlyCheck.Checked)
            {
                attributes.Add(FileAttributes.ReadOnly);
            }
            if (this.archiveCheck.Checked)
            {
                attributes.Add(FileAttributes.Archive);
            }
            // With nothing ticked the list holds Normal alone, so the Tag array is never empty.
            if (attributes.Count == 0)
            {
                attributes.Add(FileAttributes.Normal);
            }

            this.Attributes = attributes.ToArray();

            ucFilesDashboardResponse.SelectedInstances = _ucAdvanceFiles.SelectedInstances;
            // Built from the text boxes rather than FullPath, so a file picked in the advanced
            // control after initialisation is the one targeted.
            ucFilesDashboardResponse.Target = Path.Combine(this.selectedFolder.Text, this.selectedFile.Text);
            ucFilesDashboardResponse.Tag = this.Attributes;
            return ucFilesDashboardResponse;
        }

        public string GetDescription()
        {
            return
                "This action modifies file system attributes for files / folders on all selected computers. Please select the attributes to modify. You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion [IFilesDashboardUC implementations]

        #region [Events Handlers]

        /// <summary>
        /// Takes the text of the first selected item as the new file name; with no selection the
        /// current name and text box stay as they were.
        /// </summary>
        private void _ucAdvanceFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._ucAdvanceFiles.SelectedItems.Count > 0)
            {
                this.FileName = _ucAdvanceFiles.SelectedItems[0].Text;
                this.selectedFile.Text = FileName;
            }
        }

        #endregion [Events Handlers]

        #region Component Designer generated code

        private IContainer components;
        private ErrorProvider errorProvider;
        protected LabelX labelX1;
        private CheckBoxX hiddenCheck;
        private CheckBoxX readOnlyCheck;
        private CheckBoxX archiveCheck;
        protected TextBoxX selectedFolder;
        protected TextBoxX selectedFile;
        protected LabelX label2;
        protected LabelX label4;

        /// <summary>
        /// Disposing the designer container also releases the error provider created with it.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.hiddenCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.readOnlyCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.archiveCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.selectedFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.selectedFile = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.label4 = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 62);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(52, 15);
            this.labelX1.TabIndex = 44;
            this.labelX1.Text = "Attributes:";
            // 
            // hiddenCheck
            // 
            this.hiddenCheck.BackgroundStyle.Class = "";
            this.hiddenCheck.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.hiddenCheck.FocusCuesEnabled = false;
            this.hiddenCheck.Location = new System.Drawing.Point(317, 62);
            this.hiddenCheck.Name = "hiddenCheck";
            this.hiddenCheck.Size = new System.Drawing.Size(100, 23);
            this.hiddenCheck.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.hiddenCheck.TabIndex = 4;
            this.hiddenCheck.Text = "Hidden";
            // 
            // readOnlyCheck
            // 
            this.readOnlyCheck.BackgroundStyle.Class = "";
            this.readOnlyCheck.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.readOnlyCheck.FocusCuesEnabled = false;
            this.readOnlyCheck.Location = new System.Drawing.Point(211, 62);
            this.readOnlyCheck.Name = "readOnlyCheck";
            this.readOnlyCheck.Size = new System.Drawing.Size(100, 23);
            this.readOnlyCheck.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.readOnlyCheck.TabIndex = 3;
            this.readOnlyCheck.Text = "ReadOnly";
            // 
            // archiveCheck
            // 
            this.archiveCheck.BackgroundStyle.Class = "";
            this.archiveCheck.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.archiveCheck.FocusCuesEnabled = false;
            this.archiveCheck.Location = new System.Drawing.Point(105, 62);
            this.archiveCheck.Name = "archiveCheck";
            this.archiveCheck.Size = new System.Drawing.Size(100, 23);
            this.archiveCheck.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.archiveCheck.TabIndex = 2;
            this.archiveCheck.Text = "Archive";
            // 
            // selectedFolder
            // 
            this.selectedFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedFolder.Border.Class = "TextBoxBorder";
            this.selectedFolder.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedFolder.Enabled = false;
            this.selectedFolder.Location = new System.Drawing.Point(105, 10);
            this.selectedFolder.Name = "selectedFolder";
            this.selectedFolder.Size = new System.Drawing.Size(307, 20);
            this.selectedFolder.TabIndex = 0;
            // 
            // selectedFile
            // 
            this.selectedFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedFile.Border.Class = "TextBoxBorder";
            this.selectedFile.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedFile.Enabled = false;
            this.selectedFile.Location = new System.Drawing.Point(105, 36);
            this.selectedFile.Name = "selectedFile";
            this.selectedFile.Size = new System.Drawing.Size(307, 20);
            this.selectedFile.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.BackgroundStyle.Class = "";
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 15);
            this.label2.TabIndex = 37;
            this.label2.Text = "Selected Folder:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.BackgroundStyle.Class = "";
            this.label4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label4.Location = new System.Drawing.Point(10, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 15);
            this.label4.TabIndex = 38;
            this.label4.Text = "Selected File:";
            // 
            // ucEditFileAttributes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.hiddenCheck);
            this.Controls.Add(this.readOnlyCheck);
            this.Controls.Add(this.archiveCheck);
            this.Controls.Add(this.selectedFolder);
            this.Controls.Add(this.selectedFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Name = "ucEditFileAttributes";
            this.Size = new System.Drawing.Size(422, 90);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
