using System;
using System.ComponentModel;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// One row of the shutdown progress dialog: the grid is bound to a list of these, and its
    /// columns are generated from the property names (the dialog hides RecordGuid, RecordId and
    /// ActionId by those names). Status and Description change while the row is shown, so they
    /// raise PropertyChanged for the bound grid to redraw the row.
    /// </summary>
    public class PsShutdownItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
            }
        }

        public string Machine { get; set; }

        public shutdownOperation Operation { get; set; }

        private PsShutdownStatus m_status;
        public PsShutdownStatus Status
        {
            get { return m_status; }
            set
            {
                m_status = value;
                OnPropertyChanged("Status");
            }
        }

        private string m_description;
        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                OnPropertyChanged("Description");
            }
        }

        public string ActionId { get; set; }

        public int RecordId { get; set; }

        public Guid RecordGuid { get; set; }

        /// <summary>
        /// Set while an abort sent for this row is pending; not a grid column.
        /// </summary>
        [Browsable(false)]
        public bool IsAborting { get; set; }

        /// <summary>
        /// Set when the abort failed, or the machine went down while the abort was pending; not a
        /// grid column.
        /// </summary>
        [Browsable(false)]
        public bool FailedAborting { get; set; }
    }
}
