/*
 * Hosts the stress-settings editor for one counter: a filter tree in the "Applies to" panel and a
 * settings control below it. BindToCachedCounter is the entry point. It calls Init to store the
 * table, the counter name and the StressSettingsManager and to reload the table's entity filters,
 * then records the counter and its current filter and calls UpdateFilters to load that filter's
 * cached settings, rebuild the tree and select its root. Picking a tree node re-initialises the
 * settings control for that filter, and toggling the inherit box writes Explicit back to the
 * cached settings, notifies the manager and raises OnCounterInheritChanged with the counter's
 * recomputed explicit state. The manager's Enabled flag is copied onto the settings control on
 * every load and whenever the manager reports a change.
 */
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using CalnoRix.ZalriVio.Client;
using Timer = System.Threading.Timer;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.StressSettings
{
    /// <summary>
    /// Holds the states (for the counter parameters) for the Counters Grid.
    /// </summary>
    public class ucCounterStressSettings : UserControl
    {
        #region Class Data

        
        /// <summary>
        /// Current counter.
        /// </summary>
        private UICounterInfo oUICounter;

        /// <summary>
        /// Table of the bound counter, passed on to the filter source, the filter tree and the
        /// settings control.
        /// </summary>
        private string tableName;
        /// <summary>
        /// Key into the counter's CountersFilterCollection for the filter being edited; it is taken
        /// from the counter on bind and replaced by the Name of each node picked in the tree.
        /// </summary>
        private string sCurrentFilter;
        /// <summary>
        /// Holds the counter name given to Init and is what CounterName returns.
        /// </summary>
        private string refreshInterval;
        /// <summary>
        /// Folder path from the last bind, kept so a later tree selection can re-initialise the
        /// settings control with the same path.
        /// </summary>
        private string currentFolderPath;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Entity filter names for tableName, refilled by ReloadEntityFilters; when the list is
        /// empty the "Applies to" panel is hidden.
        /// </summary>
        List<string> lstEntityStressFilters = new List<string>();

        private StressSettingsManager stressSettingsManager;
        /// <summary>
        /// Set once the EnabledChanged handler is attached, so repeated Init calls do not subscribe
        /// it a second time.
        /// </summary>
        private bool enabledEventWasHooked = false;
        /// <summary>
        /// Backing delegate for OnCounterInheritChanged; null until a handler is added.
        /// </summary>
        private EventHandler<CounterInheritChangedEventArgs> onCounterInheritChangedEvent;

        private DevComponents.DotNetBar.Controls.GroupPanel gpAppliesTo;
        private ucCounterStressSettingsFilterTree ucCounterStressSettingsFilterTree;
        private DevComponents.DotNetBar.Controls.GroupPanel gpSettings;
        private CounterStressSettingsControl counterStressSettingsControl1;
        #endregion

        #region Constructor ...
        /// <summary>
        /// Instantiate the Control.
        /// </summary>
        public ucCounterStressSettings()
        {
            InitializeComponent();
            // The Disposed handler detaches from the manager's EnabledChanged event that Init
            // attaches.
            this.Disposed += UcCounterStressSettings_Disposed;
        }

        private void UcCounterStressSettings_Disposed(object sender, EventArgs e)
        {
            // With no manager stored, Init never subscribed, so there is nothing to detach.
            if (this.stressSettingsManager == null)
            {
                return;
            }
            this.stressSettingsManager.EnabledChanged -= this.StressSettingsManager_EnabledChanged;
        }

        public bool IsInherit
        {
            get
            {
                // Reads the checked state of the settings control's IsInherit box; unchecked means
                // the current filter holds explicit settings.
                return this.counterStressSettingsControl1.IsInherit.Checked;
            }
        }

        public string CounterName
        {
            get { return this.refreshInterval; }
        }

        #endregion

        #region Methods ...

        #region Public Methods ...

        /// <summary>
        /// With at least one entity filter, rebuilds the tree under an "All" root and shows the
        /// panel; with none, empties the tree and hides the panel so only the settings group
        /// remains.
        /// </summary>
        private void RefreshFilters()
        {
            if (this.lstEntityStressFilters.Count>0)
            {
                this.gpAppliesTo.Visible = true;
                this.ucCounterStressSettingsFilterTree.Init(this.lstEntityStressFilters.ToArray(), this.tableName);
            }
            else
            {
                this.ucCounterStressSettingsFilterTree.ClearFilters();
                this.gpAppliesTo.Visible = false;
            }
        }

        /// <summary>
        /// Initialize the Control for a table and counter.
        /// </summary>
        /// <param name="table">Table name.</param>
        /// <param name="counterName">Counter name.</param>
        /// <param name="caption">Parent column name.</param>
        /// <param name="stressSettingsManager"></param>
        public void Init(string table, string counterName, string caption, StressSettingsManager stressSettingsManager)
        {
            // UpdateFilters later reads the manager and tableName stored here, so Init has to run
            // before it.
            this.stressSettingsManager = stressSettingsManager;

            this.tableName = table;
            this.refreshInterval = counterName;


            // Refilled here so that the next RefreshFilters builds the tree from the current
            // table's filters.
            this.ReloadEntityFilters();


            if (stressSettingsManager != null && !this.enabledEventWasHooked)
            {
                stressSettingsManager.EnabledChanged += this.StressSettingsManager_EnabledChanged;
                this.enabledEventWasHooked = true;
            }

            
        }

        private void StressSettingsManager_EnabledChanged(object sender, EventArgs e)
        {
            // The handler hands itself and its arguments to QueueSafeInvoke; when that call
            // returns true the handler stops without touching the control.
            if (sxGeneralHelper.QueueSafeInvoke(this, new[] { sender, e }))
            {
                return;
            }

            this.counterStressSettingsControl1.Enabled = this.stressSettingsManager.Enabled;
        }

        /// <summary>
        /// Returns whether the counter has explicit settings. If any step throws, the error is
        /// traced and the value evaluated so far is returned, which is false when the failure came
        /// before the evaluation. The counter must be stored before updateIsExplicitIndicator, and
        /// sCurrentFilter before UpdateFilters, because both read those fields.
        /// </summary>
        public bool BindToCachedCounter(UICounterInfo oUICounterInfo, string currentFolderPath, string sCaption, StressSettingsManager stressSettingsManager)
        {
            bool hasExplicitSettings = false;

            try
            {
                // Initialize the Control.
                this.Init(oUICounterInfo.TableName, oUICounterInfo.CounterName, sCaption, stressSettingsManager);

                // Set the current counter.
                this.oUICounter = oUICounterInfo;

                // Evaluate Explicit Settings here.
                hasExplicitSettings = updateIsExplicitIndicator();

                // Set current filter
                this.sCurrentFilter = oUICounterInfo.CurrentFilter;
                this.currentFolderPath = currentFolderPath;

                // Update the Cached Counter within the Control.
                this.UpdateFilters(currentFolderPath);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected folder stress settings.\r\n" + sxDebug.GetRecursiveException(ex));
            }

            return hasExplicitSettings;
        }

        #region [ Checkbox Inherit Setting ]

        // Update the Explicit Indicator and Raise an Event.
        private bool updateIsExplicitIndicator()
        {
            // Asks the counter whether it has explicit settings and reports the answer through
            // OnCounterInheritChanged, so listeners hear it on every bind and after every inherit
            // toggle.
            bool hasExplicitSettings = this.oUICounter.HasExplicitSettings();
            onCounterInheritChanged(this.oUICounter.TableName, this.oUICounter.CounterName, hasExplicitSettings);
            return hasExplicitSettings;
        }

        public event EventHandler<CounterInheritChangedEventArgs> OnCounterInheritChanged
        {
            add { this.onCounterInheritChangedEvent += value; }
            remove { this.onCounterInheritChangedEvent -= value; }
        }

        // Raise the Event.
        private void onCounterInheritChanged(string tableName, string counterName, bool bExplicitSettings)
        {
            // Raised only when at least one handler is attached.
            if (this.onCounterInheritChangedEvent != null)
            {
                this.onCounterInheritChangedEvent(this, new CounterInheritChangedEventArgs()
                {
                    TableName = tableName,
                    CounterName = counterName,
                    ExplicitSettings = bExplicitSettings
                });
            }
        }

        #endregion

        #endregion

        #region Private Methods ...

        #region [ Filters ]

        private void ReloadEntityFilters()
        {
            // Clearing first keeps filters of a previously bound table from carrying over.
            this.lstEntityStressFilters.Clear();
            lstEntityStressFilters.AddRange(AlertsFactory.GetEntityStressFilters(this.tableName, false));
        }


        #endregion

        #region [ Selected Counter ]

        // Update the Filter Trees.
        private void UpdateFilters(string currentFolderPath)
        {
            // Nothing is loaded until a counter has been bound.
            if(this.oUICounter == null)
            {
                return;
            }

            CachedCounterStressSettings oCachedCounterStressSettings;
            // If sCurrentFilter has no cached settings, the method returns before the settings
            // control, the tree or its images are touched, leaving them as they were.
            this.oUICounter.CountersFilterCollection.TryGetValue(sCurrentFilter, out oCachedCounterStressSettings);

            if (oCachedCounterStressSettings == null)
            {
                return;
            }
                        
            // The settings control is set up before the tree is rebuilt. When the tree raises
            // AfterSelect for the root selected below,
            // ucCounterStressSettingsFilterTree_AfterSelect switches the current filter to the
            // root's Name, "All", and initialises the control again.
            this.counterStressSettingsControl1.Init(this.stressSettingsManager.StressState, this.oUICounter, oCachedCounterStressSettings, currentFolderPath, tableName);
            this.counterStressSettingsControl1.Enabled = this.stressSettingsManager.Enabled;

            // Init the Filters.
            this.RefreshFilters();

            // Set the Filter Images.
            this.ucCounterStressSettingsFilterTree.SetStartingImages(this.oUICounter);

            // Select the root filter.
            this.ucCounterStressSettingsFilterTree.SelectRoot();
        }

        #region [ Filter Change ]

        // Indicator has changed.
        void CounterStressSettingsControl1_IndicatorHasChanged(object sender, EventArgs e)
        {
            // Only changes coming from a CounterStressSettingsControl while a counter is bound are
            // handled.
            CounterStressSettingsControl oControl = sender as CounterStressSettingsControl;
            if (oControl == null || this.oUICounter == null)
            {
                return;
            }

            // Get the Cached Stress Settings.
            this.ucCounterStressSettingsFilterTree.ChangeImage(oControl.UICounter.FilterName, !oControl.IsInherit.Checked);
            CachedCounterStressSettings oCCSS;
            // The tree image is updated first. The cached entry for sCurrentFilter is then looked
            // up, and without one the method stops there.
            this.oUICounter.CountersFilterCollection.TryGetValue(this.sCurrentFilter, out oCCSS);
            if (oCCSS == null)
            {
                return;
            }

            // Update the State.
            oCCSS.Explicit = !oControl.IsInherit.Checked;
            // The manager is told only after Explicit is written, so it sees the new state. Then
            // the counter's overall explicit state is recomputed and raised.
            this.stressSettingsManager.OnCheckedChanged();

            // Update Indicator
            this.updateIsExplicitIndicator();
        }

        // Filter Node Changed.
        private void ucCounterStressSettingsFilterTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (this.oUICounter == null)
                {
                    return;
                }

                // Both the counter's CurrentFilter and sCurrentFilter take the node's Name, which
                // is the filter key ("All" for the root), not its display text.
                this.oUICounter.CurrentFilter = this.sCurrentFilter = e.Node.Name;
                // The indexer is used here rather than TryGetValue, so any exception from the
                // lookup or from Init is traced by the catch below.
                this.counterStressSettingsControl1.Init(this.stressSettingsManager.StressState, this.oUICounter, this.oUICounter.CountersFilterCollection[this.oUICounter.CurrentFilter], this.currentFolderPath, tableName);
                this.counterStressSettingsControl1.Enabled = this.stressSettingsManager.Enabled;

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during retrieve selected folder stress settings filter.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        // Select Filter from Node.
        public void SelectFilterNode(string filterName)
        {
            // Passes the name through to the tree; a name not found there selects nothing.
            this.ucCounterStressSettingsFilterTree.SelectFilterNode(filterName);
        }

        public void ResetCounterSettings()
        {
            // Marks the counter dirty, then turns every cached filter back to inherited and resets
            // each tree image to index 0. The manager is notified once, after the loop.
            this.oUICounter.Dirty = true;
            foreach (CachedCounterStressSettings settings in this.oUICounter.CountersFilterCollection.Values)
            {
                this.ucCounterStressSettingsFilterTree.ChangeImage(settings.StressDescriptor.FilterName, false);
                settings.Explicit = false;
            }
            this.stressSettingsManager.OnCheckedChanged();
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region [ Dispose ]

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether to dispose or not.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose and only when it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpAppliesTo = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.ucCounterStressSettingsFilterTree = new paConsole.UI.StressSettings.ucCounterStressSettingsFilterTree();
            this.gpSettings = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.counterStressSettingsControl1 = new paConsole.UI.StressSettings.CounterStressSettingsControl();
            this.gpAppliesTo.SuspendLayout();
            this.gpSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpAppliesTo
            // 
            this.gpAppliesTo.BackColor = System.Drawing.Color.Transparent;
            this.gpAppliesTo.CanvasColor = System.Drawing.SystemColors.Control;            
            this.gpAppliesTo.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpAppliesTo.Controls.Add(this.ucCounterStressSettingsFilterTree);
            this.gpAppliesTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpAppliesTo.Location = new System.Drawing.Point(0, 0);
            this.gpAppliesTo.Name = "gpAppliesTo";
            this.gpAppliesTo.Size = new System.Drawing.Size(392, 120);
            this.gpAppliesTo.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.gpAppliesTo.Style.BackColorGradientAngle = 90;
            this.gpAppliesTo.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.gpAppliesTo.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpAppliesTo.Style.BorderBottomWidth = 1;
            this.gpAppliesTo.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpAppliesTo.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpAppliesTo.Style.BorderLeftWidth = 1;
            this.gpAppliesTo.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpAppliesTo.Style.BorderRightWidth = 1;
            this.gpAppliesTo.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpAppliesTo.Style.BorderTopWidth = 1;
            this.gpAppliesTo.Style.CornerDiameter = 4;
            this.gpAppliesTo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpAppliesTo.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpAppliesTo.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpAppliesTo.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpAppliesTo.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpAppliesTo.TabIndex = 0;
            this.gpAppliesTo.Text = "Applies to";
            // 
            // ucCounterStressSettingsFilterTree1
            // 
            this.ucCounterStressSettingsFilterTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucCounterStressSettingsFilterTree.Location = new System.Drawing.Point(0, 0);
            this.ucCounterStressSettingsFilterTree.Name = "ucCounterStressSettingsFilterTree1";
            this.ucCounterStressSettingsFilterTree.Size = new System.Drawing.Size(386, 99);
            this.ucCounterStressSettingsFilterTree.TabIndex = 0;
            this.ucCounterStressSettingsFilterTree.AfterSelect += new EventHandler<TreeViewEventArgs>(this.ucCounterStressSettingsFilterTree_AfterSelect);
            // 
            // gpSettings
            // 
            this.gpSettings.BackColor = System.Drawing.Color.Transparent;
            this.gpSettings.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpSettings.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpSettings.Controls.Add(this.counterStressSettingsControl1);
            this.gpSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpSettings.Location = new System.Drawing.Point(0, 120);
            this.gpSettings.Name = "gpSettings";
            this.gpSettings.Size = new System.Drawing.Size(392, 280);
            this.gpSettings.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.gpSettings.Style.BackColorGradientAngle = 90;
            this.gpSettings.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.gpSettings.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSettings.Style.BorderBottomWidth = 1;
            this.gpSettings.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpSettings.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSettings.Style.BorderLeftWidth = 1;
            this.gpSettings.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSettings.Style.BorderRightWidth = 1;
            this.gpSettings.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSettings.Style.BorderTopWidth = 1;
            this.gpSettings.Style.CornerDiameter = 4;
            this.gpSettings.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpSettings.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpSettings.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpSettings.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpSettings.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpSettings.TabIndex = 1;
            this.gpSettings.Text = "Settings";
            // 
            // counterStressSettingsControl1
            // 
            this.counterStressSettingsControl1.AutoScroll = true;
            this.counterStressSettingsControl1.BackColor = System.Drawing.Color.White;
            this.counterStressSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.counterStressSettingsControl1.Location = new System.Drawing.Point(0, 0);
            this.counterStressSettingsControl1.Name = "counterStressSettingsControl1";
            this.counterStressSettingsControl1.Size = new System.Drawing.Size(386, 259);
            this.counterStressSettingsControl1.TabIndex = 0;
            this.counterStressSettingsControl1.UICounter = null;
            this.counterStressSettingsControl1.CheckedChanged += new EventHandler(this.CounterStressSettingsControl1_IndicatorHasChanged);
            // 
            // ucCounterStressSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(gpSettings);
            this.Controls.Add(gpAppliesTo);
            this.Name = "ucCounterStressSettings";
            this.Size = new System.Drawing.Size(392, 400);
            this.gpAppliesTo.ResumeLayout(false);
            this.gpSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

    /// <summary>
    /// Represents the arguments that accompany the OnCounterInheritChanged event.
    /// </summary>
    public class CounterInheritChangedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Filled by onCounterInheritChanged from the bound counter's table, its counter name and
        /// the result of HasExplicitSettings.
        /// </summary>
        private string tableName;
        /// <summary>
        /// Identifies the table of the Counter.
        /// </summary>
        public string TableName
        {
            get { return this.tableName; }
            set { this.tableName = value; }
        }

        private string counterName;
        /// <summary>
        /// Identifies the Counter.
        /// </summary>
        public string CounterName
        {
            get { return this.counterName; }
            set { this.counterName = value; }
        }

        private bool explicitSettings;
        /// <summary>
        /// Identifies whether or not the Counter has Explicit Settings.
        /// </summary>
        public bool ExplicitSettings
        {
            get { return this.explicitSettings; }
            set { this.explicitSettings = value; }
        }

        #endregion
    }
}
