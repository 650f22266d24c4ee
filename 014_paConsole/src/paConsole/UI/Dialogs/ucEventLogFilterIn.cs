/*
 * Edits a list of event-log entry filters in a read-only grid. The grid is bound to a sortable
 * binding list of EventLogEntryFilter wrappers. Init wraps each configuration filter and binds the
 * grid. Add and Edit open EventLogFilterAddOrEditDialog, Remove deletes the selected rows, and
 * each change raises the dirty flag, which goes to the DirtyManager once Init has stored it.
 * GetFilterList turns the wrappers back into a configuration collection.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Common;

namespace paConsole.UI.Dialogs
{
    public partial class ucEventLogFilterIn : System.Windows.Forms.UserControl
    {
        
        /// <summary>
        /// Stays null until Init runs, so AddToList, btnDel_Click and GetFilterList all need Init
        /// to have been called first.
        /// </summary>
        CalnoRix.Collections.sxSortableBindingList<EventLogEntryFilter> m_oEventLogEntryFilterCollection;

        DirtyManager m_oDirtyManager;
        private bool m_bIsDirty = false;
        public ucEventLogFilterIn()
        {
            InitializeComponent(); 
        }


        public bool IsDirty
        {
            get
            {
                return m_bIsDirty;
            }
            private set
            {
                if (m_oDirtyManager != null)
                {
                    this.m_oDirtyManager.SetIsDirty(value);
                }
                m_bIsDirty = value;
            }
        }

        public void Init(paEventLogEntryFilter[] collection, DirtyManager oDirtyManager)
        {
            // The old list is emptied before it is replaced, so any grid still bound to it clears.
            // A null collection argument makes the foreach below throw.
            if (m_oEventLogEntryFilterCollection != null)
                m_oEventLogEntryFilterCollection.Clear();

            this.m_oEventLogEntryFilterCollection = new CalnoRix.Collections.sxSortableBindingList<EventLogEntryFilter>();
            foreach (var col in collection)
            {
                m_oEventLogEntryFilterCollection.Add(new EventLogEntryFilter(col));
            }

            // The grid makes its columns from EventLogEntryFilter's public properties when it is
            // bound. If a property is renamed, the name lookups below return null and throw.
            this.dgvRulesList.DataSource = m_oEventLogEntryFilterCollection;
            this.dgvRulesList.Columns["InstanceId"].Visible = false;
            this.dgvRulesList.Columns["EventId"].HeaderText = "Event ID";
            this.dgvRulesList.Columns["LogName"].HeaderText = "Log Name";
            this.dgvRulesList.Columns["EventLevel"].Visible = false;
            this.dgvRulesList.Columns["EventTypeImage"].HeaderText = "Event Type";
            // Reset before the manager is stored, so loading does not notify it.
            IsDirty = false;
            this.m_oDirtyManager = oDirtyManager;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (EventLogFilterAddOrEditDialog oIns = new EventLogFilterAddOrEditDialog())
            {
                oIns.InitAdd();
                // GetFilter is read only when the dialog returns OK, so cancelling adds nothing.
                if (oIns.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    AddToList(oIns.GetFilter());
                }
            }
        }

        internal void AddToList(paEventLogEntryFilter configurationFilter)
        {
            if (configurationFilter != null)
            {
                // Dirty is set before the duplicate check, so adding a filter equal to an existing
                // one still marks the control dirty even though the list does not change.
                this.IsDirty = true;                
                EventLogEntryFilter ELEF = new EventLogEntryFilter(configurationFilter);
                if (!this.FilterAlreadyExists(ELEF))
                {
                    m_oEventLogEntryFilterCollection.Add(ELEF);
                }
            }

        }

        private bool FilterAlreadyExists(EventLogEntryFilter oAdd)
        {

            // Duplicates are judged by EventLogEntryFilter.Equals against every current entry, one
            // by one.
            foreach (EventLogEntryFilter oFilter in m_oEventLogEntryFilterCollection)
            {
                if (oFilter.Equals(oAdd))
                {
                    //Already exists !
                    return true;
                }
            }

            return false;
        }


        private void btnChange_Click(object sender, EventArgs e)
        {
            // When several rows are selected, only the first entry in SelectedRows is edited.
            if (this.dgvRulesList.SelectedRows.Count == 0)
            {
                return;
            }

            EventLogEntryFilter oSel = this.dgvRulesList.SelectedRows[0].DataBoundItem as EventLogEntryFilter;
            if (oSel == null)
            {
                return;
            }


            using (EventLogFilterAddOrEditDialog oIns = new EventLogFilterAddOrEditDialog())
            {
                oIns.InitEdit(oSel.ToConfigurationFilter());
                if (oIns.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Update is applied to the bound object rather than replacing it in the list.
                    // Unlike AddToList, no duplicate check is made here.
                    oSel.Update(new EventLogEntryFilter(oIns.GetFilter()));
                    IsDirty = true;
                }
            }
        }

        public CalnoRix.ZalriVio.Common.paEventLogEntryFilterCollection GetFilterList()
        {
            // A new collection is built on each call, in the binding list's current order, so
            // changing it does not touch the grid.
            CalnoRix.ZalriVio.Common.paEventLogEntryFilterCollection result = new CalnoRix.ZalriVio.Common.paEventLogEntryFilterCollection();

            foreach (EventLogEntryFilter val in m_oEventLogEntryFilterCollection)
            {
                result.Add(val.ToConfigurationFilter());
            }

            return result;
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Every selected row is removed. The flag is set only when a bound item is found, so
            // an empty selection leaves IsDirty as it was.
            foreach (System.Windows.Forms.DataGridViewRow dr in this.dgvRulesList.SelectedRows)
            {
                EventLogEntryFilter ELEFSel = dr.DataBoundItem as EventLogEntryFilter;
                if (ELEFSel != null)
                {
                    m_oEventLogEntryFilterCollection.Remove(ELEFSel);
                    IsDirty = true;
                }
            }
        }
    }
}
