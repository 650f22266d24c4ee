/*
 * Overrides the base activity formatter's per-type hooks so that each column value is appended to
 * a StringBuilder as compact text. Booleans become 1/0, enums become integers, dates become whole
 * seconds after the base `_epoc`, and floats are rounded, with the WorkingSetSize column scaled to
 * megabytes. Strings first pass through ConvertTypes, which picks the column by its General-type
 * ZalriVioField name and replaces known values with short tokens. The Is* helpers do that
 * matching, and only the first matching branch in ConvertTypes runs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Uploader;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ActivityFormatterOnPrem : ActivityFormatter

    {
        public ActivityFormatterOnPrem(IActivityFormatProvider provider) : base(provider)
        {
            // Empty Consctructor since we're using the same base class
        }

        protected override void FormatBoolean(object value, InputColumnMap col, StringBuilder sb)
        {
            // The output is the literal text "1" or "0", never "True" or "False".
            var boolvalue = Convert.ToBoolean(value) ? "1" : "0";

            sb.Append(boolvalue);
        }

        protected override void FormatDateTime(object value, InputColumnMap col, StringBuilder sb)
        {
            // GetDate and `_epoc` come from the base class. Dates at or before `_epoc` leave
            // subTime at 0, so the output is "0" rather than a negative number.
            DateTime date = GetDate((DateTime)value);
            double subTime = 0;

            if (date > _epoc)
            {
                subTime = date.Subtract(_epoc).TotalSeconds;
            }

            // The "#0" format rounds to whole seconds with no decimals. For example, 90.6 seconds
            // is written as "91".
            sb.Append(subTime.ToString("#0", CultureInfo.InvariantCulture));
        }

        protected override void FormatDefault(object value, InputColumnMap col, StringBuilder sb)
        {
            var svalue = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Double quotes become single quotes, so the text cannot clash with the quoting that
            // NeedToAddQuotes triggers.
            svalue = svalue.Replace('"', '\'');
            if (svalue == null) sb.Append(svalue);
            else sb.Append(svalue);
        }

        protected override void FormatEnum(object value, InputColumnMap col, StringBuilder sb)
        {
            // Writes the enum's underlying integer value, not its name.
            sb.Append(Convert.ToInt32(value));
        }

        /// <summary>
        /// Records the float cast failures in FormatSingle and the rejected session ids in
        /// ConvertFixedSessionIdToEpochTime.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void FormatSingle(object value, InputColumnMap col, StringBuilder sb)
        {
            try
            {
                // A value that is not a boxed float makes this cast throw. The error is logged
                // below and nothing is appended for the value.
                float standardMetricValue = (float)value;

                // Negative values are skipped, so nothing is written for them.
                if (standardMetricValue >= 0.00f)
                {
                    if (IsWorkingSetSizeColumn(col))
                    {
                        // Converts bytes to megabytes with two fixed decimals. For example,
                        // 2097152 bytes becomes "2.00".
                        float memoryInMB = standardMetricValue / 1048576f;
                        sb.Append(memoryInMB.ToString("0.00", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Keeps at most two decimals and drops trailing zeros. For example, 3.456
                        // becomes "3.46" and 5 becomes "5".
                        sb.Append(standardMetricValue.ToString("#0.##", CultureInfo.InvariantCulture));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Can't convert the value to float", e);
            }
        }

        protected override void FormatString(object value, InputColumnMap col, StringBuilder sb)
        {

            // A null or empty value, or a non-string value, is appended as is and never reaches
            // ConvertTypes.
            if (string.IsNullOrEmpty(value as string))
            {
                sb.Append(value);
                return;
            }

            string svalue = (string)value;
            svalue = ConvertTypes(col, svalue);
            // The converted text is passed on as a string for the final formatting step.
            FormatString(svalue, col, sb);
        }

        protected override bool NeedToAddQuotes(string val)
        {
            // Quoting is requested only when the value contains a comma.
            return val.Contains(',');
        }

        const string CONST_AuthoritySystemPrefix = "NT AUTHORITY\\";
        const string CONST_SYSTEM = "NT AUTHORITY\\SYSTEM";
        const string CONST_NETWORKSERVICE = "NT AUTHORITY\\NETWORK SERVICE";
        const string CONST_LOCALSERVICE = "NT AUTHORITY\\LOCAL SERVICE";
        const string CONST_SYSTEMSHORT = "SYSTEM";
        const string CONST_NETWORK = "NETWORK";
        const string CONST_LOCAL = "LOCAL";

        const string CONST_EMPTYIP = "0.0.0.0";
        const string CONST_SERVICES = "Services";
        const string CONST_CONSOLE = "Console";
        const string CONST_x32BIT = "32-Bit";
        const string CONST_x64BIT = "64-Bit";
        const string CONST_EXE = ".exe";
        const string CONST_OSCAPTIONWINDOWS = "Windows";
        const string CONST_OSCAPTIONSERVER = "Server";

        const int BYTESTOMEGABYTE = 1048576;
        /// <summary>
        /// Matches both the 14-digit regex and the length of the yyyyMMddHHmmss pattern.
        /// </summary>
        const int ADMIN_MACHINE_IDENTIFIER_LENGTH = 14;
        const string NEW_DATE_FORMAT = "yyyyMMddHHmmss";
        const string REGEX_14_DIGITS_NUMBER = "^[0-9]{14,14}$";

        /// <summary>
        /// The branches form an else-if chain, so one column gets at most one rewrite. A value that
        /// matches no branch is returned unchanged.
        /// </summary>
        private string ConvertTypes(InputColumnMap prop, string val)
        {
            if (IsProcess_sName(prop))
            {
                // Strips ".exe" from the process name, ignoring case. For example, "Notepad.EXE"
                // becomes "Notepad".
                val = Regex.Replace(val, CONST_EXE, string.Empty, RegexOptions.IgnoreCase);
            }
            else if (val.Length > ADMIN_MACHINE_IDENTIFIER_LENGTH
            && IsProcessSessionObjectGuidColumn(prop))
            {
                var num = val.Substring(val.Length - ADMIN_MACHINE_IDENTIFIER_LENGTH);
                val = ConvertFixedSessionIdToEpochTime(num);
            }
            else if (IsProcessSystemType(prop))
            {
                // Only the exact strings "32-Bit" and "64-Bit" are mapped, to "0" and "1". Any
                // other text is kept.
                if (val.Equals(CONST_x32BIT))
                {
                    val = val.Replace(CONST_x32BIT, "0");
                }
                else if(val.Equals(CONST_x64BIT))
                {
                    val = val.Replace(CONST_x64BIT, "1");
                }
            }
            else if (IsProc_sAccount(prop) && val.Contains(CONST_AuthoritySystemPrefix))
            {
                val = ConvertUserType(val);
            }
            else if (IsProcess_sSessionName(prop))
            {
                // The exact values "Services" and "Console" become "|s" and "|c".
                if (val.Equals(CONST_SERVICES))
                {
                    val = val.Replace(CONST_SERVICES, "|s");
                }
                else if (val.Equals(CONST_CONSOLE))
                {
                    val = val.Replace(CONST_CONSOLE, "|c");
                }
            }
            else if (IsProc_oClientIP(prop))
            {
                // The all-zero address becomes an empty string.
                if (val.Equals(CONST_EMPTYIP))
                {
                    val = val.Replace(CONST_EMPTYIP, string.Empty);
                }
            }
            else if (IsProcess_sOSCaption(prop))
            {
                // The replace is case-sensitive and works on substrings. For example, "Windows
                // Server" becomes "|W |S".
                val = val.Replace(CONST_OSCAPTIONWINDOWS, "|W").Replace(CONST_OSCAPTIONSERVER, "|S");
            }

            return val;
        }

        /// <summary>
        /// This function converts the column value in raw data export to epoch time for historic database saving
        /// </summary>
        private string ConvertFixedSessionIdToEpochTime(string fixedSessionId)
        {
            // The input must be exactly 14 digits. ParseExact then reads it as yyyyMMddHHmmss, and
            // digits that form no valid date make it throw a FormatException, which this method
            // does not catch.
            if (Regex.IsMatch(fixedSessionId, REGEX_14_DIGITS_NUMBER))
            {
                var dateValue = System.DateTime.ParseExact(fixedSessionId, NEW_DATE_FORMAT, null);
                var epochTimeValue = TimeConvertors.ConvertToEpochTime(dateValue);

                // An epoch value of zero or less is written as an empty string.
                return epochTimeValue <= 0 ? string.Empty : epochTimeValue.ToString();
            }
            else
            {
                Logger.Debug($"{nameof(ConvertFixedSessionIdToEpochTime)} failed, since the value  '{fixedSessionId}'  is not a {ADMIN_MACHINE_IDENTIFIER_LENGTH} digits long value.");
            }

            // Any value that is not 14 digits also yields an empty string.
            return string.Empty;
        }

        private string ConvertUserType(string val)
        {
            // The checks run in order on substrings, and the replace needs the full constant. For
            // example, "NT AUTHORITY\SYSTEM" becomes "|S", but "NT AUTHORITY\LOCAL SYSTEM" matches
            // SYSTEM first, does not equal CONST_SYSTEM, and so comes back unchanged.
            if (val.Contains(CONST_SYSTEMSHORT))
            {
                return val.Replace(CONST_SYSTEM, "|S");
            }
            else if (val.Contains(CONST_NETWORK))
            {
                return val.Replace(CONST_NETWORKSERVICE, "|N");
            }
            else if (val.Contains(CONST_LOCAL))
            {
                return val.Replace(CONST_LOCALSERVICE, "|L");
            }
            return val;
        }

        /// <summary>
        /// This helper, like most of the Is* helpers, matches only General-type columns, and it
        /// compares field names without regard to case.
        /// </summary>
        private static bool IsProc_sAccount(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("sAccount", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        private static bool IsProcess_sSessionName(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("sSessionName", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        private static bool IsProc_oClientIP(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("oClientIP", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        private static bool IsProcess_sOSCaption(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("sOSCaption", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        private static bool IsProcessSystemType(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("ProcSystemType", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        private static bool IsProcess_sName(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                return col.ZalriVioField.Equals("sName", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Unlike the other helpers, this one ignores ColumnType and accepts either of two field
        /// names.
        /// </summary>
        private static bool IsProcessSessionObjectGuidColumn(InputColumnMap col)
        {
            bool isValid = col.ZalriVioField.Equals("SessionObjectGuid", StringComparison.InvariantCultureIgnoreCase);
            bool isIdentifier = col.ZalriVioField.Equals("SessionIdentifier", StringComparison.InvariantCultureIgnoreCase);
            return isValid || isIdentifier;
        }

        private static bool IsWorkingSetSizeColumn(InputColumnMap col)
        {
            if (col.ColumnType == InputTablesColumnsType.General)
            {
                // Only this column gets the megabyte scaling in FormatSingle.
                return col.ZalriVioField.Equals("WorkingSetSize", StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }
    }
}
