/*
 * Static helpers that search, filter, compare and join string, int and object arrays, and pull
 * single columns out of two-dimensional string tables. The filtered column extractor and the
 * match-percentage routine reuse the ExistInArray and GetFirstIndexOf searches, and the List
 * joiner hands off to its ReadOnlyCollection overload. The descending comparers at the end swap
 * the operands of CompareTo to invert sort order. No state is kept between calls; only the ref
 * parameters let a method grow or reorder the caller's array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using CalnoRix.General;

using CalnoRix.General.Comparers;

namespace CalnoRix.General
{
    public class sxArrays
    {
        /// <summary>
        /// Copies the strings in order, optionally lowercasing or uppercasing each with the current
        /// culture; a case value outside the three enum members adds nothing, so the list comes
        /// back empty.
        /// </summary>
        public static List<string> GetStringListFromArray(string[] arr, e_MakeCase eCase)
        {
            List<string> lst = new List<string>();

            foreach (string s in arr)
            {
                switch (eCase)
                {
                    case e_MakeCase.NONE:
                        lst.Add(s);
                        break;
                    case e_MakeCase.MAKE_LOWER:
                        lst.Add(s.ToLower());
                        break;
                    case e_MakeCase.MAKE_UPPER:
                        lst.Add(s.ToUpper());
                        break;
                }
            }

            return lst;
        }
        /// <summary>
        /// Selects the case conversion applied by GetStringListFromArray.
        /// </summary>
        public enum e_MakeCase
        {
            NONE = 0,
            MAKE_LOWER = 1,
            MAKE_UPPER = 2
        }

        public static bool ExistInArray(int iValue, int[] arr)
        {
            foreach (int i in arr)
            {
                if (iValue == i)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Ordinal, case-sensitive match through string ==, so a null sValue matches a null
        /// element.
        /// </summary>
        public static bool ExistInArray(string sValue, string[] arr)
        {
            foreach (string s in arr)
            {
                if (sValue == s)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// In case-insensitive mode a null sValue never matches, not even a null element, while
        /// case-sensitive mode lets null match null; a null array yields false.
        /// </summary>
        public static bool ExistInArray(string sValue, string[] arr, bool bCaseInSensitive)
        {
            if (arr == null)
                return false;
            foreach (string s in arr)
            {
                if (bCaseInSensitive)
                {
                    if (sValue != null)
                    {
                        if (sValue.ToLower() == s.ToLower())
                            return true;
                    }
                }
                else
                {
                    if (sValue == s)
                        return true;
                }
            }

            return false;
        }
        public static string[] GetSingleColumn(string[,] arr, int iColIndex)
        {
            if (arr == null)
                return null;

            // GetUpperBound(0)+1 is the row count: for a 3x2 table iMax is 3 and the result holds
            // column iColIndex of rows 0..2, nulls included.
            int iMax = arr.GetUpperBound(0) + 1;
            string[] retVal = new string[iMax];

            for (int i = 0; i < iMax; i++)
            {
                retVal[i] = arr[i, iColIndex];
            }

            return retVal;
        }
        public static List<string> GetSingleColumnList(string[,] arr, int iColIndex)
        {
            if (arr == null)
                return null;

            int iMax = arr.GetUpperBound(0) + 1;
            List<string> retVal = new List<string>();

            for (int i = 0; i < iMax; i++)
            {
                retVal.Add(arr[i, iColIndex]);
            }

            return retVal;
        }
        public static List<string> GetSingleColumnList(string[,] arr, int iColIndex, bool bDoNotAddEmptyStrings, bool bAddOnlyOnce)
        {
            if (arr == null)
                return null;

            int iMax = arr.GetUpperBound(0) + 1;
            List<string> retVal = new List<string>();

            for (int i = 0; i < iMax; i++)
            {
                // Null and empty cells are dropped before the duplicate check, so they never reach
                // the Contains test.
                if (bDoNotAddEmptyStrings == true && String.IsNullOrEmpty(arr[i, iColIndex]))
                    continue;

                // Contains uses the list's default string equality, so duplicates are detected
                // case-sensitively and the first occurrence is the one kept.
                if (bAddOnlyOnce == true && retVal.Contains(arr[i, iColIndex]))
                    continue;

                retVal.Add(arr[i, iColIndex]);
            }

            return retVal;
        }
        public static List<string> GetSingleColumnList(string[,] arr, int iColIndex, bool bDoNotAddEmptyStrings, bool bAddOnlyOnce, int iMinDigits)
        {
            if (arr == null)
                return null;

            int iMax = arr.GetUpperBound(0) + 1;
            List<string> retVal = new List<string>();
            string new_item = "";
            for (int i = 0; i < iMax; i++)
            {
                if (bDoNotAddEmptyStrings == true && String.IsNullOrEmpty(arr[i, iColIndex]))
                    continue;

                if (bAddOnlyOnce == true && retVal.Contains(arr[i, iColIndex]))
                    continue;

                new_item = arr[i, iColIndex];

                // Left-pads with zeros up to iMinDigits characters: "42" with iMinDigits 5 becomes
                // "00042"; longer values and an iMinDigits of 0 or less leave the item as it is.
                if (new_item.Length < iMinDigits)
                {
                    new_item = new string('0', iMinDigits - new_item.Length) + new_item;
                }

                retVal.Add(new_item);
            }

            return retVal;
        }
        /// <summary>
        /// Returns the whole column unchanged, and filtering only records row indexes in
        /// arrIgnoreValues, which must not be null. A row is flagged when a non-empty
        /// arrIncludeOnly lacks the cell or when lstFilter contains it. Example: column {a,b,c},
        /// lstFilter {b}, arrIgnoreValues {} returns {a,b,c} and leaves arrIgnoreValues as {1}.
        /// </summary>
        public static string[] GetSingleColumn(string[,] arr, int iColIndex, List<string> lstFilter, string[] arrIncludeOnly, ref int[] arrIgnoreValues)
        {
            int iMax = arr.GetUpperBound(0) + 1;
            string[] retVal = new string[iMax];

            for (int i = 0; i < iMax; i++)
            {
                bool bFilter = false;
                retVal[i] = arr[i, iColIndex];
                if (arrIncludeOnly != null)
                {
                    // An empty include list has an upper bound of -1, which turns the include-only
                    // test off instead of flagging every row.
                    if (arrIncludeOnly.GetUpperBound(0) >= 0)
                    {
                        if (ExistInArray(arr[i, iColIndex], arrIncludeOnly) == false)
                        {
                            bFilter = true;
                        }
                    }
                }

                if (lstFilter != null)
                {
                    if (lstFilter.Count >= 0)
                    {
                        if (lstFilter.Contains(arr[i, iColIndex]) == true)
                        {
                            bFilter = true;
                        }
                    }
                }

                if (bFilter == true)
                {
                    // Rows already recorded are not flagged again, so each index is stored once.
                    if (ExistInArray(i, arrIgnoreValues) == true)
                    {
                        bFilter = false;
                    }
                }

                if (bFilter == true)
                {
                    // GetUpperBound(0)+2 is the old length plus one; the new last slot takes the
                    // row index, and the sort keeps the indexes ascending.
                    Array.Resize(ref arrIgnoreValues, arrIgnoreValues.GetUpperBound(0) + 2);
                    arrIgnoreValues[arrIgnoreValues.GetUpperBound(0)] = i;
                    Array.Sort<int>(arrIgnoreValues);
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Splits on line feeds only, so text with CRLF line endings keeps a carriage return at the
        /// end of each piece; null or empty input returns null rather than an empty array.
        /// </summary>
        public static object[] ConvertString2Array(string s)
        {
            if (s == null)
                return null;
            if (s == "")
                return null;

            object[] arr = s.Split('\n');

            return arr;
        }
        /// <summary>
        /// Joins with ';' and writes null elements as empty text, then cuts off the trailing
        /// separator. A null or empty array returns null, because retVal only becomes non-null once
        /// an element is appended. Example: {1, null, "x"} gives "1;;x".
        /// </summary>
        public static string GetStringFromArray(object[] arr)
        {
            string retVal = null;

            if (arr != null)
            {
                foreach (object obj in arr)
                {
                    retVal += (obj == null ? "" : obj.ToString()) + ";";
                }

                if (retVal != null)
                    retVal = retVal.Substring(0, retVal.Length - 1);
            }

            return retVal;
        }
        /// <summary>
        /// Array.Resize allocates a new array and rebinds the ref, so other references to the old
        /// array do not see the added value.
        /// </summary>
        public static void AddValueToStringArray(ref string[] arr, string sVal)
        {
            int iSize = arr.GetUpperBound(0) + 1;
            Array.Resize<string>(ref arr, iSize + 1);
            arr[iSize] = sVal;
        }
        /// <summary>
        /// Keeps the items that differ from sVal when case is ignored, growing the result by one
        /// per kept item; every match is removed and order is preserved.
        /// </summary>
        public static string[] RemoveValueFromStringArray(string[] arr, string sVal)
        {
            string[] arrayNew = new string[0];
            int j = 0;
            foreach (string sItem in arr)
            {
                if (sItem.ToLower() != sVal.ToLower())
                {
                    Array.Resize<string>(ref arrayNew, j + 1);
                    arrayNew[j] = sItem;
                    j += 1;
                }
            }

            return arrayNew;
        }
        /// <summary>
        /// Returns -1 if value is not found or an empty item is reached first.
        /// Returns int.MinValue if the source array is null.
        /// </summary>
        public static int GetFirstIndexOf(string[] arr, string sVal, bool bCaseSensitive)
        {
            if (arr == null)
                return int.MinValue;

            int iMax = arr.GetUpperBound(0) + 1;

            for (int i = 0; i < iMax; i++)
            {
                // A null or empty element ends the search, as if the array were filled only up to
                // its first blank, and it matches only when sVal is also null or empty. For
                // {"a","","b"} and "b" the result is -1.
                if (String.IsNullOrEmpty(arr[i]) == true)
                {
                    if (String.IsNullOrEmpty(sVal) == true)
                        return i;
                    else
                        return -1;
                }
                if (bCaseSensitive == true)
                {
                    if (arr[i] == sVal)
                        return i;
                }
                else
                {
                    if (arr[i].ToLower() == sVal.ToLower())
                        return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Unlike the other overload, blank elements do not stop this scan; it starts at iStartFrom
        /// and returns the absolute index.
        /// </summary>
        public static int GetFirstIndexOf(int iStartFrom, string[] arr, string sVal, bool bCaseSensitive)
        {
            
            if (arr == null)
                return int.MinValue;

            int iMax = arr.GetUpperBound(0) + 1;

            for (int i = iStartFrom; i < iMax; i ++)
            {
                if (bCaseSensitive == true)
                {
                    if (arr[i] == sVal)
                        return i;
                }
                else
                {
                    if (arr[i].ToLower() == sVal.ToLower())
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Joins with a single separator character and trims the last one; null or empty input
        /// gives an empty string, whereas GetStringFromArray returns null.
        /// </summary>
        public static string ConvertArrayToString(object[] oValue, char cSeperator)
        {
            string sValues = string.Empty;
            if (oValue == null || oValue.Length == 0)
                return sValues;
            foreach (object oValue_Item in oValue)
            {
                sValues += oValue_Item.ToString() + cSeperator;
            }
            sValues = sValues.Substring(0, sValues.Length - 1);

            return sValues;
        }
        public static string ConvertArrayToString(object oValue, char cSeperator)
        {
            if (oValue == null)
                return string.Empty;

            // A non-array value is returned as its ToString; an array goes to the object[]
            // overload through a cast.
            if (oValue.GetType().IsArray == false)
                return oValue.ToString();

            return ConvertArrayToString((object[])oValue, cSeperator);
        }

        /// <summary>
        /// Returns 0 if values do not match in any way
        /// or if one of the source arrays is null.
        /// </summary>
        public static int GetMatchingPercent(string[] arr1, string[] arr2, bool bCaseSensitive)
        {
            int i = 0;
            if (arr1 == null || arr2 == null)
                return 0;

            foreach (string s in arr1)
            {
                if (GetFirstIndexOf(arr2, s, bCaseSensitive) >= 0)
                    i += 1;
            }
            if (i == 0)
                return 0;
            // Counts the arr1 items that are found in arr2 through GetFirstIndexOf, so that
            // method's stop-at-first-blank rule applies, then divides by the length of arr1.
            // Example: 2 of 3 found gives 66.67, which Convert.ToInt16 rounds to 67. The measure
            // is one-directional: {a} against {a,b} gives 100.
            return Convert.ToInt16(((double) i / (double) (arr1.GetUpperBound(0) + 1)) * 100);
        }

        public static void SwitchItemsInArray(ref string[] arr, int iSource, int iSwitchWith)
        {
            string sS = arr[iSource];
            arr[iSource] = arr[iSwitchWith];
            arr[iSwitchWith] = sS;
        }

        /// <summary>
        /// Compares position by position, so the same items in a different order are unequal.
        /// </summary>
        public static bool ArraysAreEqual(string[] arr1, string[] arr2, bool bCaseSensitive)
        {
            if (arr1 == null && arr2 == null)
                return true;
            if (arr1 == null && arr2 != null)
                return false;
            if (arr2 == null && arr1 != null)
                return false;
            if (arr1.GetUpperBound(0) != arr2.GetUpperBound(0))
                return false;
            int iMax = arr1.GetUpperBound(0);
            for (int i = 0; i <= iMax; i++)
            {
                if (bCaseSensitive == true)
                {
                    if (arr1[i] != arr2[i])
                        return false;
                }
                else
                {
                    if (Convert.ToString(arr1[i]).ToLower() != Convert.ToString(arr2[i]).ToLower())
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Each non-null item of arr1 only has to appear somewhere in arr2, so order is ignored,
        /// but nulls must sit at the same positions. How often an item occurs is not compared, so
        /// {a,a,b} and {a,b,b} give true.
        /// </summary>
        public static bool ArraysContainSameValues(string[] arr1, string[] arr2, bool bCaseSensitive)
        {
            if (arr1 == null && arr2 == null)
                return true;
            if (arr1 == null && arr2 != null)
                return false;
            if (arr2 == null && arr1 != null)
                return false;
            if (arr1.GetUpperBound(0) != arr2.GetUpperBound(0))
                return false;

            int iMax = arr1.GetUpperBound(0);
            for (int i = 0; i <= iMax; i++)
            {
                if (arr1[i] == null && arr2[i] != null)
                    return false;
                if (arr1[i] != null && arr2[i] == null)
                    return false;
                if (arr1[i] != null && arr2[i] != null)
                {
                    if (ExistInArray(arr1[i], arr2, bCaseSensitive) == false)
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// A null input gives an empty array rather than null; null elements become empty strings
        /// through Convert.ToString(object).
        /// </summary>
        public static string[] ConvertObjectArrToStringArr(object[] arrO)
        {
            if (arrO == null)
                return new string[0];
            int iMax = arrO.GetUpperBound(0) + 1;
            string[] arr = new string[iMax];
            for (int i = 0; i < iMax; i++)
            {
                arr[i] = Convert.ToString(arrO[i]);
            }
            return arr;
        }

        public static string ConvertList2String(List<string> lst, string sSeperator)
        {
            return ConvertList2String(lst.AsReadOnly(), sSeperator);
        }
        /// <summary>
        /// The trailing separator is removed only when the joined text is longer than one
        /// separator, so a single empty item joined with ", " stays ", ", and an empty list gives
        /// "".
        /// </summary>
        public static string ConvertList2String(ReadOnlyCollection<string> lst, string sSeperator)
        {
            string sRetVal = string.Empty;
            foreach (string sItem in lst)
            {
                sRetVal = sRetVal + sItem + sSeperator;
            }

            if (sRetVal.Length > sSeperator.Length)
                sRetVal = sRetVal.Substring(0, sRetVal.Length - sSeperator.Length);

            return sRetVal;
        }
    }
}

namespace CalnoRix.General.Comparers
{
    /// <summary>
    /// Swapping the arguments to CompareTo makes sorts run from high to low.
    /// </summary>
    class DescendingStringComparer: IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return y.CompareTo(x);
        }
    }
    class DescendingObjectComparer: IComparer<object>
    {
        public int Compare(object x, object y)
        {
            return y.ToString().CompareTo(x);
        }
    }
    /// <summary>
    /// Swapping the arguments to CompareTo makes integers sort from high to low.
    /// </summary>
    class DescendingIntComparer: IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return y.CompareTo(x);
        }
    }
}
