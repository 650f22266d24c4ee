/*
 * Stores a named check-in value as text, converting whatever is assigned with Convert.ToString,
 * with no parsing or logging.
 */
using System;

namespace UserManagement.CheckInData
{
    public class CheckInStringItem : CheckInDataItem
    {
        public CheckInStringItem(string name, int index) : base(name, index)
        {
        }

        private string _value;
        public override object Value
        {
            set { _value = Convert.ToString(value); }
            get { return _value; }
        }
    }
}
