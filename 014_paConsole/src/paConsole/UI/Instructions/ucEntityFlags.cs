/*
 * Shows six check boxes in one table row, one per entity type, and converts between their checked
 * states and an EntityTypeSet. bMultiSelect switches all six boxes between check-box and
 * radio-button style, and EntityTypes builds or applies the set by testing each box in turn. The
 * constructor must run InitializeComponent first, because both properties use the boxes directly.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio;

namespace paConsole.UI.Instructions
{
    public class ucEntityFlags : UserControl
    {
        public ucEntityFlags()
        {
            InitializeComponent();
        }

        public bool bMultiSelect
        {
            // Only ckbAccount is read, which works because the setter gives all six boxes the same
            // style.
            get { return ckbAccount.CheckBoxStyle == eCheckBoxStyle.CheckBox; }
            set
            {
                eCheckBoxStyle eStyle;

                // The style is set on ckbProcess and ckbSession here, and the chained assignments
                // below copy it to the other four boxes.
                ckbProcess.CheckBoxStyle = ckbSession.CheckBoxStyle = (value ? eCheckBoxStyle.CheckBox : eCheckBoxStyle.RadioButton);

                eStyle = ckbMachine.CheckBoxStyle = ckbProcess.CheckBoxStyle;
                eStyle = ckbFolder.CheckBoxStyle = eStyle;
                eStyle = ckbExecutable.CheckBoxStyle = eStyle;
                eStyle = ckbAccount.CheckBoxStyle = eStyle;
            }
        }

        public EntityTypeSet EntityTypes
        {
            get
            {
                // The set starts from None, so if no box is checked the result is an empty set.
                var set = CalnoRix.ZalriVio.EntityTypes.None;

                if (ckbSession.Checked)
                    set = set.With(eEntityType.Session);

                if (ckbProcess.Checked)
                    set = set.With(eEntityType.Process);

                if (ckbMachine.Checked)
                    set = set.With(eEntityType.Machine);

                if (ckbFolder.Checked)
                    set = set.With(eEntityType.Folder);

                // The box labelled Executable stands for ProcessGroup, which has no box of its own
                // name.
                if (ckbExecutable.Checked)
                    set = set.With(eEntityType.ProcessGroup);

                if (ckbAccount.Checked)
                    set = set.With(eEntityType.Account);

                return set;
            }
            set
            {
                // Each box is set on its own from Contains, so any entity type not in the value
                // leaves its box unchecked.
                ckbAccount.Checked = value.Contains(eEntityType.Account);
                ckbExecutable.Checked = value.Contains(eEntityType.ProcessGroup);
                ckbFolder.Checked = value.Contains(eEntityType.Folder);
                ckbMachine.Checked = value.Contains(eEntityType.Machine);
                ckbProcess.Checked = value.Contains(eEntityType.Process);
                ckbSession.Checked = value.Contains(eEntityType.Session);
            }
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

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CheckBoxX ckbFolder;
        private CheckBoxX ckbMachine;
        private CheckBoxX ckbSession;
        private CheckBoxX ckbProcess;
        private CheckBoxX ckbExecutable;
        private CheckBoxX ckbAccount;

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ckbFolder = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbMachine = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbSession = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbProcess = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbExecutable = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbAccount = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel1.Controls.Add(this.ckbFolder, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbMachine, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbSession, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbProcess, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbExecutable, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbAccount, 5, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(638, 32);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // ckbFolder
            // 
            this.ckbFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbFolder.Location = new System.Drawing.Point(3, 3);
            this.ckbFolder.Name = "ckbFolder";
            this.ckbFolder.Size = new System.Drawing.Size(74, 26);
            this.ckbFolder.TabIndex = 0;
            this.ckbFolder.Text = "Folder";
            // 
            // ckbMachine
            // 
            this.ckbMachine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbMachine.Location = new System.Drawing.Point(83, 3);
            this.ckbMachine.Name = "ckbMachine";
            this.ckbMachine.Size = new System.Drawing.Size(74, 26);
            this.ckbMachine.TabIndex = 1;
            this.ckbMachine.Text = "Machine";
            // 
            // ckbSession
            // 
            this.ckbSession.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbSession.Location = new System.Drawing.Point(163, 3);
            this.ckbSession.Name = "ckbSession";
            this.ckbSession.Size = new System.Drawing.Size(74, 26);
            this.ckbSession.TabIndex = 2;
            this.ckbSession.Text = "Session";
            // 
            // ckbProcess
            // 
            this.ckbProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbProcess.Location = new System.Drawing.Point(243, 3);
            this.ckbProcess.Name = "ckbProcess";
            this.ckbProcess.Size = new System.Drawing.Size(74, 26);
            this.ckbProcess.TabIndex = 3;
            this.ckbProcess.Text = "Process";
            // 
            // ckbExecutable
            // 
            this.ckbExecutable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbExecutable.Location = new System.Drawing.Point(323, 3);
            this.ckbExecutable.Name = "ckbExecutable";
            this.ckbExecutable.Size = new System.Drawing.Size(79, 26);
            this.ckbExecutable.TabIndex = 4;
            this.ckbExecutable.Text = "Executable";
            // 
            // ckbAccount
            // 
            this.ckbAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbAccount.Location = new System.Drawing.Point(408, 3);
            this.ckbAccount.Name = "ckbAccount";
            this.ckbAccount.Size = new System.Drawing.Size(227, 26);
            this.ckbAccount.TabIndex = 5;
            this.ckbAccount.Text = "Account";
            // 
            // ucEntityFlags
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucEntityFlags";
            this.Size = new System.Drawing.Size(638, 32);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

#endregion
    }
}
