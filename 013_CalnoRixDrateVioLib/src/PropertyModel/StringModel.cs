/*
 * String operators for rules, marked with ModelOperator so PropertyModelDescriptor exposes them.
 * It also supplies culture-sensitive equality and ordering overrides for the comparable base.
 */
using System;
using System.ServiceProcess;
using CalnoRix.DrateVio.Lib.Reflection;

namespace CalnoRix.DrateVio.Lib.PropertyModel
{
    [PropertyModel]
    public class StringModel : ComplarablePropertyModelBase<string>
    {
        public StringModel()
            : base()
        {
        }

        [ModelOperator]
        public bool Contains(string @this, object value)
        {
            // Convert.ToString turns null into an empty string, so a null value doesn't throw.
            // Contains compares ordinally, while StartsWith and EndsWith use the current culture.
            return Convert.ToString((object)@this).Contains(Convert.ToString(value));
        }

        [ModelOperator]
        public bool StartsWith(string @this, object value)
        {
            return Convert.ToString((object)@this).StartsWith(Convert.ToString(value));
        }


        [ModelOperator]
        public bool EndsWith(string @this, object value)
        {
            return Convert.ToString((object)@this).EndsWith(Convert.ToString(value));
        }

        [ModelOperator]
        public bool IsEmpty(string @this)
        {
            return string.IsNullOrEmpty(@this);
        }

        [ModelOperator]
        public bool IsNotEmpty(string @this)
        {
            return !string.IsNullOrEmpty(@this);
        }

        protected override bool CompareEquality(string value1, object value2)
        {
            // value2 is made a string first, with null becoming empty; the comparison is
            // case-sensitive.
            return string.Compare(value1, Convert.ToString(value2)) == 0;
        }

        protected override int Compare(string value1, object value2)
        {
            return string.Compare(value1, Convert.ToString(value2));
        }
    }
}
