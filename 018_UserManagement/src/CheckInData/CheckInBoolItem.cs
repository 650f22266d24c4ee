/*
 * Stores a boolean check-in value that is set from any object by parsing its string form. The
 * getter returns the last successfully parsed value, which is false until one is set. Unparsable
 * input is logged and ignored, and exceptions are logged and then rethrown.
 */
using System;

namespace UserManagement.CheckInData
{
    public class CheckInBoolItem : CheckInDataItem
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CheckInIntItem));
        private bool mDataValue;
        public CheckInBoolItem(string name, int index)
            : base(name, index)
        {
        }

        public override object Value
        {
            get
            {
                return mDataValue;
            }
            set
            {
                var sValue = value != null ? value.ToString() : null;
                var param_type = value?.GetType().ToString();

                try
                {
                    Boolean res;

                    // Only "True" or "False" in any letter case parse, so "1", "yes" or a null
                    // value fail and leave mDataValue unchanged.
                    if (Boolean.TryParse(sValue, out res))
                    {
                        mDataValue = res;
                    }
                    else
                    {
                        log.Warn("Failed to Boolean.TryParse() on parameter = " + Name + ", ParseValue = " + sValue + ", ParamType - " + param_type);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception " + ex.ToString() + " occurs on parameter " + Name + ",  ParseValue = " + sValue + ", ParamType - " + param_type);
                    throw;
                }

            }
        }

    }

}
