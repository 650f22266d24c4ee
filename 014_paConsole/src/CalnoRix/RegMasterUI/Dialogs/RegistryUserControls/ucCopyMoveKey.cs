/*
 * A WinForms panel that collects a registry copy-or-move request for one key across several hives.
 * InitRegistryDashbordUC must run first: it indexes the hive descriptors under the request path,
 * builds the ucAdvKeys tree and fills both key boxes from the tree's selected key. Selecting a
 * tree node rewrites the target box. Checking an item or a box's text changing clears that
 * control's error marker. The host then calls ValidateResponse, which flags the first missing
 * input, and GetResponse, which calls the tree's Execute and packs the checked hives, mode,
 * overwrite flag and root-stripped key paths into a RegistryOperationResponse.
 */
using System;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dashboards.GUI;
using Dashboards.ProgressDialogs;
using Dashboards.Shared;
using DevComponents.DotNetBar.Controls;
using CalnoRix.Controls.Transparent;
using CalnoRix.RegMasterShared;
using CalnoRix.RegMasterUI.Dialogs;
using CalnoRix.RegMasterUI.Dialogs.RegistryUserControls;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public class ucCopyMoveKey : UserControl, IRegistryUC, IDashboardUC
    {
        /// <summary>
        /// Hive descriptors keyed by path, taken from the init request and passed to the tree; null
        /// until InitRegistryDashbordUC runs.
        /// </summary>
        protected ConcurrentDictionary<string, List<ProviderDescriptor>> _keys;

        #region members

        private ucAdvKeys advTree;
        private System.ComponentModel.IContainer components;
        protected Label label4;
        protected TextBox sourceKey;
        protected Label label2;
        protected TextBox targetKey;
        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        protected RadioButton moveRadioBtn;
        protected RadioButton copyRadioBtn;
        protected CheckBoxX cbxValueOverwrite;
        /// <summary>
        /// Descriptors listed under the request path, indexed by UniqueName; a later descriptor
        /// with the same UniqueName replaces an earlier one.
        /// </summary>
        protected Dictionary<string, ProviderDescriptor> sourceHiveList = new Dictionary<string, ProviderDescriptor>();
        private string caption;
        private ErrorProvider errorProvider;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        #endregion
        public ucCopyMoveKey()
        {
            InitializeComponent();
        }

        #region IRegistryUC Members

        /// <summary>
        /// True only when Move is chosen; the designer checks Copy by default, so this starts
        /// false.
        /// </summary>
        public bool IsMoveOperation
        {
            get { return moveRadioBtn.Checked; }
        }

        public bool IsOverwrite
        {
            get { return cbxValueOverwrite.Checked; }
            private set { }
        }


        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public virtual void InitRegistryDashbordUC(InitRegistryOperationRequest request)
        {
                _keys = request.Keys;
                // Null keys throw before any control is built; a Path absent from the dictionary
                // would make the indexer below throw KeyNotFoundException.
                if (_keys == null)
                {
                    throw new Exception("Unexpcted error during retrieve keys of the remote hives for copy/move key operation.");
                }
                foreach (var _key in _keys[request.Path])
                {
                    sourceHiveList[_key.UniqueName] = _key;
                }

            // A new tree is created on every call, and its handlers are attached before
            // OnCreationComplete, so they are already in place when it runs.
            advTree = new ucAdvKeys();
            advTree.Init(_keys, request.Nodes, request.Path, request.CheckedHives);
            advTree.ItemChecked += new EventHandler<ItemCheckedEventArgs>(advTree_ItemChecked);
            advTree.AfterSelect += new EventHandler<TreeViewEventArgs>(advTree_AfterSelect);

            advTree.OnCreationComplete();
            // Both boxes start from the tree's selected key, so source and target stay equal until
            // another node is selected.
            targetKey.Text = sourceKey.Text = advTree.SelectedKeyName;
            Caption = "Copy/Move Key";
            

        }

        void advTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only the target follows the selection; the source keeps its initial value.
            targetKey.Text = e.Node.FullPath;
        }



        private void advTree_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checking any item removes the hive error that ValidateResponse may have set.
            errorProvider.SetError(advTree, null); // clear error
        }

        public bool ValidateResponse()
        {
            // Checks stop at the first failure, so one call sets at most one error marker; an
            // exception is traced and counts as invalid.
            try
            {
                if (!advTree.ValidateInstances())
                {
                    errorProvider.SetError(advTree, "Please select hive/s.");
                    return false; //no hives were selected.
                }

                // Both key boxes are disabled in the designer, so their text comes only from code:
                // the initial selection and node selection.
                if (string.IsNullOrEmpty(sourceKey.Text))
                {
                    errorProvider.SetError(sourceKey, "Please enter source key.");
                    return false;
                }
                if (string.IsNullOrEmpty(targetKey.Text))
                {
                    errorProvider.SetError(targetKey, "Please enter target key.");
                    return false;
                }
                return true;
            }
            catch (Exception E)
            {
                System.Diagnostics.Trace.WriteLine("Error during validate in ucCopyMoveKey. " + E.Message);
                return false;
            }
        }

        public object GetResponse()
        {
            var _result = new RegistryOperationResponse();
            // Before InitRegistryDashbordUC, advTree is null and an empty response is returned
            // without calling Execute.
            if (advTree != null)
            {
                // Execute is called before CheckedInstances and ParentKey are read.
                advTree.Execute();
                _result.Hives = this.advTree.CheckedInstances;
                _result.IsMoveOperation = this.IsMoveOperation;
                _result.IsOverwrite = this.IsOverwrite;
                _result.ParentKey = this.advTree.ParentKey;

                _result.SourceKey = RegUtils.RemoveRoot(this.sourceKey.Text);
                _result.TargetKey = RegUtils.RemoveRoot(this.targetKey.Text);
            }
            return _result;
        }
        public Control GetAdvancedControl()
        {
            // Null until InitRegistryDashbordUC has run.
            return this.advTree;
        }

        public virtual string GetDescription()
        {
            return "Copies or move a key within the selected machine/user hives. For example, you can copy the Software/Policies key to Software/Policies_old in order to create a backup of this key. Copying keys and values between machines is not supported. Expand the Targets pane to select individual targets for this operation.";
        }
        #endregion

        public string GetCaption()
        {
            return this.caption;
        }
        /// <summary>
        /// Wired to sourceKey.TextChanged; clears only the source error.
        /// </summary>
        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.sourceKey, null);
        }

        /// <summary>
        /// Wired to targetKey.TextChanged; clears only the target error.
        /// </summary>
        private void ucRegValue_TextChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.targetKey, null);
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
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.sourceKey = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.targetKey = new System.Windows.Forms.TextBox();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.moveRadioBtn = new System.Windows.Forms.RadioButton();
            this.copyRadioBtn = new System.Windows.Forms.RadioButton();
            this.cbxValueOverwrite = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 32);
            this.label4.TabIndex = 26;
            this.label4.Text = "Source:";
            // 
            // sourceKey
            // 
            this.transparentTableLayoutPanel1.SetColumnSpan(this.sourceKey, 2);
            this.sourceKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceKey.Enabled = false;
            this.sourceKey.Location = new System.Drawing.Point(67, 3);
            this.sourceKey.Name = "sourceKey";
            this.sourceKey.Size = new System.Drawing.Size(383, 20);
            this.sourceKey.TabIndex = 4;
            this.sourceKey.TextChanged += new System.EventHandler(this.txtFileName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 25);
            this.label2.TabIndex = 25;
            this.label2.Text = "Target:";
            // 
            // targetKey
            // 
            this.transparentTableLayoutPanel1.SetColumnSpan(this.targetKey, 2);
            this.targetKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.targetKey.Enabled = false;
            this.targetKey.Location = new System.Drawing.Point(67, 40);
            this.targetKey.Name = "targetKey";
            this.targetKey.Size = new System.Drawing.Size(383, 20);
            this.targetKey.TabIndex = 0;
            this.targetKey.TextChanged += new System.EventHandler(this.ucRegValue_TextChanged);
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 58F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.Controls.Add(this.moveRadioBtn, 2, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.copyRadioBtn, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.label4, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.sourceKey, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.targetKey, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.cbxValueOverwrite, 1, 4);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.transparentTableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 5;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(463, 108);
            this.transparentTableLayoutPanel1.TabIndex = 27;
            // 
            // moveRadioBtn
            // 
            this.moveRadioBtn.AutoSize = true;
            this.moveRadioBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moveRadioBtn.Location = new System.Drawing.Point(125, 65);
            this.moveRadioBtn.Name = "moveRadioBtn";
            this.moveRadioBtn.Size = new System.Drawing.Size(325, 20);
            this.moveRadioBtn.TabIndex = 2;
            this.moveRadioBtn.Text = "Move";
            this.moveRadioBtn.UseVisualStyleBackColor = true;
            // 
            // copyRadioBtn
            // 
            this.copyRadioBtn.AutoSize = true;
            this.copyRadioBtn.Checked = true;
            this.copyRadioBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyRadioBtn.Location = new System.Drawing.Point(67, 65);
            this.copyRadioBtn.Name = "copyRadioBtn";
            this.copyRadioBtn.Size = new System.Drawing.Size(52, 20);
            this.copyRadioBtn.TabIndex = 1;
            this.copyRadioBtn.TabStop = true;
            this.copyRadioBtn.Text = "Copy";
            this.copyRadioBtn.UseVisualStyleBackColor = true;
            // 
            // cbxValueOverwrite
            // 
            this.cbxValueOverwrite.AutoSize = true;
            // 
            // 
            // 
            this.cbxValueOverwrite.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.cbxValueOverwrite, 2);
            this.cbxValueOverwrite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbxValueOverwrite.FocusCuesEnabled = false;
            this.cbxValueOverwrite.Location = new System.Drawing.Point(67, 91);
            this.cbxValueOverwrite.Name = "cbxValueOverwrite";
            this.cbxValueOverwrite.Size = new System.Drawing.Size(174, 15);
            this.cbxValueOverwrite.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxValueOverwrite.TabIndex = 3;
            this.cbxValueOverwrite.Text = "Overwrite target if already exist";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ucCopyMoveKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Name = "ucCopyMoveKey";
            this.Size = new System.Drawing.Size(463, 108);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
