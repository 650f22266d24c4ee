/*
 * Hosts the Windows service monitoring editor: a header panel above a rules grid whose added,
 * edited and deleted rows are passed to an AgentConfigurationSettingsManager built over the grid's
 * rules and the services configuration. Init must run first: it sets header texts and grid
 * constants, subscribes to the grid events, creates the manager and gives the grid a
 * RulesTriggerValidator built from the incidents configuration. NewConfig, the rule handlers and
 * UpdateApplyConfiguration all rely on that manager, while IsContentDirty works without it.
 */
using paConsole.UI.AgentConfigurationControls;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client;
using System;
using System.ComponentModel;
using System.Dataflow;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.ServiceMonitoring
{
    public class ServicesMonitoringRulesEditor : UserControl
    {
        private const string AddWindowsServiceAction = "Add Windows Service";
        private const string EditWindowsServiceAction = "Edit Windows Service";
        private const string EnterWindowsServiceName = "Enter the display name of Windows service that you want to use as Trigger conditions.";

        private const string AddWindowsServiceActionBtnTxt = "Add Windows Service";
        private const string EditWindowsServiceActionBtnTxt = "Edit Windows Service";

        /// <summary>
        /// Null until Init assigns it; every rule change and the apply step go through this
        /// manager.
        /// </summary>
        private AgentConfigurationSettingsManager _agentConfigurationSettingsManager;
        public ServicesMonitoringRulesEditor()
        {
            this.InitializeComponent();
        }

        private AgentConfigurationSettingsManager agentConfigurationSettingsManager
        {
            get { return this._agentConfigurationSettingsManager; }
            set { this._agentConfigurationSettingsManager = value; }
        }

        /// <summary>
        /// Reads the manager directly, so calling it before Init dereferences a null manager.
        /// </summary>
        public ServicesConfigurationSettings NewConfig
        {
            get
            {
                return this.agentConfigurationSettingsManager.NewConfig;
            }
        }

        public Source<bool> IsContentDirty
        {
            get
            {
                if (this.agentConfigurationSettingsManager != null)
                {
                    return this.agentConfigurationSettingsManager.IsContentDirty;
                }

                // Before Init there is nothing to edit, so callers get a source that always yields
                // false.
                return new FuncSource<bool>(() => false);
            }
        }

        /// <summary>
        /// Called from Init, so each Init call subscribes these handlers once more.
        /// </summary>
        private void SetHeader()
        {
            this.rulesEditorPanel2.SetHeaderLabelText("Service Monitoring");
            this.rulesEditorPanel2.SetHeaderDescription("Add Windows services that you want to be able to use as a Trigger activation condition. If a Windows service is not listed here, then you can't use it to activate a Trigger.");
            this.rulesEditorGrid1.SetColumnHeaderName("HeaderColumn", "Service Display Name");
            this.rulesEditorGrid1.InitConsts(AddWindowsServiceAction, EditWindowsServiceAction, EnterWindowsServiceName, AddWindowsServiceActionBtnTxt, EditWindowsServiceActionBtnTxt);
            this.rulesEditorGrid1.RuleAdded += rulesEditorGrid1_RuleAdded;
            this.rulesEditorGrid1.RuleDeleted += rulesEditorGrid1_RuleDeleted;
            this.rulesEditorGrid1.RuleEdited += rulesEditorGrid1_RuleEdited;
            this.rulesEditorGrid1.DataBindingComplete += DataBindingComplete;
        }

        /// <summary>
        /// The grid supplies the edited rule and its row index; the manager applies the edit at
        /// that position.
        /// </summary>
        private void rulesEditorGrid1_RuleEdited(object sender, AgentRulesEventArgs args)
        {

            agentConfigurationSettingsManager.EditRule(args.Rule, args.RowIndex);
        }

        private void rulesEditorGrid1_RuleDeleted(object sender, AgentRulesEventArgs args)
        {
            // Only the deleted index is passed on, so the manager removes the rule by position.
            agentConfigurationSettingsManager.DeleteRules(args.DeletedRuleIndex);
        }

        private void rulesEditorGrid1_RuleAdded(object sender, AgentRulesEventArgs args)
        {
            agentConfigurationSettingsManager.AddRule(args.Rule);
        }

        /// <summary>
        /// The null-conditional call lets binding events that arrive before Init pass with no
        /// effect.
        /// </summary>
        private void DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs args)
        {
            this.agentConfigurationSettingsManager?.DataBindingComplete(args);
        }

        public void Init(paConsoleEngine _engine, ServicesConfigurationSettings config, IncidentsConfiguration incidents)
        {
            this.SetHeader();
            _engine.ConfigurationManager.GetIncidentsConfiguration();
            // The manager is given the grid's rules view together with the config it edits, so it
            // can act on both.
            this.agentConfigurationSettingsManager = new AgentConfigurationSettingsManager(this.rulesEditorGrid1.GetGridRules(), config);
            // The grid uses this validator to match service rules against incident trigger
            // filters.
            this.rulesEditorGrid1.RulesTriggerValidator = new RulesTriggerValidator(incidents);
        }

        private void SelectionChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Opens the editor only when exactly one row is selected; no selection or several
            // selected rows do nothing.
            if (this.rulesEditorGrid1.GetGridRules().SelectedRows.Count == 1)
            {
                this.rulesEditorGrid1.EditSelectedRow();
            }
        }

        internal async Task UpdateApplyConfiguration(bool checkConfigUpdates = true)
        {
            // Awaits the manager's check-and-update step and passes checkConfigUpdates through
            // unchanged.
            await this.agentConfigurationSettingsManager.AssertAndUpdateConfigurationAsync(checkConfigUpdates);
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container; null means no components were
            // registered.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.rulesEditorPanel2 = new AgentConfigurationControls.ucRulesEditorPanel();
            this.rulesEditorGrid1 = new AgentConfigurationControls.ucRulesEditorGrid();
            this.SuspendLayout();
            // 
            // rulesEditorPanel2
            // 
            this.rulesEditorPanel2.BackColor = System.Drawing.Color.White;
            this.rulesEditorPanel2.Dock = DockStyle.Fill;
            this.rulesEditorPanel2.Location = new System.Drawing.Point(0, 0);
            this.rulesEditorPanel2.Margin = new System.Windows.Forms.Padding(5);
            this.rulesEditorPanel2.Name = "rulesEditorPanel2";
            this.rulesEditorPanel2.Size = new System.Drawing.Size(1501, 823);
            this.rulesEditorPanel2.TabIndex = 7;
            // 
            // rulesEditorGrid1
            // 
            this.rulesEditorGrid1.BackColor = System.Drawing.Color.White;
            this.rulesEditorGrid1.Location = new System.Drawing.Point(0, 108);
            this.rulesEditorGrid1.Margin = new System.Windows.Forms.Padding(5);
            this.rulesEditorGrid1.Name = "rulesEditorGrid1";
            this.rulesEditorGrid1.Size = new System.Drawing.Size(1496, 710);
            this.rulesEditorGrid1.TabIndex = 8;
            // 
            // ServicesMonitoringRulesEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.rulesEditorGrid1);
            this.Controls.Add(this.rulesEditorPanel2);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ServicesMonitoringRulesEditor";
            this.Size = new System.Drawing.Size(1501, 823);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stays null unless designer components are added, which Dispose checks before disposing
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AgentConfigurationControls.ucRulesEditorPanel rulesEditorPanel2;
        private AgentConfigurationControls.ucRulesEditorGrid rulesEditorGrid1;

        #endregion
    }
}
