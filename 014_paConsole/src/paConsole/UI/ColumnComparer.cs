/*
 * Orders ColumnSettingsItem objects by one column, picked by name, either the Visible flag or the
 * Title text, with the direction given by the sort order passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace paConsole.UI
{
    public class ColumnComparer : IComparer<ColumnSettingsItem>
    {
        private SortOrder sortOrder;
        private string memberName = string.Empty;

        public ColumnComparer(String strMemberName,SortOrder sortingOrder)
        {
            memberName = strMemberName;
            sortOrder = sortingOrder;
        }

        /// <summary>
        /// Descending swaps the operands instead of negating the result. For Visible, false sorts
        /// before true in ascending order. Any other member name leaves returnVal at 1.
        /// </summary>
        public int Compare(ColumnSettingsItem col1, ColumnSettingsItem col2)
        {
            int returnVal = 1;
            switch (memberName)
            {
                case "colSelected":
                    if (sortOrder == SortOrder.Ascending)
                        returnVal = col1.Visible.CompareTo(col2.Visible);
                    else
                        returnVal = col2.Visible.CompareTo(col1.Visible);
                    break;

                case "ColumnText":
                    if (sortOrder == SortOrder.Ascending)
                        returnVal = col1.Title.CompareTo(col2.Title);
                    else
                        returnVal = col2.Title.CompareTo(col1.Title);
                    break;
            }
            return returnVal;
        }
    }
}
