/*
 * Builds the Events pane: a header panel on top carries a notice with a link label, and the events
 * grid fills the space below. Init hands the manager to the grid and stores the toolbar
 * operations, which the menu handlers use. Changes to the chosen logs become a filter string on
 * the grid, and the grid's counters for those logs are cleared. EventsView_Activated and
 * EventsView_Deactivated start and stop a one-second timer, which refreshes the grid's cache and
 * rows while the grid is visible. Errors during a refresh go to the trace output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.MonikerService;
using paConsole.UI.Views.Events;
using Trace = System.Diagnostics.Trace;
using DevComponents.DotNetBar;

namespace paConsole.UI
{
    public partial class ucEventsView : UserControl, IEventsControl, IMonikerService
    {
        /// <summary>
        /// Shown as the header label's text; the three literals are joined into one constant at
        /// compile time.
        /// </summary>
        private const string _windowsEventLogNewFeatureMessage = "The Events pane functionality is being deprecated from the Real-Time DX Console. " +
            "You can now manage all recorded Windows Events directly from the new Event Log Monitoring in DEX, giving you a more powerful and flexible way to track events across your organization. " +
            "Migrate your existing configurations as soon as possible to avoid disruption.";

        private const string _windowsEventLogLearnMoreLink = @"https://support.vendor.example/docs/windows-event-log";
        private ZalriVioUIManager _manager;
        public ToolBarOperations ToolBarOperations { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ucEventsView()
        {
            // Must come first, because the set-up below changes panelEx1 and lblHeader, which are
            // created here.
            InitializeComponent();
            SetUpWindowsEventLogNewFeature();
        }

        /// <summary>
        /// Set up the "New Feature" panel at the top of the Events tab.
        /// </summary>
        private void SetUpWindowsEventLogNewFeature()
        {
            var bgColor = Color.FromArgb(255, 248, 220);

            // This replaces the designer's height of 24 so the wrapped notice fits. ucEvents1 is
            // docked Fill and shrinks to the space that is left.
            panelEx1.Height = 70;
            panelEx1.Style.BackColor1.Color = bgColor;
            // Both gradient colours get the same value, so the panel draws a flat fill.
            panelEx1.Style.BackColor2.Color = bgColor;

            //Add link label
            var learnMoreLinkLabel = new LinkLabel { Dock = DockStyle.Right, Width = 210, Text = "Learn more about this new feature", TextAlign = ContentAlignment.MiddleLeft, BackColor = bgColor, Padding = new Padding(5, 0, 5, 0) };

            learnMoreLinkLabel.LinkClicked += delegate { System.Diagnostics.Process.Start(_windowsEventLogLearnMoreLink); };

            // The link label is added after lblHeader, so docking places it first. It takes 210
            // pixels on the right edge, and lblHeader, docked Fill, gets the rest.
            panelEx1.Controls.Add(learnMoreLinkLabel);

            //Add text label
            lblHeader.Text = _windowsEventLogNewFeatureMessage;
            // Word wrap with Near line alignment makes the text start at the top-left and run onto
            // several lines.
            lblHeader.WordWrap = true;
            lblHeader.TextLineAlignment = StringAlignment.Near;
            lblHeader.PaddingLeft = 5;
            lblHeader.PaddingTop = 5;
        }

        private void FocusEventsGrid(object sender, EventArgs e)
        {
            ucEvents1.Focus();
        }

        /// <summary>
        /// Initialize the events pane
        /// </summary>
        /// <param name="manager"></param>
        public void Init(ZalriVioUIManager manager, ToolBarOperations toolBarOperations)
        {
            _manager = manager;
            ucEvents1.Init(manager);
            // Until this runs, ToolBarOperations is null and InvokeMenuOperation does nothing.
            ToolBarOperations = toolBarOperations;
        }

        public int EventsCount => ucEvents1.EventsCount;

        /// <summary>
        /// The accessors forward subscriptions straight to ucEvents1, so handlers are attached to
        /// the inner control itself.
        /// </summary>
        public event EventHandler EventsCountChanged
        {
            add { ucEvents1.EventsCountChanged += value; }
            remove { ucEvents1.EventsCountChanged -= value; }
        }

        /// <summary>
        /// Setup the event view pane according to changes in selection of event logs in the ribbon 
        /// </summary>
        /// <param name="logs"></param>
        public void EventViewChanged(List<string> logs)
        {
            UpdateUiBasedOnSelectedLogs(logs);
            ClearEventCounters(logs);
        }

        private void ClearEventCounters(List<string> logs)
        {
            ucEvents1.ClearCounters(logs);
        }

        private void UpdateUiBasedOnSelectedLogs(List<string> logs)
        {
            // A null or empty list sets the filter to "" and returns before any clause is built.
            if (logs == null || logs.Count == 0)
            {
                ucEvents1.sHiddenFilter = "";
                return;
            }

            // For logs ["Application", "System"] the result is "[Log] match 'Application' Or [Log]
            // match 'System'". The separator goes in only before the second and later clauses.
            var stringBuilder = new System.Text.StringBuilder();
            foreach (string log in logs)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(" Or ");
                }
                stringBuilder.Append($"[Log] match '{log}'");
            }

            ucEvents1.sHiddenFilter = stringBuilder.ToString();
        }

        #region Event Handlers
        /// <summary>
        /// Refresh the events grid
        /// </summary>
        private void tmrRefreshEvents_Tick(object sender, EventArgs e)
        {
            // An exception here is traced and not rethrown, so the timer keeps running and the
            // next tick tries again.
            try
            {
                if (ucEvents1.Visible)
                {
                    // The cache is updated before the grid is redrawn, so the grid shows the fresh
                    // data.
                    ucEvents1.CurrentViewModel.UpdateCache();
                    ucEvents1.RefreshGrid();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during refresh events grid. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        #region Menu event handlers

        private void InvokeMenuOperation(eToolBarMenuOperations op)
        {
            if (ToolBarOperations == null)
                return;

            ToolBarOperations.MenuOperations.InvokeOperation(op);
        }

        private void _checkForNewVersionRibbonBtn_Click(object sender, EventArgs e)
        {
            InvokeMenuOperation(eToolBarMenuOperations.CheckForNewVersion);
        }

        private void _aboutItem_Click(object sender, EventArgs e)
        {
            InvokeMenuOperation(eToolBarMenuOperations.About);
        }

        private void _showHelpRibbonBtn_Click(object sender, EventArgs e)
        {
            InvokeMenuOperation(eToolBarMenuOperations.DownloadUserGuide);
        }
        #endregion

        public void InvokeMonikerOperation(MonikerServiceRequest request)
        {
            // Convert.ToString turns a null Argument into an empty string.
            ucEvents1.LZ.SetMonikerSearch(Convert.ToString(request.Argument));
        }

        internal void EventsView_Activated()
        {
            ucEvents1.LO();

            // The designer sets the interval to 1000 ms, so the first refresh comes about one
            // second after activation.
            tmrRefreshEvents.Enabled = true;
            tmrRefreshEvents.Start(); // Restart the timer
        }

        internal void EventsView_Deactivated()
        {
            ucEvents1.RO();

            // The timer is stopped while the pane is inactive, so no refresh runs until
            // EventsView_Activated is called again.
            tmrRefreshEvents.Stop(); // No need to waste processor and network resources on refreshing a grid that is not visible
            tmrRefreshEvents.Enabled = false;
        }
        #endregion
    }
}
