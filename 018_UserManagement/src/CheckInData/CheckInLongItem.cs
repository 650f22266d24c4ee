/*
 * Stores a named check-in value as a 64-bit whole number by parsing the assigned value's text form
 * as a long; failures are logged and leave the stored value as it was.
 */
using log4net;
using System;

namespace UserManagement.CheckInData
{
    public class CheckInLongItem : CheckInDataItem
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CheckInLongItem));

        public CheckInLongItem(string name, int index) : base(name, index)
        {
        }

        private long _value;
        public override object Value
        {
            set
            {
                string parseValue = value != null ? value.ToString() : null;
                string parseValueType = value?.GetType().ToString();

                try
                {
                    long parseLong;
                    if (long.TryParse(parseValue, out parseLong))
                    {
                        _value = parseLong;
                    }
                    else
                    {
                        // A value like "9000000000" parses here even though it exceeds the int
                        // range, while "abc" or null keeps the previous value.
                        Logger.Warn("Failed to Int64.TryParse() on parameter = " + Name + ", ParseValue = " + parseValue + ", ParamType - " + parseValueType);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged with the name, text and type, then rethrown to the
                    // caller.
                    Logger.Error("Exception " + ex.ToString() + " occurs on parameter " + Name
                            + ",  ParseValue = " + parseValue + ", ParamType - " + parseValueType);
                    throw;
                }
            }
            get { return _value; }
        }
    }
}
