/*
 * Provides the edit-folder-attributes step of a files dashboard. It shows a target folder path,
 * offers a Hidden box, and returns Directory plus any Hidden flag with the selected instances.
 * CreateAdvancedControl has to run before InitFilesDashbordUC, which uses _ucAdvFolders. Selecting
 * a node in the advanced folder tree changes FullPath and the shown target, and refreshes the
 * instance list when _folders knows that folder. GetFilesDashbordUCResponse then reports whatever
 * FullPath is current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterUI.Controls;
using Dashboards.Shared;
using Dashboards.WinControls;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucEditFolderAttributes : UserControl, IFilesDashboardUC
    {
        #region [Class Memebers]

        string _fullPath;
        ProviderDescriptor[] _selectedInstances;
        private ucAdvFolders _ucAdvFolders;
        
        #endregion [Class Memebers]

        #region [C'tor]
        public ucEditFolderAttributes()
        {
            InitializeComponent();
            _originalHeight = this.Size.Height;
        }
        #endregion [C'tor]

        #region [Properties]

        public FileAttributes[] Attributes { get; private set; }

        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }

        public ProviderDescriptor[] SelectedInstances
        {
            get { return _selectedInstances; }
            protected set { _selectedInstances = value; }
        }

        #endregion [Properties]

        #region [Protected Members]
        
        protected int _originalHeight;
        /// <summary>
        /// Lookups use lowercased paths; the tree handler also trims a trailing backslash before
        /// looking a folder up.
        /// </summary>
        protected Dictionary<string, EngineFolderInfo> _folders;
       
        #endregion [Protected Members]

        #region [IFilesDashboardUC Implementation]

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            _folders = request.Folders;
            // The lookup uses request.Path as received, before the drive fix below, and the
            // indexer throws if that lowercased path is not a key.
            _ucAdvFolders.Init(_folders, null, _folders[request.Path.ToLower()].Instances.Keys.ToArray(), request.Path,
                request.Nodes, request.CheckedInstances, false);

            // Adds a backslash after a bare drive colon, e.g. "D:Data" becomes "D:\Data"; paths
            // already containing ":\" are untouched.
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
            {
                request.Path = request.Path.Replace(":", ":\\");
            }

            this.FullPath = request.Path;
            this.targetFolder.Text = FullPath;

            return "Edit Folder Attributes";
        }

        public Control CreateAdvancedControl()
        {
            _ucAdvFolders = new ucAdvFolders();
            _ucAdvFolders.TreeViewAfterSelect += this.OnTreeViewAfterSelect;
            return _ucAdvFolders;
        }

        /// <summary>
        /// The node is cast with as, so a node of another type yields null and the property access
        /// throws. Key example: "C:\Data\" becomes "c:\data". When the folder is not found, the
        /// instance list from the earlier selection stays in the advanced control.
        /// </summary>
        private void OnTreeViewAfterSelect(Object sender, TreeViewEventArgs e)
        {
            FolderTreeNode node = e.Node as FolderTreeNode;
            this.FullPath = node.RelativaPath;
            this.targetFolder.Text = node.RelativaPath;

            EngineFolderInfo fi;
            if (_folders.TryGetValue(node.RelativaPath.TrimEnd('\\').ToLower(), out fi))
            {
                _ucAdvFolders.Init(fi.Instances.Keys.ToArray());
            }
        }

        /// <summary>
        /// Validity depends only on the advanced control's child controls; the Hidden box has no
        /// invalid state.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!_ucAdvFolders.ValidateChildControl())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Directory is always the first entry; e.g. Hidden ticked gives [Directory, Hidden],
        /// unticked gives [Directory].
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse ucFilesDashboardResponse = new UcFilesDashboardResponse();

            List<FileAttributes> attributes = new List<FileAttributes>();

            attributes.Add(FileAttributes.Directory);

            if (this.hiddenCheck.Checked)
            {
                attributes.Add(FileAttributes.Hidden);
            }


            this.Attributes = attributes.ToArray();

            // Also stores the instances in SelectedInstances, so that property holds the instances
            // of the last response built.
            ucFilesDashboardResponse.SelectedInstances = this.SelectedInstances = _ucAdvFolders.SelectedInstances;
            ucFilesDashboardResponse.Tag = this.Attributes;
            // FullPath is the last tree selection if one was made, otherwise the normalised
            // request path.
            ucFilesDashboardResponse.Target = this.FullPath;
            return ucFilesDashboardResponse;
        }

        public string GetDescription()
        {
            return
                "This action modifies file system attributes for files / folders on all selected computers. Please select the attributes to modify. You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion [IFilesDashboardUC Implementation]

        #region Component Designer generated code

        private IContainer components;
        private ErrorProvider errorProvider;
        private LabelX labelX1;
        private TextBoxX targetFolder;
        private CheckBox hiddenCheck;
        private LabelX label11;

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
            this.targetFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.hiddenCheck = new System.Windows.Forms.CheckBox();
            this.label11 = new DevComponents.DotNetBar.LabelX();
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
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 36);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(52, 15);
            this.labelX1.TabIndex = 28;
            this.labelX1.Text = "Attributes:";
            // 
            // targetFolder
            // 
            this.targetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.targetFolder.Border.Class = "TextBoxBorder";
            this.targetFolder.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.targetFolder.Enabled = false;
            this.targetFolder.Location = new System.Drawing.Point(74, 10);
            this.targetFolder.MinimumSize = new System.Drawing.Size(0, 20);
            this.targetFolder.Name = "targetFolder";
            this.targetFolder.Size = new System.Drawing.Size(334, 20);
            this.targetFolder.TabIndex = 0;
            // 
            // hiddenCheck
            // 
            this.hiddenCheck.AutoSize = true;
            this.hiddenCheck.Location = new System.Drawing.Point(74, 36);
            this.hiddenCheck.Name = "hiddenCheck";
            this.hiddenCheck.Size = new System.Drawing.Size(60, 17);
            this.hiddenCheck.TabIndex = 1;
            this.hiddenCheck.Text = "Hidden";
            this.hiddenCheck.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackgroundStyle.Class = "";
            this.label11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label11.Location = new System.Drawing.Point(10, 15);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(37, 15);
            this.label11.TabIndex = 26;
            this.label11.Text = "Target:";
            // 
            // ucEditFolderAttributes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.targetFolder);
            this.Controls.Add(this.hiddenCheck);
            this.Controls.Add(this.label11);
            this.Name = "ucEditFolderAttributes";
            this.Size = new System.Drawing.Size(422, 59);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
