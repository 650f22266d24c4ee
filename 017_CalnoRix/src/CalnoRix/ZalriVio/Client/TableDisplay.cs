using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Saved view state of a table: scroll position and selected records, so a view can be put back
    /// as it was.
    /// </summary>
    public class TableDisplay
    {
        private int _scrollPosition;
        /// <summary>
        /// Stays null until it is set; the constructor creates no list.
        /// </summary>
        private List<RecordIdentity> _selectedIdentities;

        public TableDisplay()
        {

        }

        public int ScrollPosition
        {
            get { return _scrollPosition; }
            set { _scrollPosition = value; }
        }

        public List<RecordIdentity> SelectedIdentities
        {
            get { return _selectedIdentities; }
            set { _selectedIdentities = value; }
        }
    }
}
