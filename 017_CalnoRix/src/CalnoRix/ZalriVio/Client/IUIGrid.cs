/*
 * Contract for a record grid in the Windows Forms client. It binds to a ViewModel through
 * InitViewModel, either as a main or secondary model or with a TableDisplay, and exposes
 * filtering, grouping, row height, sorting, cell borders and column visibility. Selection events
 * can be suspended and later re-enabled, with a flag on re-enable concerning the selection change
 * event. Separate methods drop filtered or deleted records from the selection.
 */
namespace CalnoRix.ZalriVio.Client
{
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Presets;
using System;
    using System.Collections.Generic;
using System.Windows.Forms;

    public interface IUIGrid
    {
        string sHiddenFilter { get; set; }
        string TableName { get; }
        bool AllowGrouping { get; set; }
        eEntityType EntityType { get; }
        bool Visible { get; }
        int RecordRowHeight { get; set; }
        void Export();
        void RefreshGrid();
        void SuspendSelectionEvents();
        void EnableSelectionEvents(bool fireSelectionChanged);
        void ShowRecord(paRecord record);
        void ClearFilteredRecordsFromSelection();
        void ClearSelection();
        void ClearDeletedRecordsFromSelection(IEnumerable<paRecord> toUnSelect);
        /// <summary>
        /// ShouldUpdate defaults to false, so a caller that omits it gets the non-updating path.
        /// </summary>
        void InvalidateTableDescriptor(TableLayoutDescriptor tableRepository, bool ShouldUpdate = false);
        List<ColumnLayoutDescriptor> GetColumnsVisibility();
        void SetContextualSortColum(global::ZalriVio.Common.Enums.SortedType sotredType, string colName);
        void ResetBordersToDefault();
        void SetGridCellBorders(string colName);
        event EventHandler<RecordDoubleClickEventArgs> RecordDoubleClick;
        event EventHandler SelectedRowsChanged;
        ModelView.ViewModels.ViewModel CurrentViewModel { get; }
        /// <summary>
        /// Default parameter values are compiled into each call site, so a caller through this
        /// interface gets isMainViewModel true when it omits the argument, whatever default an
        /// implementation declares.
        /// </summary>
        void InitViewModel(ModelView.ViewModels.ViewModel model, bool isMainViewModel = true);
        void InitViewModel(ModelView.ViewModels.ViewModel model, TableDisplay tableDisplay);
        TableDisplay GetTableDisplayInfo();

    }
}
