/*
 * Shows a two-dimensional string array in a grid. Init stores the array and its sizes, then calls
 * DrawArray, which rebuilds every column and row from that stored array. Row 0 of the array always
 * supplies the column names and header texts. When the header-row flag is set, row 0 is left out
 * of the data rows, so grid row k shows array row k + 1. SetUseHeaderRow redraws with a new flag,
 * and ClearGrid drops the array so a later redraw shows nothing. IsColumnValuesUnique looks for a
 * repeated value in one column, then selects and scrolls to its first occurrence, reporting
 * failures through sLastError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using CalnoRix.General;
using System.Drawing;

namespace CalnoRix.Controls
{
    // Displays A String In Array Form In New Grid - Extends Devcomponents Grid
    public class sxArrayGrid : DataGridViewX
    {
        /// <summary>
        /// Result of IsColumnValuesUnique; the other fields only carry a result when bError is
        /// false.
        /// </summary>
        public struct s_ColumnUniqueRet
        {
            public Boolean bError;

            /// <summary>
            /// A fresh struct leaves this false, so it also reads false after an error; check
            /// bError first.
            /// </summary>
            public Boolean bUnique;
            public String sValue;
            /// <summary>
            /// Data-row index of the first occurrence of sValue, with the header row excluded, so
            /// it is also the grid row index.
            /// </summary>
            public Int32 iIndex;
            /// <summary>
            /// Data-row index at which the repeat of sValue was found.
            /// </summary>
            public Int32 iSecondIndex;
            public Boolean bSecond;
        }

        /// <summary>
        /// Indexed [row, column]; row 0 is also the source of the column headers.
        /// </summary>
        private String[,] m_arrLogicalTable;
        private Boolean m_bUseHeaderRow;
        private Int32 m_iCols;
        private Int32 m_iRows;
        /// <summary>
        /// Set only by the failure paths of IsColumnValuesUnique and never cleared on success, so
        /// it can describe an earlier call.
        /// </summary>
        private String m_sLastError;


        public sxArrayGrid ()
        {
            this.RowHeadersVisible = false;
        }

        public void DrawArray ()
        {
            //1. Use Header Row - Refresh Grid
            this.Columns.Clear();
            this.Rows.Clear();
            this.Columns.Clear();
            this.ColumnHeadersVisible = m_bUseHeaderRow;

            Int32 iInd;

            // A null array, after ClearGrid or Init(null, ...), leaves the grid empty with only
            // the header visibility updated.
            if (m_arrLogicalTable == null)
            {
                return;
            }

            //2. Draw Header Row If Allowed
            for (int i = 0; i < m_iCols; ++i)
            {
                // Column names come from array row 0 whatever the header flag is; with the flag
                // off, that row also appears as the first data row.
                iInd = this.Columns.Add(m_arrLogicalTable[0, i], m_arrLogicalTable[0, i]);
            }

            //3. Draw All Other Rows
            // Remove Header Row From Display
            Int32 iStart = 0;
            // Example: a 4x3 array with the header flag set gives 3 grid rows showing array rows 1
            // to 3.
            if (m_bUseHeaderRow)
            {
                iStart = 1;
            }

            if (m_iRows - iStart > 0)
            {
                // Adds all data rows in one call, then fills them by position.
                iInd = this.Rows.Add(m_iRows - iStart);
                for (Int32 i = iStart; i < m_iRows; ++i)
                {
                    // Labels each row with its array row index, so with a header row the first
                    // grid row reads 1; the constructor hides row headers.
                    this.Rows[i - iStart].HeaderCell.Value = i.ToString();
                    for (Int32 j = 0; j < m_iCols; ++j)
                    {
                        this.Rows[i - iStart].Cells[j].Value = m_arrLogicalTable[i, j];
                    }
                }
            }

            //4. Fit All To Cols To Data
            for (Int32 i = 0; i < m_iCols; ++i)
            {
                this.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
        }
        public void Init(String[,] arr, Boolean bUseHeaderRow)
        {
            m_arrLogicalTable = arr;
            m_bUseHeaderRow = bUseHeaderRow;

            // 1. Init Array Sizes
            if (m_arrLogicalTable != null)
            {
                // GetUpperBound returns the last index, hence + 1: a String[3,4] gives 4 columns
                // and 3 rows, header row included.
                m_iCols = m_arrLogicalTable.GetUpperBound(1) + 1;
                m_iRows = m_arrLogicalTable.GetUpperBound(0) + 1;
            }
            else
            {
                m_iCols = 0;
                m_iRows = 0;
            }
            
            // 2. Draw Array
            DrawArray();
        }

        // Hilights Specific Column - Checkbox To Unhilight Others
        // @arrIgnoredColumns - Sometimes we don't want to unhighlight specific columns
        public void HighlightColumn (Int32 iCol, Boolean bDeHighlightOthers, Color oColor, Int32[] arrIgnoredColumns)
        {
            try
            {
                // An out-of-range iCol throws here and the empty catch swallows it, so no column
                // is recolored.
                this.Columns[iCol].DefaultCellStyle.BackColor = oColor;

                if (bDeHighlightOthers)
                {
                    foreach (DataGridViewColumn o in this.Columns)
                    {
                        if (o.Index != iCol)
                        {
                            if (arrIgnoredColumns != null)
                            {
                                // Columns listed in arrIgnoredColumns keep whatever color they
                                // have.
                                if (sxArrays.ExistInArray(o.Index, arrIgnoredColumns))
                                {
                                    continue;
                                }
                            }
                            o.DefaultCellStyle.BackColor = Color.White;
                        }
                    }
                }
            }
            catch { }
        }

        // Checks uniqueness of a specified column
        public s_ColumnUniqueRet IsColumnValuesUnique (Int32 iCol)
        {
            s_ColumnUniqueRet oRet = new s_ColumnUniqueRet();

            // 1. Array Is Initialized
            if (m_arrLogicalTable == null)
            {
                oRet.bError = true;
                m_sLastError = "Unable to check uniqueness. Array is not initialized.";
                return oRet;
            }
            // 2. Specified Index Exists
            if (iCol >= m_iCols)
            {
                // Indexes at or beyond nCols are refused before the array is read.
                oRet.bError = true;
                m_sLastError = "Unable to check uniqueness. The specified index is out of bounds.";
                return oRet;
            }
            
            // 3. Get Column Values As String
            String[] arrValues = sxArrays.GetSingleColumn(m_arrLogicalTable, iCol);

            // 4. Check Uniqueness
            Int32 iIndex = 0;
            // Drops the first value, the header text, once when the header flag is set.
            Boolean bIgnoreFirst = false;
            // Maps each value's text to the data-row index where it was first seen.
            Dictionary<String, Int32> dicChecked = new Dictionary<string, int>();
            foreach (Object o in arrValues)
            {
                // Example with the header flag: values Name, a, b, a give a at 0 and b at 1, then
                // a again at 2, so iIndex 0 and iSecondIndex 2.
                if (m_bUseHeaderRow)
                {
                    if (!bIgnoreFirst)
                    {
                        bIgnoreFirst = true;
                        continue;
                    }
                }

                // Non Unique In Uniqueness Map
                if (dicChecked.ContainsKey(o.ToString()))
                {
                    oRet.bUnique = false;
                    oRet.sValue = o.ToString();
                    oRet.iIndex = dicChecked[o.ToString()];
                    oRet.iSecondIndex = iIndex;
                    oRet.bSecond = false;

                    // 1. Scroll To Current Cell
                    foreach (DataGridViewCell oCell in this.SelectedCells)
                    {
                        oCell.Selected = false;
                    }
                    // iIndex counts data rows only, so it addresses the matching grid row
                    // directly.
                    this.Rows[oRet.iIndex].Cells[iCol].Selected = true;
                    this.FirstDisplayedCell = this.Rows[oRet.iIndex].Cells[iCol];
                    return oRet;
                }

                // Mark Visited
                dicChecked.Add(o.ToString(), iIndex);

                // Incremented only for data values, never for the skipped header.
                ++iIndex;
            }

            // Reached when the column has no data values or no repeated value.
            oRet.bUnique = true;
            return oRet;
        }

        public void ClearGrid ()
        {
            // The header flag is kept, so a later SetUseHeaderRow still applies to the next Init.
            m_arrLogicalTable = null;
            m_iCols = 0;
            m_iRows = 0;
            this.Rows.Clear();
            this.Columns.Clear();
        }

        /// <summary>
        /// Counts come from the stored array, so the header row is included in nRows.
        /// </summary>
        public Int32 nCols
        {
            get
            {
                return m_iCols;
            }
        }
        public Int32 nRows
        {
            get
            {
                return m_iRows;
            }
        }
        public Boolean bUseHeaderRow
        {
            get
            {
                return m_bUseHeaderRow;
            }
        }

        /// <summary>
        /// Redraws from the stored array right away, moving row 0 between header and data.
        /// </summary>
        public void SetUseHeaderRow(Boolean bUseHeaderRow)
        {
            m_bUseHeaderRow  = bUseHeaderRow;
            DrawArray();
        }

        public String sLastError
        {
            get
            {
                return m_sLastError;
            }
        }
    }
}
