using System;
using System.Drawing;
using System.Windows.Forms;

using CalnoRix.General;

namespace CalnoRix.Controls
{
    public partial class ucCSVColumnSelector : UserControl
    {
        public delegate void dlgWaiting(bool bWaiting);
        public event dlgWaiting evntWaiting;
        public delegate void dlgIndexColumnChanged(int iCurrentValue);
        public event dlgIndexColumnChanged evntIndexColumnChanged;

        private enum ColumnNavigation
        {
            Error = 0,
            Previous = 1,
            Next = 2,
            NotFound = 3
        }

        private bool m_bShowUniqueValuesWarning;
        private bool m_bUseHeaderRow;
        private sxCSVFile m_vFile;
        private int[] m_arrSkipColumns;
        private Image m_imgRedX;
        private Image m_imgGreenV;

        private sxArrayGrid.s_ColumnUniqueRet m_ucur;

        // +++ Get Data +++
        public bool bUseHeaderRow
        {
            get { return m_bUseHeaderRow; }
        }
        public int iIndexColumn
        {
            get { return (Int16)numIndexColumn.Value; }
        }
        // --- Get Data ---


        public ucCSVColumnSelector()
        {
            InitializeComponent();
        }

        // +++ Set External Index Column Value +++
        public void SetIndexColumn(int i)
        {
            numIndexColumn.Value = i;
        }
        public void AddSkipColumn(int iColumn)
        {
            if (m_arrSkipColumns == null)
            {
                m_arrSkipColumns = new int[1];
                m_arrSkipColumns[0] = iColumn;
                sxArrayGrid1.HighlightColumn(iColumn, true, Color.LightGray, m_arrSkipColumns);
            }
            else
            {
                if (sxArrays.ExistInArray(iColumn, m_arrSkipColumns) == true)
                {
                    return;
                }

                Int32 iLastIndex = m_arrSkipColumns.Length;

                Array.Resize<int>(ref m_arrSkipColumns, iLastIndex + 1);
                m_arrSkipColumns[iLastIndex] = iColumn;
                sxArrayGrid1.HighlightColumn(iColumn, true, Color.LightGray, m_arrSkipColumns);
            }
        }
        public void RemoveSkipColumn(int iColumn)
        {
            if (m_arrSkipColumns == null)
            {
                return;
            }

            Int32 iCurrentLength = m_arrSkipColumns.Length;
            Int32 iFoundIndex = -1;
            Int32[] arrNewSkipColumns;
            Int32 iNewIndex;

            for (int i = 0; i < iCurrentLength; i++)
            {
                if (m_arrSkipColumns[i] == iColumn)
                {
                    iFoundIndex = i;
                }
            }

            if (iFoundIndex < 0)
            {
                return;
            }

            if (iCurrentLength < 2)
            {
                m_arrSkipColumns = null;
                return;
            }

            arrNewSkipColumns = new Int32[iCurrentLength - 1];
            iNewIndex = 0;

            for (int i = 0; i < iCurrentLength; i++)
            {
                if (i != iFoundIndex)
                {
                    arrNewSkipColumns[iNewIndex] = m_arrSkipColumns[i];
                    iNewIndex++;
                }
            }

            m_arrSkipColumns = arrNewSkipColumns;
            sxArrayGrid1.HighlightColumn(iColumn, false, Color.White, m_arrSkipColumns);
        }
        public void PlaceSelectedColumn()
        {
            Int32 iColumn = Convert.ToInt16(numIndexColumn.Value - 1);

            if (m_arrSkipColumns != null)
            {
                if (sxArrays.ExistInArray(iColumn, m_arrSkipColumns))
                {
                    Int32 iColumnToSelect = -1;

                    iColumnToSelect = _SearchColumn(ColumnNavigation.Error);

                    if (iColumnToSelect >= 0)
                    {
                        numIndexColumn.Value = iColumnToSelect + 1;
                    }
                }
                else
                {
                    sxArrayGrid1.HighlightColumn(iColumn, false, Color.LightGreen, m_arrSkipColumns);
                }
            }
        }
        // --- Set External Index Column Value ---


