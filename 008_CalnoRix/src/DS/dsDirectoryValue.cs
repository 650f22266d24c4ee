/*
 * Wraps a directory entry of class serviceconnectionpoint as a typed value stored under a
 * dsDirectoryKey. The entry's description attribute holds the type name, and its Keywords
 * attribute holds the data as strings. The constructor loads the entry's cache and then reads the
 * type. Data picks a private getter by that type, and each getter parses a string list that is
 * built on demand. Every typed SetData overload checks the stored type, writes Keywords, commits
 * at once and calls RefreshCache, so the next read reflects the directory. CreateValue returns an
 * existing value by name, or adds a new child entry and tags it with the type name.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;

namespace CalnoRix.DS
{
    /// <summary>
    /// Holds the parent key, the decoded type and a cached copy of the Keywords values;
    /// RefreshCache clears that cache each time it runs.
    /// </summary>
    public class dsDirectoryValue : dsDirectoryItem
    {
        /// <summary>
        /// The names must match the description text exactly. InitValueType compares strings, and
        /// CreateValue writes eType.ToString(); any other text maps to TYPE_UNKOWN.
        /// </summary>
        public enum e_DirectoryValueType
        {
            TYPE_UNKOWN = 0,
            TYPE_STRING = 1,
            TYPE_INT = 2,
            TYPE_DATETIME = 3,
            TYPE_MULTI_STRING = 4,
            TYPE_MULTI_INT = 5,
            TYPE_MULTI_DATETIME = 6
        }

        /// <summary>
        /// One format is used both to write DateTime values and to parse them back with
        /// TryParseExact. Stored text that does not match this exact pattern fails to parse.
        /// </summary>
        private const string DATE_FORMAT = "yyyyMMddHHmmss.0Z";

        private dsDirectoryKey _oParentKey;
        private e_DirectoryValueType _eType;
        /// <summary>
        /// Lazy string copy of _oKeywords; null means it must be rebuilt on the next access.
        /// </summary>
        private List<string> _lstValues;
        /// <summary>
        /// Live Keywords collection taken from the entry by RefreshCache; it is never null after a
        /// successful refresh.
        /// </summary>
        private PropertyValueCollection _oKeywords;

        #region Constructors

        public dsDirectoryValue (dsDirectoryKey oDKey, DirectoryEntry oDE) : base (oDE)
        {
            _oParentKey = oDKey;
            // ToLower makes the class check case-insensitive, so 'serviceConnectionPoint' is
            // accepted.
            if (oDE.SchemaClassName.ToLower () != "serviceconnectionpoint")
            {
                throw new Exception ("DirectoryValue is not of the correct type.");
            }
            // RefreshCache must run first: it fills _oKeywords, which lstValues reads later.
            RefreshCache ();
            InitValueType ();
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Builds the list once by calling ToString on each Keywords entry, so integers added by
        /// SetData(List&lt;int&gt;) come back as text. Later reads reuse the list until
        /// RefreshCache resets the field.
        /// </summary>
        private List<string> lstValues
        {
            get
            {
                if (_lstValues == null)
                {
                    _lstValues = new List<string> ();
                    foreach (object oValue in _oKeywords)
                    {
                        _lstValues.Add (oValue.ToString ());
                    }
                }
                return _lstValues;
            }
        }

        private void InitValueType ()
        {
            string sDescription = "";
            // A missing or null description leaves sDescription empty, which falls to the default
            // case.
            PropertyValueCollection oDescription = _oDE.Properties["description"];
            if (oDescription != null && oDescription.Value != null)
            {
                sDescription = _oDE.Properties["description"].Value.ToString ();
            }

            // The match is exact and case-sensitive. 'type_string' or text with extra spaces gives
            // TYPE_UNKOWN, and Data then returns the raw string list.
            switch (sDescription)
            {
                case "TYPE_STRING":
                    _eType = e_DirectoryValueType.TYPE_STRING;
                    break;
                case "TYPE_INT":
                    _eType = e_DirectoryValueType.TYPE_INT;
                    break;
                case "TYPE_DATETIME":
                    _eType = e_DirectoryValueType.TYPE_DATETIME;
                    break;
                case "TYPE_MULTI_STRING":
                    _eType = e_DirectoryValueType.TYPE_MULTI_STRING;
                    break;
                case "TYPE_MULTI_INT":
                    _eType = e_DirectoryValueType.TYPE_MULTI_INT;
                    break;
                case "TYPE_MULTI_DATETIME":
                    _eType = e_DirectoryValueType.TYPE_MULTI_DATETIME;
                    break;
                default:
                    _eType = e_DirectoryValueType.TYPE_UNKOWN;
                    break;
            }
        }

        /// <summary>
        /// Reads only the first stored string. No values gives 0, text such as '42' gives 42, and
        /// non-numeric text throws instead of defaulting.
        /// </summary>
        private int GetIntData ()
        {
            if (lstValues == null || lstValues.Count < 1)
            {
                return 0;
            }
            int iValue;
            if (int.TryParse (lstValues[0], out iValue))
            {
                return iValue;
            }
            throw new Exception ("Invalid data found in directory value '" + Name + "'.");
        }

        /// <summary>
        /// Returns null, not an empty string, when nothing is stored; any values beyond the first
        /// are ignored.
        /// </summary>
        private string GetStringData ()
        {
            if (lstValues == null || lstValues.Count < 1)
            {
                return null;
            }
            return lstValues[0];
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it alters what later reads see
        /// until RefreshCache runs.
        /// </summary>
        private List<string> GetMultiStringData ()
        {
            return lstValues;
        }

        /// <summary>
        /// Entries that do not parse as int are skipped silently, so ['1','x','3'] yields [1, 3];
        /// no values gives an empty list.
        /// </summary>
        private List<int> GetMultiIntData ()
        {
            List<int> lstInts = new List<int> ();
            foreach (string sValue in lstValues)
            {
                int iValue;
                if (int.TryParse (sValue, out iValue))
                {
                    lstInts.Add (iValue);
                }
            }
            return lstInts;
        }

        /// <summary>
        /// An empty value gives DateTime's default. AdjustToUniversal makes TryParseExact return
        /// the parsed time as UTC.
        /// </summary>
        private DateTime GetDateTimeData ()
        {
            if (lstValues == null || lstValues.Count < 1)
            {
                return default (DateTime);
            }
            try
            {
                DateTime dtValue;
                if (DateTime.TryParseExact (lstValues[0], DATE_FORMAT, null, DateTimeStyles.AdjustToUniversal, out dtValue))
                {
                    return dtValue;
                }
                // This exception is caught just below, so callers see the wrapping 'unexpected
                // error' exception with this one as its inner exception.
                throw new Exception ("Invalid data in DateTime Directory Value '" + Name + "'");
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while retrieivng DateTime value from Directory Value '" + Name + "'.", eX);
            }
        }

        /// <summary>
        /// Unlike the int version, no stored values returns null rather than an empty list. Entries
        /// that do not match DATE_FORMAT are skipped.
        /// </summary>
        private List<DateTime> GetMultiDateTimeData ()
        {
            List<DateTime> lstDates = new List<DateTime> ();
            if (lstValues == null || lstValues.Count < 1)
            {
                return null;
            }
            try
            {
                foreach (string sValue in lstValues)
                {
                    DateTime dtValue;
                    if (DateTime.TryParseExact (sValue, DATE_FORMAT, null, DateTimeStyles.AdjustToUniversal, out dtValue))
                    {
                        lstDates.Add (dtValue);
                    }
                }
                return lstDates;
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while retrieivng Multi DateTime value from Directory Value '" + Name + "'.", eX);
            }
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The return type depends on eType: int, string, DateTime, List&lt;string&gt;,
        /// List&lt;int&gt; or List&lt;DateTime&gt;, and the raw List&lt;string&gt; for TYPE_UNKOWN.
        /// Callers must cast accordingly.
        /// </summary>
        public object Data
        {
            get
            {
                switch (_eType)
                {
                    case e_DirectoryValueType.TYPE_INT:
                        return GetIntData ();
                    case e_DirectoryValueType.TYPE_STRING:
                        return GetStringData ();
                    case e_DirectoryValueType.TYPE_DATETIME:
                        return GetDateTimeData ();
                    case e_DirectoryValueType.TYPE_MULTI_STRING:
                        return GetMultiStringData ();
                    case e_DirectoryValueType.TYPE_MULTI_INT:
                        return GetMultiIntData ();
                    case e_DirectoryValueType.TYPE_MULTI_DATETIME:
                        return GetMultiDateTimeData ();
                    default:
                        return lstValues;
                }
            }
        }

        public override string Path
        {
            get
            {
                // Joins the parent path and Name with no separator added here, so any separator
                // must come from the parent's Path.
                return _oParentKey.Path + Name;
            }
        }

        public e_DirectoryValueType eType
        {
            get
            {
                return _eType;
            }
        }

        public dsDirectoryKey Parent
        {
            get
            {
                return _oParentKey;
            }
        }

        #endregion
        #region Public Functions

        /// <summary>
        /// Rereads the entry from the directory and drops the string cache, so the next lstValues
        /// access rebuilds it. With a null entry nothing happens, and a missing Keywords collection
        /// is reported as an invalid structure.
        /// </summary>
        public void RefreshCache ()
        {
            if (_oDE != null)
            {
                _oDE.RefreshCache ();
                _oKeywords = _oDE.Properties["Keywords"];
                if (_oKeywords == null)
                {
                    throw new Exception ("Invalid data structure in directory value '" + Path + "'.");
                }
                _lstValues = null;
            }
        }

        /// <summary>
        /// Untyped writer used by the typed overloads and by CreateValue's fallback. It skips the
        /// type check, stores a single string and commits immediately.
        /// </summary>
        public void SetData (object oData)
        {
            try
            {
                string sData = Convert.ToString (oData);
                // Null converts to an empty string, so both null and "" clear the value instead of
                // storing an empty entry.
                if (String.IsNullOrEmpty (sData))
                {
                    _oDE.Properties["Keywords"].Clear ();
                }
                else
                {
                    _oDE.Properties["Keywords"].Value = sData;
                }
                _oDE.CommitChanges ();
                // Refreshing after the commit keeps lstValues in step with what was just written.
                RefreshCache ();
            }
            catch (Exception eX)
            {
                throw new Exception ("Unable to set data for Directory Value '" + Name + "'.", eX);
            }
        }

        public void SetData (string sData)
        {
            if (_eType != e_DirectoryValueType.TYPE_STRING)
            {
                throw new Exception ("Incorrect value type.");
            }
            SetData ((object)sData);
        }

        public void SetData (int iData)
        {
            if (_eType != e_DirectoryValueType.TYPE_INT)
            {
                throw new Exception ("Incorrect value type.");
            }
            SetData ((object)iData);
        }

        /// <summary>
        /// Stores the text form produced by DATE_FORMAT so that GetDateTimeData can parse it back
        /// with the same pattern.
        /// </summary>
        public void SetData (DateTime dtData)
        {
            if (_eType != e_DirectoryValueType.TYPE_DATETIME)
            {
                throw new Exception ("Incorrect value type.");
            }
            SetData ((object)dtData.ToString (DATE_FORMAT));
        }

        /// <summary>
        /// Each multi-value setter first calls ClearData, which commits on its own. If adding or
        /// the second commit fails, the directory keeps the cleared state and the error is wrapped.
        /// A null list also throws inside the try and is wrapped.
        /// </summary>
        public void SetData (List<string> lstData)
        {
            if (_eType != e_DirectoryValueType.TYPE_MULTI_STRING)
            {
                throw new Exception ("Incorrect value type.");
            }
            try
            {
                ClearData ();
                foreach (string sValue in lstData)
                {
                    _oDE.Properties["Keywords"].Add (sValue);
                }
                _oDE.CommitChanges ();
                RefreshCache ();
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while setting data to '" + Name + "'.", eX);
            }
        }

        public void SetData (List<int> lstData)
        {
            if (_eType != e_DirectoryValueType.TYPE_MULTI_INT)
            {
                throw new Exception ("Incorrect value type.");
            }
            try
            {
                ClearData ();
                foreach (int iValue in lstData)
                {
                    // Integers are added as int and are read back through ToString and
                    // int.TryParse.
                    _oDE.Properties["Keywords"].Add (iValue);
                }
                _oDE.CommitChanges ();
                RefreshCache ();
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while setting data to '" + Name + "'.", eX);
            }
        }

        public void SetData (List<DateTime> lstData)
        {
            if (_eType != e_DirectoryValueType.TYPE_MULTI_DATETIME)
            {
                throw new Exception ("Incorrect value type.");
            }
            try
            {
                ClearData ();
                foreach (DateTime dtValue in lstData)
                {
                    _oDE.Properties["Keywords"].Add (dtValue.ToString (DATE_FORMAT));
                }
                _oDE.CommitChanges ();
                RefreshCache ();
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while setting data to '" + Name + "'.", eX);
            }
        }

        /// <summary>
        /// Commits the emptied Keywords at once and refreshes, so it works on its own or as the
        /// first step of a multi-value write.
        /// </summary>
        public void ClearData ()
        {
            _oDE.Properties["Keywords"].Clear ();
            _oDE.CommitChanges ();
            RefreshCache ();
        }

        /// <summary>
        /// The branches are tested in order, and each accepts either the runtime type of oData or
        /// eType, so a string payload always takes the string branch. The chosen typed SetData then
        /// requires the value's stored type to match. A mismatch or a failed cast surfaces as the
        /// wrapped exception.
        /// </summary>
        public static dsDirectoryValue CreateValue (dsDirectoryKey oDKey, string sName, e_DirectoryValueType eType, object oData)
        {
            try
            {
                // May return an existing value, whose stored type can differ from eType.
                dsDirectoryValue oValue = CreateValue (oDKey, sName, eType);
                if (oData is string || eType == e_DirectoryValueType.TYPE_STRING)
                {
                    oValue.SetData (Convert.ToString (oData));
                }
                else if (oData is int || eType == e_DirectoryValueType.TYPE_INT)
                {
                    oValue.SetData (Convert.ToInt32 (oData));
                }
                else if (oData is DateTime || eType == e_DirectoryValueType.TYPE_DATETIME)
                {
                    oValue.SetData ((DateTime)oData);
                }
                else if (oData is List<string> || eType == e_DirectoryValueType.TYPE_MULTI_STRING)
                {
                    oValue.SetData ((List<string>)oData);
                }
                else if (oData is List<int> || eType == e_DirectoryValueType.TYPE_MULTI_INT)
                {
                    oValue.SetData ((List<int>)oData);
                }
                else if (oData is List<DateTime> || eType == e_DirectoryValueType.TYPE_MULTI_DATETIME)
                {
                    oValue.SetData ((List<DateTime>)oData);
                }
                else
                {
                    oValue.SetData (oData);
                }
                return oValue;
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while creating string value '" + sName + "'.", eX);
            }
        }

        /// <summary>
        /// Creation by name is idempotent: an existing value is returned unchanged, without
        /// checking or updating its type.
        /// </summary>
        public static dsDirectoryValue CreateValue (dsDirectoryKey oDKey, string sName, e_DirectoryValueType eType)
        {
            try
            {
                if (oDKey.ValueExists (sName))
                {
                    return oDKey.GetValue (sName);
                }
                oDKey.oDE.RefreshCache ();
                // The child is named by its CN and created with the class that the constructor
                // insists on.
                DirectoryEntry oNewEntry = oDKey.oDE.Children.Add ("CN=" + sName, "serviceconnectionpoint");
                // Writes the enum name as the description, which InitValueType later matches to
                // set the type; TYPE_UNKOWN round-trips through the default case.
                oNewEntry.Properties["Description"].Value = eType.ToString ();
                oNewEntry.CommitChanges ();
                // The constructor reloads the new entry and reads the type back from it.
                return new dsDirectoryValue (oDKey, oNewEntry);
            }
            catch (Exception eX)
            {
                throw new Exception ("An unexpected error occurred while creating directory value '" + sName + "'.", eX);
            }
        }

        #endregion
    }
}
