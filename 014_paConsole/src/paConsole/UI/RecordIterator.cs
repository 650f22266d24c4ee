using System;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI
{
    /// <summary>
    /// Steps through grid elements by index, skipping group and caption rows, and selects the
    /// record it lands on.
    /// </summary>
    public class RecordIterator
    {
        private GridGroupingControl grid;
        private int index;
        private ViewModel viewModel;
        public RecordIterator(GridGroupingControl grid, int index, ViewModel viewModel)
        {
            this.grid = grid;
            this.index = index;
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Null when the element at the index is not a record or the view model has no match for
        /// its data.
        /// </summary>
        public paRecord Current => GetRecord(index);

        public bool HasNext => IsValidIndex(index + 1) && GetRecord(index + 1) != null;
        public bool HasPrev => IsValidIndex(index - 1) && GetRecord(index - 1) != null;


        public void MoveNext()
        {
            int moveTo = 1; // try to move to the next record
            Record nextRecord;
            // The adjacent element is tried first; only when it is not a record does the scan
            // start two elements away.
            bool success =
                IsValidIndex(index + 1) && GetRecord(index + 1, out nextRecord) != null ||
                MoveToNextValidRecord(index, out nextRecord, out moveTo);

            if (!success)
                return;
            // moveTo is the distance to the record found, so index always stays on a record
            // element after a successful move.
            index += moveTo;
            // Clearing first keeps exactly one record selected.
            grid.Table.SelectedRecords.Clear();
            grid.Table.SelectedRecords.Add(nextRecord);

        }
        public void MovePrev()
        {
            int moveTo = 1; // try to move to the previous record
            Record nextRecord;
            bool success =
                IsValidIndex(index - 1) && GetRecord(index - 1, out nextRecord) != null ||
                MoveToPrevValidRecord(index, out nextRecord, out moveTo);

            if (!success)
                return;
            index -= moveTo;
            grid.Table.SelectedRecords.Clear();
            grid.Table.SelectedRecords.Add(nextRecord);

        }
        /// <summary>
        /// Returns false, leaving index unchanged, when no record lies at or after currentIndex +
        /// 2.
        /// </summary>
        bool MoveToNextValidRecord(int currentIndex, out Record nextRecord, out int moveTo)
        {
            try
            {
                moveTo = 2;
                nextRecord = null;
                int elementCount = grid.Table.Elements.Count;
                if (currentIndex + 2 >= elementCount)
                    return false;
                for (int i = currentIndex + 2; i < elementCount; i++)
                {
                    if (!IsValidIndex(i))
                        return false;
                    if (GetRecord(i, out nextRecord) != null)
                    {
                        // Example: from index 3 with records found at 6, moveTo is 3.
                        moveTo = i - currentIndex;
                        return true;
                    }
                }
            }
            catch { 
                // On any exception nothing moves and nothing is selected.
                moveTo = 0;
                nextRecord = null;
            }
            return false;
        }

        /// <summary>
        /// Mirrors the forward scan, walking down to index 0.
        /// </summary>
        bool MoveToPrevValidRecord(int currentIndex, out Record nextRecord, out int moveTo)
        {
            try
            {
                moveTo = 2;
                nextRecord = null;
                int elementCount = grid.Table.Elements.Count;
                if (currentIndex - 2 < 0)
                    return false;
                for (int i = currentIndex - 2; i >= 0; i--)
                {
                    if (!IsValidIndex(i))
                        return false;
                    if (GetRecord(i, out nextRecord) != null)
                    {
                        moveTo = currentIndex - i;
                        return true;
                    }
                }
            }
            catch
            {
                moveTo = 0;
                nextRecord = null;
            }
            return false;
        }
        private paRecord GetRecord(int i)
        {
            Record rec = null;
            return GetRecord(i, out rec);
        }
        private paRecord GetRecord(int i, out Record rec)
        {
            try
            {
                rec = null;
                if (i < 0)
                    return null;
                Element elem = null;
                int index = i;
                if (grid.Table.Elements.Count > index)
                {
                    elem = grid.Table.Elements[index];
                }
                // A null element from an index past the end throws here, and the catch turns that
                // into a null result.
                if (elem.IsRecord())
                {
                    rec = elem.GetRecord();
                }
                else
                    return null;
                // rec may be set even when this returns null, so callers test the returned value,
                // not rec.
                return viewModel.GetRecord(elem.GetData());
            }
            catch
            {
                rec = null;
                return null;
            }
        }
        private bool IsValidIndex(int i)
        {
            try
            {
                if (i >= 0 && grid.Table.Elements.Count > i)
                    return true;
            }
            catch (Exception) { }
            return false;
        }
    }
}