        public bool ReloadFile()
        {
            if (m_vFile.Reload() == false)
            {
                return false;
            }

            Init(m_vFile, m_bUseHeaderRow, m_bShowUniqueValuesWarning, m_arrSkipColumns, m_imgRedX, m_imgGreenV);

            return true;
        }


        // +++ Main Init +++
        public void Init(sxCSVFile oFile, bool bUseHeaderRow, bool bShowUniqueValuesWarning,
            int[] arrSkipColumns, Image imgRedX, Image imgGreenV)
        {
            if (oFile == null)
            {
                return;
            }

            m_bShowUniqueValuesWarning = bShowUniqueValuesWarning;
            m_imgGreenV = imgGreenV;
            m_imgRedX = imgRedX;

            if (!m_bShowUniqueValuesWarning)
            {
                pnlUniqueInfo.Hide();
            }

            m_bUseHeaderRow = bUseHeaderRow;
            m_vFile = oFile;

            if (m_vFile.iNOColumns > 0)
            {
                numIndexColumn.Minimum = 1;
                numIndexColumn.Maximum = m_vFile.iNOColumns;
            }
            else
            {
                numIndexColumn.Minimum = 1;
                numIndexColumn.Maximum = 100;
            }

            if (evntWaiting != null)
            {
                evntWaiting(true);
            }

            sxArrayGrid1.Init(m_vFile.arrFile, m_bUseHeaderRow);
            _LoadSkipColumns(arrSkipColumns);

            if (evntWaiting != null)
            {
                evntWaiting(false);
            }

            numIndexColumn_ValueChanged(null, null);

            bool b = numIndexColumn.Focus();
        }
        private void _LoadSkipColumns(Int32[] arrSkipColumns)
        {
            if (arrSkipColumns != null)
            {
                m_arrSkipColumns = arrSkipColumns;
            }
            else
            {
                return;
            }

            foreach (Int32 iColumn in m_arrSkipColumns)
            {
                sxArrayGrid1.HighlightColumn(iColumn, false, Color.LightGray, m_arrSkipColumns);
            }
        }
        // --- Main Init ---


