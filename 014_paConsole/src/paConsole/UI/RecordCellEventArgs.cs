using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI
{
    /// <summary>
    /// Information being passed back from flat grid control on a cell click event.
    /// </summary>
    /// <remarks>Check which button is passed in to determine which even was invoked, e.g. left or right button (Or possibly middle in the future)</remarks>
    public class RecordCellEventArgs : EventArgs
    {
        private RecordCellClickEventArgs _recordCellClickEventArgs;
        private List<SuggestedDrillDownEventArgs> _suggestedDrillDowns;
        private List<SuggestedDrillDownEventArgs> _suggestedActions;
        private bool _isShowCounterInfo;

        /// <summary>
        /// The drill-down and action lists default to null, so readers must check for null.
        /// </summary>
        public RecordCellEventArgs(paRecord oRecord, string columnName, bool isShowCounterInfo, List<SuggestedDrillDownEventArgs> suggestedDrillDowns = null, List<SuggestedDrillDownEventArgs> suggestedActions = null)
        {
            // The record and clicked column are wrapped in a RecordCellClickEventArgs, which is
            // exposed as its own property.
            RecordCellClickEventArgs = new RecordCellClickEventArgs(oRecord, columnName);
            SuggestedDrillDowns = suggestedDrillDowns;
            SuggestedActions = suggestedActions;
            IsShowCounterInfo = isShowCounterInfo;
        }

        public RecordCellClickEventArgs RecordCellClickEventArgs
        {
            get { return _recordCellClickEventArgs; }
            set { _recordCellClickEventArgs = value; }
        }

        /// <summary>
        /// Return a list of suggested drill down tables so the record has access to what tables it can support tdrill down in.
        /// </summary>
        public List<SuggestedDrillDownEventArgs> SuggestedDrillDowns
        {
            get { return _suggestedDrillDowns; }
            set { _suggestedDrillDowns = value; }
        }

        /// <summary>
        /// Return a list of suggested actions tables so the record has access to what actions they can have.
        /// Originaly implemented for Disconnected sessions.
        /// </summary>
        public List<SuggestedDrillDownEventArgs> SuggestedActions
        {
            get { return _suggestedActions; }
            set { _suggestedActions = value; }
        }

        /// <summary>
        /// Passed in by the caller to say whether counter information should be shown for the
        /// clicked cell.
        /// </summary>
        public bool IsShowCounterInfo
        {
            get { return _isShowCounterInfo; }
            set { _isShowCounterInfo = value; }
        }
    }
}
