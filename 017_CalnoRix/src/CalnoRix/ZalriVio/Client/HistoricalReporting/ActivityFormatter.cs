/*
 * Turns single column values into quoted text fields. GetValueString picks a formatter from the
 * value's runtime type, and each protected Format method appends to a shared StringBuilder, so a
 * subclass can override one type's handling and keep the rest. Strings lose double quotes and line
 * breaks, dates go out as UTC text and enums as numbers. GetDefaultFormatterValue lets a subclass
 * fall back to the provider's default formatter.
 */
using System;
using System.Text;
using System.Globalization;
using CalnoRix.Configuration;
using CalnoRix.General;
using CalnoRix.ZalriVio.Uploader;
using static CalnoRix.ZalriVio.Utils;
using log4net;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;
using IActivityFormatter = CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.IActivityFormatter;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ActivityFormatter : IActivityFormatter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ActivityFormatter));

        protected static readonly DateTime _agentDefaultDateTime = DateTime.MinValue.ToLocalTime();
        protected static readonly DateTime _epoc = new DateTime(1970, 1, 1,0,0,0, DateTimeKind.Utc);
        protected readonly IActivityFormatProvider _provider;

        public ActivityFormatter(IActivityFormatProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// A null value yields an empty string with no quotes. The checks run in order, and any
        /// type not matched, such as int or double, goes to FormatDefault; for example 7 becomes
        /// "7" with the quotes included.
        /// </summary>
        public virtual string GetValueString(object value, InputColumnMap col)
        {
            StringBuilder sb = new StringBuilder();
            if (value != null)
            {
                if (value is Single)
                {
                    FormatSingle(value, col, sb);
                }
                else if (value is System.DateTime)
                {
                    FormatDateTime(value, col, sb);
                }
                else if (value is string)
                {
                    FormatString(value, col, sb);
                }
                else if (value.GetType().IsEnum)
                {
                    FormatEnum(value, col, sb);
                }
                else if (value is bool)
                {
                    FormatBoolean(value, col, sb);
                }
                else
                {
                    FormatDefault(value, col, sb);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The object form of a value: it is kept as it is, with no text formatting.
        /// </summary>
        public virtual object GetValue(object value, InputColumnMap col)
        {
            return value;
        }

        /// <summary>
        /// Converts dt to UTC, treating an Unspecified kind as local, and returns 0 for any time
        /// before 1970-01-01 UTC instead of a negative count. Example: 1970-01-01 00:00:01 UTC
        /// gives 1000.
        /// </summary>
        public static long GetEpocInMilliseconds(DateTime dt)
        {
            if (dt.ToUniversalTime() < _epoc)
            {
                return 0;
            }
            return (long)(dt.ToUniversalTime() - _epoc).TotalMilliseconds;
        }

        protected virtual void FormatBoolean(object value, InputColumnMap col, StringBuilder sb)
        {
            FormatDefault(value, col, sb);
        }

        protected virtual void FormatDefault(object value, InputColumnMap col, StringBuilder sb)
        {
            // The invariant culture keeps a dot as the decimal separator on any locale. Swapping
            // double quotes for single ones keeps the value from closing its own quotes early. A
            // bool comes out as "True" or "False".
            string sValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            sValue = sValue.Replace('"', '\'');
            sb.Append('"').Append(sValue).Append('"');
        }

        protected virtual void FormatEnum(object value, InputColumnMap col, StringBuilder sb)
        {
            sb.Append('"').Append(Convert.ToInt32(value)).Append('"');
        }

        protected virtual void FormatString(object value, InputColumnMap col, StringBuilder sb)
        {
            string sValue = (string)value;
            // sValue is typed string, so overload resolution picks the non-virtual string overload
            // below instead of calling this method again.
            FormatString(sValue, col, sb);
        }

        protected virtual bool NeedToAddQuotes(String val)
        {
            return true;
        }

        protected virtual void FormatDateTime(object value, InputColumnMap col, StringBuilder sb)
        {
            DateTime date = GetDate((DateTime)value);
            sb.Append('"').Append(date.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture)).Append('"');
        }

        protected virtual void FormatSingle(object value, InputColumnMap col, StringBuilder sb)
        {
            try
            {
                float f = (float)value;
                // Negative values append nothing, which leaves the field empty and unquoted. Other
                // values keep at most two decimals: 3.14159 gives "3.14" and 0.004 gives "0".
                if (f >= 0)
                    sb.Append('"').Append(f.ToString("#0.##", CultureInfo.InvariantCulture)).Append('"');
            }
            catch (Exception ex)
            {
                logger.Error("Can't convert the value to float", ex);
            }
        }

        protected void FormatString(string val, InputColumnMap col, StringBuilder sb)
        {
            // Double quotes are replaced first. ReplaceNewLines then turns each LF into <br> and
            // drops each CR, so a multi-line value stays on one output line.
            val = val.Replace('"', '\'');
            val = ReplaceNewLines(val);
            val = sxFormatString.ReplaceAsciiChar(149, '\'', val);
            // NeedToAddQuotes returns true in this class; a subclass override can make the value
            // be written bare.
            if (NeedToAddQuotes(val))
            {
                sb.Append('"').Append(val).Append('"');
            }
            else
            {
                sb.Append(val);
            }
        }

        protected DateTime GetDate(DateTime dateTime)
        {
            // Years up to 1800 count as unset and map to the 1970 epoch, so FormatDateTime writes
            // DateTime.MinValue as "01/01/1970 00:00:00.000".
            if (dateTime.Year > 1800)
            {
                return dateTime.ToUniversalTime();
            }

            return _epoc;
        }

        private static string ReplaceNewLines(string value)
        {
            StringBuilder result = new StringBuilder();
            if (!String.IsNullOrEmpty(value))
            {
                foreach (char s in value)
                {
                    switch (s)
                    {
                        case '\n':
                            result.Append("<br>");
                            break;
                        case '"':
                            result.Append("'");
                            break;
                        case '\r':
                            break;
                        default:
                            result.Append(s);
                            break;
                    }
                }
            }
            return result.ToString();
        }

        protected object GetDefaultFormatterValue(object value, InputColumnMap col)
        {
            ActivityFormatter defaultFormatter = _provider.DefaultFormatter;
            // The object cast forces a reference comparison. When this instance is itself the
            // default formatter, null is returned instead of delegating to itself; otherwise the
            // default formatter's quoted text comes back.
            if ((object)defaultFormatter == this)
            {
                return null;
            }

            return defaultFormatter.GetValueString(value, col);
        }
    }
}