        // +++ Index Column +++
        private void numIndexColumn_ValueChanged(object sender, EventArgs e)
        {
            if (bIndexColumnIsSkippedColumn() == true)
            {
                return;
            }

            Int32 iColumn = (Int32)numIndexColumn.Value - 1;

            if (sxArrayGrid1.Columns.Count == 0)
            {
                return;
            }

            // Raise external index column changed event
            if (evntIndexColumnChanged != null)
            {
                evntIndexColumnChanged(iColumn);
            }

            sxArrayGrid1.FirstDisplayedScrollingColumnIndex = iColumn;

            if (m_bShowUniqueValuesWarning)
            {
                _CheckValuesOfCoumn(iColumn);
            }
            else
            {
                sxArrayGrid1.HighlightColumn(iColumn, true, Color.LightGreen, m_arrSkipColumns);
            }
        }
        private bool bIndexColumnIsSkippedColumn()
        {
            if (m_arrSkipColumns != null)
            {
                if (sxArrays.ExistInArray((Int16)numIndexColumn.Value - 1, m_arrSkipColumns))
                {
                    Int32 iColumnToSelect = -1;
                    Int32 iColumnFound = -1;

                    iColumnToSelect = _SearchColumn(ref iColumnFound);

                    if (iColumnToSelect >= 0)
                    {
                        numIndexColumn.Value = iColumnToSelect + 1;
                    }
                    else if (iColumnFound != -1)
                    {
                        numIndexColumn.Value = iColumnFound + 1;
                    }

                    return true;
                }
            }

            return false;
        }
        private ColumnNavigation _SearchNeighbourColumn(ref Int32 iColumnFound)
        {
            try
            {
                Int32 i = Convert.ToInt16(numIndexColumn.Value - 1);
                Int16 iMax = Convert.ToInt16(numIndexColumn.Maximum - 1);
                Int16 iMin = Convert.ToInt16(numIndexColumn.Minimum - 1);

                // Search Left Column
                if (i != 0)
                {
                    if (sxArrayGrid1.Columns[i - 1].DefaultCellStyle.BackColor == Color.LightGreen)
                    {
                        iColumnFound = i - 1;
                        return ColumnNavigation.Previous;
                    }
                }

                // Search Right Column
                if (i < sxArrayGrid1.Columns.Count - 1)
                {
                    if (sxArrayGrid1.Columns[i + 1].DefaultCellStyle.BackColor == Color.LightGreen)
                    {
                        iColumnFound = i + 1;
                        return ColumnNavigation.Next;
                    }
                }

                return ColumnNavigation.NotFound;
            }
            catch
            {
                return ColumnNavigation.Error;
            }
        }
        private Int32 _SearchColumn(ref Int32 iColumnFound)
        {
            try
            {
                ColumnNavigation e = ColumnNavigation.NotFound;

                e = _SearchNeighbourColumn(ref iColumnFound);
                Int16 i = Convert.ToInt16(numIndexColumn.Value - 1);
                Int32 iLeft = -1;
                Int32 iRight = -1;

                if (e != ColumnNavigation.Previous)
                {
                    for (Int32 j = i - 1; j >= 0; j--)
                    {
                        if (sxArrayGrid1.Columns[j].DefaultCellStyle.BackColor == Color.White)
                        {
                            iLeft = j;
                            break;
                        }
                    }
                }

                if (e != ColumnNavigation.Next)
                {
                    for (Int32 j = i + 1; j < sxArrayGrid1.Columns.Count; j++)
                    {
                        if (sxArrayGrid1.Columns[j].DefaultCellStyle.BackColor == Color.White)
                        {
                            iRight = j;
                            break;
                        }
                    }
                }

                // Previous column was selected, get right column
                if (e == ColumnNavigation.Previous)
                {
                    return iRight;
                }
                // Next column was selected, get left column
                else if (e == ColumnNavigation.Next)
                {
                    return iLeft;
                }

                // None found
                return _SelectNearest(iLeft, iRight, i);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        private Int32 _SearchColumn(ColumnNavigation e)
        {
            try
            {
                Int16 i = Convert.ToInt16(numIndexColumn.Value - 1);
                Int32 iLeft = -1;
                Int32 iRight = -1;

                if (e != ColumnNavigation.Previous)
                {
                    for (Int32 j = i - 1; j >= 0; j--)
                    {
                        Color c = sxArrayGrid1.Columns[j].DefaultCellStyle.BackColor;
                        if ((c == Color.White) || (c.IsEmpty))
                        {
                            iLeft = j;
                            break;
                        }
                    }
                }

                if (e != ColumnNavigation.Next)
                {
                    for (Int32 j = i + 1; j < sxArrayGrid1.Columns.Count; j++)
                    {
                        Color c = sxArrayGrid1.Columns[j].DefaultCellStyle.BackColor;
                        if ((c == Color.White) || (c.IsEmpty))
                        {
                            iRight = j;
                            break;
                        }
                    }
                }

                // Previous column was selected, get right column
                if (e == ColumnNavigation.Previous)
                {
                    return iRight;
                }
                // Next column was selected, get left column
                else if (e == ColumnNavigation.Next)
                {
                    return iLeft;
                }

                // None found
                return _SelectNearest(iLeft, iRight, i);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        private Int32 _SelectNearest(Int32 iLeft, Int32 iRight, Int32 iCurrent)
        {
            if (iLeft == -1)
            {
                return iRight;
    
            }
            if (iRight == -1)
            {
                return iLeft;
            }

            if (Math.Abs(iCurrent - iLeft) < Math.Abs(iRight - iCurrent))
            {
                return iLeft;
            }
            else
            {
                return iRight;
            }
        }

        private void _CheckValuesOfCoumn(Int32 iColumn)
        {
            m_ucur = new sxArrayGrid.s_ColumnUniqueRet();

            if (m_bShowUniqueValuesWarning == true)
            {
                m_ucur.bUnique = true;
            }

            m_ucur.sValue = "";
            m_ucur.iIndex = -1;

            if (m_bShowUniqueValuesWarning == true)
            {
                m_ucur = sxArrayGrid1.IsColumnValuesUnique(iColumn);

                if (m_ucur.bError == true)
                {
                    DialogResult dlg = MessageBox.Show("Error verifying index column.\n" + sxArrayGrid1.sLastError,
                        "Index Column Selector", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if (m_ucur.bUnique == true)
            {
                sxArrayGrid1.HighlightColumn(iColumn, true, Color.LightGreen, m_arrSkipColumns);
                lblUniqueValues.Text = "Column contains unique values only.";
                pictureBox1.Image = m_imgGreenV;
                pnlRestore.Width = 0;
            }
            else
            {
                sxArrayGrid1.HighlightColumn(iColumn, true, Color.Red, m_arrSkipColumns);

                lblUniqueValues.Text = "Warning! Column contains at least one duplicate value. Value '" + 
                    m_ucur.sValue + "' in row '" + m_ucur.iIndex.ToString() +
                    "' exists more than once. It is recommended to remove duplicate values from index column and retry.";

                pictureBox1.Image = m_imgRedX;
                pnlRestore.Width = 82;

                sxArrayGrid1.Rows[m_ucur.iIndex].Cells[iColumn].Selected = true;
            }
        }
        // --- Index Column ---

        #region IndexColumnRedX
        private void btnReload_Click(object sender, EventArgs e)
        {
            try
            {
                Boolean b = ReloadFile();
            }
            catch (Exception eSerious)
            {
                MessageBox.Show(eSerious.Message);
            }
        }

        private void lblUniqueValues_MouseEnter(object sender, EventArgs e)
        {
            if (!m_bShowUniqueValuesWarning)
            {
                return;
            }

            if (pictureBox1.Image != m_imgRedX)
            {
                return;
            }

            lblUniqueValues.Font = new Font(lblUniqueValues.Font, FontStyle.Underline);
        }
        private void lblUniqueValues_MouseLeave(object sender, EventArgs e)
        {
            if (!m_bShowUniqueValuesWarning)
            {
                return;
            }

            if (pictureBox1.Image != m_imgRedX)
            {
                return;
            }

            lblUniqueValues.Font = new Font(lblUniqueValues.Font, FontStyle.Regular);
        }
        private void lblUniqueValues_Click(object sender, EventArgs e)
        {
            if (!m_bShowUniqueValuesWarning)
            {
                return;
            }

            if (pictureBox1.Image != m_imgRedX)
            {
                return;
            }

            try
            {
                if (m_ucur.bUnique == false)
                {
                    Int32 iIndex = m_ucur.bSecond ? m_ucur.iIndex : m_ucur.iSecondIndex;

                    sxArrayGrid1.Rows[iIndex].Cells[0].Selected = true;
                    sxArrayGrid1.FirstDisplayedCell = sxArrayGrid1.Rows[iIndex].Cells[0];

                    lblUniqueValues.Text = "Warning! Column contains at least one duplicate value. Value '" + 
                        m_ucur.sValue + "' in row '" + iIndex.ToString() +
                        "' exists more than once. It is recommended to remove duplicate values from index column and retry.";

                    m_ucur.bSecond = !m_ucur.bSecond;
                }
            }
            catch
            {
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }
        #endregion

    }
}
