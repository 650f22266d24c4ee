using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using System.IO;
using System.Windows.Forms;
using libSecureStream;
using CalnoRix.Controls;

namespace CalnoRix.General
{
    /// <summary>
    /// Comma Separated File class which provides extensive facilities to manipulate CSV files.
    /// </summary>
    public class sxCSVFile
    {
        #region Static members

        /// <summary>
        /// Created on first access and then shared by every caller; it has no file name, a null
        /// matrix and zero counts.
        /// </summary>
        private static sxCSVFile _EmptyCSVFile;
        /// <summary>
        /// Returns an empty CSV file.
        /// </summary>
        public static sxCSVFile Empty
        {
            get
            {
                if (_EmptyCSVFile == null) _EmptyCSVFile = new sxCSVFile();
                return _EmptyCSVFile;
            }
        }

        /// <summary>
        /// Returns an ucCSVFileBrowser user control object.
        /// </summary>
        public static ucCSVFileBrowser ucBrows4CSV
        {
            get {
                // Every access builds a new control, so each caller owns and must dispose its own
                // instance.
                return new ucCSVFileBrowser();
            }
        }

        /// <summary>
        /// Given a CSV textline, this function splits it into its columns.
        /// </summary>
        /// <param name="sLine">Textline containing the CSV line.</param>
        /// <returns>An array containing the line's columns.</returns>
        private static string[] SplitCSVLine(string sLine)
        {
            // A null or empty line yields null, not an empty array. Lines from the readers are
            // never empty because their split drops empty entries.
            if ((sLine == null) || (sLine == "")) return null;

            bool bInsideQuote, bAlreadyDivided, bCheckQuote;
            bInsideQuote = false;
            bAlreadyDivided = true;     // The line start opens the first field as a separator opens the others.
            bCheckQuote = false;

            string[] sRes = new string[1];
            string sCur = "";
            string sLoop = sLine;

            foreach (char c in sLoop)
            {
                switch (c)
                {
                    // A quote opens quoting only right after a separator or while already inside
                    // quotes, and then it is dropped. A quote that directly follows another is
                    // kept as one literal quote. Example: a,"b""c",d gives a | b"c | d.
                    case '"':       // We have a quote (can be inside double quotes if inside quoted value or a quote grouping)
                        if (bCheckQuote)
                        {
                            bInsideQuote = !bInsideQuote;
                            bCheckQuote = false;
                            sCur += c;
                        }
                        else
                        {
                            if ((bAlreadyDivided) || (bInsideQuote))
                                bInsideQuote = !bInsideQuote;
                            else
                                sCur += c;
                            bAlreadyDivided = false;
                            bCheckQuote = true;
                        }
                        break;
                    case ',':
                        bCheckQuote = false;
                        if (bInsideQuote)
                            sCur += c;
                        else
                        {
                            // Quote characters left at either end of an unquoted field are
                            // stripped here, as they are from the final field after the loop.
                            sCur = sCur.Trim('"');
                            sRes[sRes.Length - 1] = sCur;
                            // The result grows by one slot per separator outside quotes. A line
                            // ending in a comma gets a last column holding an empty string.
                            Array.Resize(ref sRes, sRes.Length + 1);
                            sCur = "";
                            bAlreadyDivided = true;
                        }
                        break;
                    default:
                        bAlreadyDivided = false;
                        bCheckQuote = false;
                        sCur += c;
                        break;
                }
            }
            // The text after the last separator always becomes the final column.
            if (sCur != null) sRes[sRes.Length - 1] = sCur.Trim('"');

            return sRes;
        }

