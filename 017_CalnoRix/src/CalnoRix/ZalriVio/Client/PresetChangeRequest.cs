using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Represent a request to change preset.
    /// </summary>
    public class PresetChangeRequest
    {
        private string _TableName;
        private string _PresetName;
        /// <summary>
        /// Starts null; callers must assign a list before it is read.
        /// </summary>
        private List<ColumnLayoutDescriptor> _VisibleCols;
        /// <summary>
        /// Defaults to false, so the change event fires unless a caller opts out.
        /// </summary>
        private bool _DontFireChanged = false;

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public PresetChangeRequest()
        { }

        /// <summary>
        /// Gets or sets the table name.
        /// </summary>
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        /// <summary>
        /// Gets or sets the preset name.
        /// </summary>
        public string PresetName
        {
            get { return _PresetName; }
            set { _PresetName = value; }
        }

        /// <summary>
        /// Gets or sets the visible columns.
        /// </summary>
        public List<ColumnLayoutDescriptor> VisibleCols
        {
            get { return _VisibleCols; }
            set { _VisibleCols = value; }
        }

        /// <summary>
        /// Gets or sets value indicating should we fire the changed event.
        /// </summary>
        public bool DontFireChanged
        {
            get { return _DontFireChanged; }
            set { _DontFireChanged = value; }
        }
    }
}
