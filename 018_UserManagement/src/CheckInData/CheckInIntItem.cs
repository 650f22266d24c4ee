/*
 * Stores a named check-in value as a whole number by parsing the text form of whatever is assigned
 * as an int; text that does not parse is logged as a warning.
 */
using System;
using log4net;
using Convert = System.Convert;

namespace UserManagement.CheckInData
{
    public class CheckInIntItem : CheckInDataItem
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CheckInIntItem));

        public CheckInIntItem(string name, int index) : base(name, index)
        {
        }

        private decimal _value;
        public override object Value
        {
            set
            {
                // Working from the text form lets a boxed 42 and the string "42" both store 42;
                // null stays null and fails the parse.
                string parseValue = value != null ? value.ToString() : null;
                string parseValueType = value?.GetType().ToString();

                try
                {
                    int parseInt;
                    if (int.TryParse(parseValue, out parseInt))
                    {
                        _value = parseInt;
                    }
                    else
                    {
                        // Text such as "12.5" keeps the previous number, which is zero before any
                        // successful set.
                        Logger.Warn("Failed to int.TryParse() on parameter = " + Name + ", ParseValue = " + parseValue + ", ParamType - " + parseValueType);
                    }
                }
                catch (Exception ex)
                {
                    string message = "Exception " + ex.ToString() + " occurs on parameter " + Name
                            + ",  ParseValue = " + parseValue + ", ParamType - " + parseValueType ;
                    Logger.Error(message);
                    throw;
                }
            }
            get { return _value; }
        }
    }
}