        /// <summary>
        /// Given a CSV file, this method will read all its contents into an array. This method will parse the CSV file.
        /// </summary>
        /// <param name="sFilePath">Full file path and name.</param>
        /// <param name="iTotalRows">Output parameter to retrieve the total number of read rows.</param>
        /// <param name="iTotalCols">Output parameter to retrieve the total number of read columns.</param>
        /// <param name="iStartFromRow">Start reading from this row inclusively. This method will always read at least one row. Rows are zero based.</param>
        /// <param name="oEncoding">Thw file encoding to use. If you provide null, the system will try to auto-detect encoding.</param>
        /// <param name="sError">Outputs a readable error in case a wrong parameter is passed.</param>
        /// <returns>Bidimensional CSV matrix.</returns>
        public static string[,] ReadCSVFile(string sFilePath, out int iTotalRows, out int iTotalCols, int iStartFromRow,
            System.Text.Encoding oEncoding, out string sError)
        {
            StreamReader sr = null;
            iTotalCols = 0;
            iTotalRows = 0;

            // See if the file exists.
            if (!File.Exists(sFilePath)) { sError = "File not found."; return null; }

            // An IOException is rethrown to the caller. Any other open failure is reported through
            // sError with a null result.
            try
            {
                sError = null;
                if (oEncoding == null) sr = SecureStream.GetStreamReader(sFilePath, true);
                else sr = SecureStream.GetStreamReader(sFilePath, oEncoding);
                // An empty file returns null with sError still null and both counts zero.
                if (sr.EndOfStream) return null;
            }
            catch (IOException) { throw; }
            catch (Exception ex) { sError = "ReadCSVFile: Unable to open file. Error: " + ex.Message; return null; }

            // Read all lines into a single string (file assumed to be relatively small)
            string sLines = sr.ReadToEnd();
            sr.Close();

            // Read all lines
            string[] sBRKLines = sLines.Split(new string[] { "\r\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            // Only CRLF and CR end a line, and blank lines are dropped, so rows count non-empty
            // lines only. Example: 10 lines with iStartFromRow 2 give iTotalRows 8. A start row
            // past the end gives a negative count, no loop passes and a null result.
            iTotalRows = sBRKLines.GetUpperBound(0) + 1 - iStartFromRow;

            // Initialize result buffer
            string[,] sRes = null;

            bool bFirst = false;

            // Read line by line, splitting lines
            for (int i = iStartFromRow; i < iTotalRows + iStartFromRow; i++)
            {
                string[] sSplitLine = SplitCSVLine(sBRKLines[i]);

                // First time initialization 
                if (!bFirst)
                {
                    // The first read row fixes the column count. Later longer rows are cut to it,
                    // and shorter rows leave null cells.
                    iTotalCols = sSplitLine.GetUpperBound(0) + 1;
                    sRes = new string[iTotalRows, iTotalCols];
                    bFirst = true;
                }

                // Passes only columns to it
                try
                {
                    // A failing row sets sError and reading goes on, so only the last row's
                    // message is kept. Callers treat any sError as failure.
                    for (int j = 0; j < iTotalCols; j++)
                    {
                        if (j <= sSplitLine.GetUpperBound(0)) sRes[i - iStartFromRow, j] = sSplitLine[j];
                    }
                }
                catch (Exception ex) { sError = "Error parsing CSV file at row '" + i.ToString() + "'. Please verify encoding configuration.\n" + ex.Message; }
            }

            return sRes;
        }


        /// <summary>
        /// Given a CSV file, this method will read all its contents into an array. This method will parse the CSV file.
        /// </summary>
        /// <param name="sFilePath">Full file path and name.</param>
        /// <param name="oEncoding">Indicates the desired encoding to use. Leave null to let the system try to auto detect.</param>
        /// <param name="sError">Outputs a readable error in case a wrong parameter is passed.</param>
        /// <returns>Dictionary holding every read value.</returns>
        public Dictionary<string, string> ReadCSVFile(string sFilePath, System.Text.Encoding oEncoding, bool bToLower, out string sError)
        {
            // Every early exit returns this empty dictionary rather than null.
            Dictionary<string, string> oDictRes = new Dictionary<string, string>();
            StreamReader sr = null;
            int iTotalCols = 0;
            int iStartFromRow = 0;
            int iTotalRows = 0;

            // See if the file exists.
            if (!File.Exists(sFilePath)) { sError = "File not found."; return oDictRes; }

            try
            {
                sError = null;
                if (oEncoding == null)
                {
                    sr = SecureStream.GetStreamReader(sFilePath, true);
                }    
                else sr = SecureStream.GetStreamReader(sFilePath, oEncoding);
                if (sr.EndOfStream) { sr.Close(); return oDictRes; }
            }
            catch (Exception ex) { if (sr != null) sr.Close(); sError = "ReadCSVFile: Unable to open file. Error: " + ex.Message; return oDictRes; }

            // Read all lines into a single string (file assumed to be relatively small)
            string sLines = sr.ReadToEnd();
            sr.Close();

            // Read all lines
            string[] sBRKLines = sLines.Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
            // Unlike the static reader, only CRLF splits lines here, so CR-only files come through
            // as one line.
            iTotalRows = sBRKLines.GetUpperBound(0) + 1 - iStartFromRow;

            bool bFirst = false;

            // Read line by line, splitting lines
            for (int i = iStartFromRow; i < iTotalRows; i++)
            {
                string[] sSplitLine = SplitCSVLine(sBRKLines[i]);

                // First time initialization 
                if (!bFirst)
                {
                    iTotalCols = sSplitLine.GetUpperBound(0) + 1;
                    bFirst = true;
                }

                // Passes only columns to it
                try
                {
                    for (int j = 0; j < iTotalCols; j++)
                    {
                        // Each value is both key and value. A repeated value, compared after
                        // lowercasing when bToLower is set, makes Add throw. The catch below then
                        // skips the rest of that row and records the error.
                        if (j <= sSplitLine.GetUpperBound(0)) 
                            if (bToLower)
                                oDictRes.Add(sSplitLine[j].ToLower(), sSplitLine[j].ToLower());
                            else
                                oDictRes.Add(sSplitLine[j], sSplitLine[j]);
                    }
                }
                catch (Exception ex) { sError = "Error parsing CSV file at row '" + i.ToString() + "'. Please verify encoding configuration.\n" + ex.Message; }
            }

            return oDictRes;
        }

        /// <summary>
        /// Creates a sxCSVFile object based on a matrix of parameters.
        /// </summary>
        /// <param name="matrix">The intended matrix in which the first value is the row index and the second is the column index.</param>
        /// <param name="iHeaderRows">Indicates from 0 to N how many header rows will exist before the first data row.</param>
        /// <returns>A sxCSVFile object created from the input parameters.</returns>
        public static sxCSVFile SimulateFile(string[,] matrix, int iHeaderRows)
        {
            // No matrix given, create empty one
            string[,] arrSimulatedStream = null;
            int iSimulatedCols = 0;
            int iSimulatedRows = 0;
            if (matrix != null)
            {
                // Header rows are prepended and filled with empty strings, and null cells also
                // become empty strings. Example: a 3x2 matrix with iHeaderRows 1 gives a 4x2
                // matrix whose row 0 is blank.
                iSimulatedCols = matrix.GetUpperBound(1) + 1;
                iSimulatedRows = matrix.GetUpperBound(0) + 1 + iHeaderRows;
                arrSimulatedStream = new string[iSimulatedRows, iSimulatedCols];
            }
            else arrSimulatedStream = new string[0, 0];

            // Load matrix rows
            for (int i = 0; i < iSimulatedRows; i++)
            {
                // Load matrix columns
                for (int j = 0; j < iSimulatedCols; j++)
                    arrSimulatedStream[i, j] = ((i >= iHeaderRows) && (matrix[i - iHeaderRows, j] != null)) ? matrix[i - iHeaderRows, j] : "";
            }

            // Create stream object and return
            return new sxCSVFile() { _oEncoding = System.Text.Encoding.Default, _arrFile = arrSimulatedStream };
        }
        #endregion

        #region Constructors

        private sxCSVFile() { }

        public sxCSVFile(string sFileName, int iStartRow, System.Text.Encoding oEncoding)
        {
            string sError = null;
            _sFileName = sFileName;
            _oEncoding = oEncoding;
            _iStartFromRow = iStartRow;
            _arrFile = sxCSVFile.ReadCSVFile(sFileName, out _iTotalRows, out _iTotalCols, iStartRow, oEncoding, out sError);

            // Any reported error re-checks whether the file exists. On success, or on an empty
            // file, the flag keeps its default of true.
            if (sError != null)
            {
                _blFileExist = System.IO.File.Exists(sFileName);
                _sLastError = sError;
                return;
            }
        }

        #endregion

        #region Properties
        private string _sFileName;
        public string[,] arrFile
        {
            get { return _arrFile; }
        }
        private string[,] _arrFile = null;

        public System.Text.Encoding oEncoding
        {
            get { return _oEncoding; }
        }
        private System.Text.Encoding _oEncoding;

        public bool bFileexist
        {
            get { return _blFileExist; }
        }
        private bool _blFileExist = true;

        public string[] Columns
        {
            get
            {
                // Returns row 0 of the matrix, which is file row iStartFromRow rather than
                // necessarily the file's first line.
                if (_arrFile == null) return null;
                string[] sRes = new string[_arrFile.GetUpperBound(1) + 1];
                for (int i = 0; i < _iTotalCols; i++)
                    sRes[i] = _arrFile[0, i];
                return sRes;
            }
        }


        public int iNOColumns
        {
            get { return _iTotalCols; }
        }
        private int _iTotalCols = 0;

        public int iNORows
        {
            get { return _iTotalRows; }
        }
        private int _iTotalRows = 0;

        public string sFileName
        {
            get { return _sFileName; }
        }

        public string sLastError
        {
            get { return _sLastError; }
        }
        private string _sLastError = null;

        #endregion

        #region Public methods

        /// <summary>
        /// Re-reads with the start row and encoding given at construction and replaces the matrix
        /// and counts. A row-level error still returns false even though the new matrix was stored.
        /// </summary>
        public bool Reload()
        {
            _sLastError = null;
            string sError = "";
            _arrFile = sxCSVFile.ReadCSVFile(_sFileName, out _iTotalRows, out _iTotalCols, _iStartFromRow, _oEncoding, out sError);
            if (!string.IsNullOrEmpty(sError))
            {
                _sLastError = sError;
                return false;
            }
            else return true;
        }

        private int _iStartFromRow;
        #endregion

    }

    /// <summary>
    /// Lists enum member names. Members whose PublicEnumMember attribute has Public set to false
    /// are left out.
    /// </summary>
    public class sxEnumBindedDropDownList : DevComponents.DotNetBar.Controls.ComboBoxEx
    {

        public sxEnumBindedDropDownList() : base() { }
        
        private Type _tEnumType;

        public Type tEnumType
        {
            get { return _tEnumType; }
            // Setting the type clears the current items and selection.
            set { _tEnumType = value; ReloadItems(); }
        }

        private void ReloadItems()
        {
            Items.Clear();
            if (_tEnumType == null) return;

            foreach (var Field in _tEnumType.GetEnumValues())
            {
                var attrib = CalnoRix.Common.EnumUtils.GetAttribute<CalnoRix.Common.PublicEnumMember>((Enum)Field);
                // Items hold member names as strings, not enum values; CurrentValue maps a name
                // back.
                if (attrib == null || attrib.Public) Items.Add(Field.ToString());
            }
        }

        public object CurrentValue 
        {
            get 
            { 
                if (SelectedItem == null) return null;

                string sTextToSearch = Convert.ToString(SelectedItem.ToString());
                if (string.IsNullOrEmpty(sTextToSearch)) return null;

                foreach(var oItem in _tEnumType.GetFields())
                {
                    // The instance field of an enum holds the underlying value, so only the static
                    // fields are members.
                    if (!oItem.IsStatic) continue;

                    if (oItem.GetValue(null).ToString() == sTextToSearch)
                        return oItem.GetValue(null);
                }

                // Reached when the selected text matches no member name, for example after items
                // were added by hand.
                throw new Exception("Selected value is not member of bounded enum.");
            }
        }
    }
}
