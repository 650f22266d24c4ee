/*
 * Shows the frequent-event filtering settings and a grid of the frequent events that exceeded
 * their limit, and lets the user turn one of those events into a filter rule. Init copies three
 * settings from the engine's private configuration into the controls, then loads the exceeded
 * event groups into a sortable list bound to the grid. Any later change to a control marks the
 * control dirty, and the flag is passed to the shared DirtyManager once Init has supplied it. The
 * filter button in a row opens a dialog prefilled from that row and raises FilterEntryAdded with
 * the rule the dialog returns. Callers read the current control values through the public getters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Common;

namespace paConsole.UI.EventLog
{
    public partial class ucFrequestEventsFilter : UserControl
    { 
        /// <summary>
        /// Stays null until Init runs, so before that IsDirty only changes the local flag.
        /// </summary>
        private Dialogs.DirtyManager m_odirtyManager = null;
        private bool m_isDirty;
        private ZalriVioUIManager m_manager;

        /// <summary>
        /// Bound to the grid in the constructor, so each item added here appears as a grid row.
        /// </summary>
        private sxSortableBindingList<GWE> m_list = new sxSortableBindingList<GWE>();


        #region C'tor
        public ucFrequestEventsFilter()
        {
            InitializeComponent();

            frequentGrid.DataSource = m_list;
            IsDirty = false;
        }
        #endregion

        #region Properties

        public bool IsDirty
        {
            get { return m_isDirty; }
            private set 
            {
                if(m_odirtyManager != null)
                    m_odirtyManager.SetIsDirty(value);
                m_isDirty = value; 
            }
        }

        /// <summary>
        /// Only valid after Init has stored a non-null manager, since it dereferences m_manager.
        /// </summary>
        private EventLogFilter CurrentSettigns
        {
            get { return m_manager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter; }
        }

        public bool UseSmartFilteringIsCheck
        {
            get { return ckbUseSmartFiltering.Checked; }
            private set { }
        }

        public bool DisableShowNotificationFilterCheck
        {
            get { return ckbNotificationFiltering.Checked; }
            private set { }
        }

        public int SmartFilterQuataValue
        {
            get { return numSmartFilterQuata.Value; }
            private set { }
        }
        #endregion


        #region Public Methods
        public void Init(ZalriVioUIManager manager, Dialogs.DirtyManager oDirtyManager)
        {
            // A null manager leaves the controls at their designer defaults and the grid empty.
            if (manager == null)
                return;

            m_manager = manager;

            // Setting Checked and Value here can fire the change handlers, which set IsDirty to
            // true; the reset below undoes that, and the dirty manager is attached only
            // afterwards, so loading never reaches it.
            ckbNotificationFiltering.Enabled = ckbUseSmartFiltering.Checked = CurrentSettigns.SmartEventFiltering;
            ckbNotificationFiltering.Checked = CurrentSettigns.DisableShowNotificationFilter;
            numSmartFilterQuata.Value = CurrentSettigns.SmartEventFilteringQueta;
            IsDirty = false;

            m_odirtyManager = oDirtyManager;
            // Each exceeded group becomes one row; the event id and entry type become strings for
            // display and for the filter fields, and the group itself is kept in oGroup.
            IList<CalnoRix.ZalriVio.Client.Records.EventLogEntryGroup> alist = manager.Engine.GetProvider<CalnoRix.ZalriVio.Client.AgentsManagement.IEventLogController>().GetExceededFrequentEvents();
            foreach (CalnoRix.ZalriVio.Client.Records.EventLogEntryGroup o in alist)
            {
                GWE gwe = new GWE()
                {
                    Log = o.sLogName,
                    Source = o.Source,
                    EventId = o.EventID.ToString(),
                    ErrorLevel = o.EntryType.ToString(),
                    oGroup = o
                };

                m_list.Add(gwe);
            }
        }
        #endregion

        private void frequentGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the column header was clicked.
            if(e.RowIndex < 0)
                return;

            // Only the button column reacts; clicks on text cells are ignored.
            if (frequentGrid.Columns[e.ColumnIndex] == colFilter)
            {
                var row = frequentGrid.Rows[e.RowIndex];
                FilterEntryClicked(row.DataBoundItem as GWE);
            }
        }

        private void FilterEntryClicked(GWE gwe)
        {
            // Rows with no bound item or no source group do nothing.
            if (gwe == null || gwe.oGroup == null)
                return;

            paEventLogEntryFilter filtere = new paEventLogEntryFilter()
            {
                LogName = gwe.Log,
                Source = gwe.Source,
                EventId = gwe.EventId,
                EventLevel = gwe.ErrorLevel
            };

            // The event is raised only when the dialog returns OK and yields a non-null filter;
            // the dialog is disposed either way.
            using (paConsole.UI.Dialogs.EventLogFilterAddOrEditDialog dlg = new Dialogs.EventLogFilterAddOrEditDialog())
            {
                if (dlg.ShowAddFrequestEventDialog(filtere) == DialogResult.OK)
                {
                    paEventLogEntryFilter filterEntrmy = dlg.GetFilter();
                    if (filterEntrmy != null)
                        onFilterEntryAdded(filterEntrmy);
                }
            }
        }


        #region Public Methods

        private void numSmartFilterQuata_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        public event EventHandler<EventLogFilterEventArgs> FilterEntryAdded;
        private void onFilterEntryAdded(paEventLogEntryFilter filter)
        {
            if (FilterEntryAdded != null)
                FilterEntryAdded(this, new EventLogFilterEventArgs() { FilterRule = filter });
        }


        #endregion

        private void frequentGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Overwrites the tooltip of every filter-button cell each time it is formatted.
            if(e.ColumnIndex == frequentGrid.Columns["colFilter"].Index)
                frequentGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Add to filter.";
        }

        private void ckbUseSmartFiltering_CheckedChanged(object sender, EventArgs e)
        {
            // The notification option can be changed only while automatic filtering is on; when
            // disabled it keeps its checked state.
            ckbNotificationFiltering.Enabled = UseSmartFilteringIsCheck;
            IsDirty = true;
        }

        private void ckbShowFilterNotification_CheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }
        #region Nested Classes

        /// <summary>
        /// One grid row: display strings for the bound columns plus the event group they were built
        /// from.
        /// </summary>
        class GWE
        {
            #region Private Members

            private string m_sLog;
            private string m_sSource;
            private string m_sEventId;
            private string m_sErrorLevel;

            #endregion

            public CalnoRix.ZalriVio.Client.Records.EventLogEntryGroup oGroup;

            #region Public Properties
            public string Log
            {
                get { return m_sLog; }
                set { m_sLog = value; }
            }

            public string Source
            {
                get { return m_sSource; }
                set { m_sSource = value; }
            }

            public string EventId
            {
                get { return m_sEventId; }
                set { m_sEventId = value; }
            }

            public string ErrorLevel
            {
                get { return m_sErrorLevel; }
                set { m_sErrorLevel = value; }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Clears the dirty flag, including in the dirty manager, without changing any control
        /// values.
        /// </summary>
        internal void OnResetSettings()
        {
            IsDirty = false;
        }
    }
}
