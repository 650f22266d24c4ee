/*
 * Backs the panel of a rename-folder dialog. It pairs a folder chosen in a ucAdvFolders tree with
 * a typed new name, then reports the source path, a sibling target path and the chosen instances.
 * CreateAdvancedControl must run before InitFilesDashbordUC, which, like Validate and the
 * response, relies on the tree control it creates. Selecting a tree node replaces FullPath. When
 * the folder dictionary knows that node, the instance list is reloaded for it.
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

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucRenameFolder : UserControl, IFilesDashboardUC
    {
        private string _fullPath;
        private ProviderDescriptor[] _SelectedInstances;
        protected int _originalHeight;
        /// <summary>
        /// Folders keyed by lower-case path, as passed in the init request.
        /// </summary>
        protected Dictionary<string, EngineFolderInfo> _folders;
        private string _newFolderPath;
        private ucAdvFolders _advFolders;
        private IContainer components;
        protected ErrorProvider errorProvider1;
        private TextBox newFolderName;
        private Label label2;

        public ucRenameFolder()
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

        public string NewFolderPath
        {
            get
            {
                return _newFolderPath;
            }
            private set
            {
                _newFolderPath = value;
            }
        }

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            this._folders = request.Folders;

            // The advanced control is set up with the raw request path, before normalisation. The
            // dictionary must hold that path lower-cased or the indexer throws.
            this._advFolders.Init(_folders, null, _folders[request.Path.ToLower()].Instances.Keys.ToArray(), request.Path, request.Nodes, request.CheckedInstances, false);

            // A backslash is added after every colon when none follows one, so "D:work" becomes
            // "D:\work".
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
                request.Path = request.Path.Replace(":", ":\\");
            this.FullPath = request.Path;
            this.newFolderName.Text = "";
            this.newFolderName.Select();
            
            return "Rename Folder";
        }
      
        public Control CreateAdvancedControl()
        {
            this._advFolders = new ucAdvFolders();
            this._advFolders.TreeViewAfterSelect += new EventHandler<TreeViewEventArgs>(_manageFolders_TreeViewAfterSelect);
            return this._advFolders;
        }

        /// <summary>
        /// The node's path goes into FullPath unchanged. The lookup key drops trailing backslashes
        /// and is lower-cased, so "C:\Logs\" is looked up as "c:\logs". An unknown folder leaves
        /// the instance list as it was.
        /// </summary>
        void _manageFolders_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            var _folderNode = e.Node as FolderTreeNode;
            this.FullPath = _folderNode.RelativaPath;

            EngineFolderInfo _folder;
            if (this._folders.TryGetValue(_folderNode.RelativaPath.TrimEnd(new char[] { '\\' }).ToLower(), out _folder))
            {
                this._advFolders.Init(_folder.Instances.Keys.ToArray());
            }
        }

        /// <summary>
        /// Checks stop at the first failure, in this order: the tree control's own check, a blank
        /// name, a drive root, then reserved characters. Any exception is shown as error text on
        /// the name box.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {           
            try
            {
                if (!this._advFolders.ValidateChildControl())
                    return false;
                
                if (this.newFolderName.Text.Trim().Length == 0)
                {
                    errorProvider1.SetIconAlignment(this.newFolderName, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(this.newFolderName, "Please enter the folder name.");
                    return false;
                }

                // A root such as "C:\" is refused here, before Path.GetDirectoryName is reached,
                // since that call returns null for a root.
                if (this.FullPath.EndsWith(@":\"))
                {
                    errorProvider1.SetIconAlignment(this.newFolderName, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(this.newFolderName, "Can't change driver name.");
                    return false;
                }

                string _folder = Path.GetDirectoryName(this.FullPath);
                string _subFolder = Path.Combine(_folder, this.newFolderName.Text);

                char[] invalidChars = { '"', '<', '>', '?', '/', '\\', '|', ':', '*' };
                if (this.newFolderName.Text.IndexOfAny(invalidChars) != -1)
                {
                    errorProvider1.SetIconAlignment(this.newFolderName, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(this.newFolderName, "Illegal characters");
                    return false;
                }
            }
            catch (Exception e)
            {
                errorProvider1.SetIconAlignment(this.newFolderName, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(this.newFolderName, e.Message);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The target is a sibling of the source: FullPath "C:\Logs\Old" with "New" typed gives
        /// Target "C:\Logs\New". NewFolderPath and SelectedInstances keep the values that were
        /// sent.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {

            return new UcFilesDashboardResponse()
            {
                Source = this.FullPath,
                Target = this.NewFolderPath = Path.Combine(Path.GetDirectoryName(this.FullPath), this.newFolderName.Text),
                SelectedInstances = this.SelectedInstances = this._advFolders.SelectedInstances,
            };
        }
        public String GetDescription()
        {
            return "This action will rename the selected folder on the machine/s you have selected. " +
                   "Please entre a new name for the folder / file. " +
                   "You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        private void newFolderName_TextChanged(object sender, EventArgs e)
        {
            // A null message clears the error icon as soon as the name is edited.
            this.errorProvider1.SetError(this.newFolderName, null);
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
        /// The error icon is set never to blink. The name box has tab index 0, so it takes focus
        /// first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.newFolderName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // errorProvider1
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // newFolderName
            this.newFolderName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newFolderName.Location = new System.Drawing.Point(87, 10);
            this.newFolderName.Name = "newFolderName";
            this.newFolderName.Size = new System.Drawing.Size(325, 20);
            this.newFolderName.TabIndex = 0;
            this.newFolderName.TextChanged += new System.EventHandler(this.newFolderName_TextChanged);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "New Name:";
            // ucRenameFolder
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.newFolderName);
            this.Controls.Add(this.label2);
            this.Name = "ucRenameFolder";
            this.Size = new System.Drawing.Size(422, 39);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
