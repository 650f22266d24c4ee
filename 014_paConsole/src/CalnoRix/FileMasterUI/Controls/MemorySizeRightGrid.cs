/*
 * MemorySizeRightGrid wraps a byte count as an unsigned 64-bit value and shows it as a short text
 * such as "1.5 (KB)". Implicit conversions to and from UInt64 let callers use it like a number,
 * and the comparison operators and CompareTo order values by that number. The IConvertible members
 * pass the stored value through System.Convert, so a grid or a sort that goes through IConvertible
 * sees the plain number.
 */
using System;
namespace CalnoRix.FileMasterUI.Controls
{
    public struct MemorySizeRightGrid : IComparable, IConvertible
    {
        /// <summary>
        /// Binary units: each step is 1024 times the one below, and ToString uses them as both
        /// thresholds and divisors.
        /// </summary>
        public static readonly UInt64 GIGA = 1L * 1024 * 1024 * 1024;
        public static readonly UInt64 MEGA = 1L * 1024 * 1024;
        public static readonly UInt64 KILO = 1L * 1024;

        /// <summary>
        /// Raw byte count, the only state; a default instance holds 0.
        /// </summary>
        UInt64 iVal;
        /// <summary>
        /// Returns the string representation of the value with format
        /// </summary>
        /// <returns>String value</returns>
        public override string ToString()
        {
            string strSizeName = "";

            // The value is converted to float before scaling, so very large counts keep only about
            // seven significant digits.
            float dSize = (float)iVal;

            // The first threshold reached picks the unit; for example 1536 is below MEGA but at
            // least KILO, so it becomes 1536 / 1024 = 1.5 and shows "1.5 (KB)". Values under 1024,
            // including 0, keep no suffix and show as plain bytes.
            if (dSize >= GIGA)
            {
                dSize = dSize / GIGA;
                strSizeName = " (GB)";
            }
            else if (dSize >= MEGA)
            {
                dSize = dSize / MEGA;
                strSizeName = " (MB)";
            }
            else if (dSize >= KILO)
            {
                dSize = dSize / KILO;
                strSizeName = " (KB)";
            }


            // "#0.##" prints at least one integer digit and at most two decimals, trimming
            // trailing zeros, so 2.0 shows as "2"; the decimal mark follows the current culture.
            String strValue = dSize.ToString("#0.##") + strSizeName;

            return strValue;
        }

        public static implicit operator MemorySizeRightGrid(UInt64 fValue)
        {
            MemorySizeRightGrid oMem = new MemorySizeRightGrid();
            oMem.iVal = fValue;
            return oMem;
        }

        public static implicit operator UInt64(MemorySizeRightGrid oMem)
        {
            return oMem.iVal;
        }


        #region Operator
        /// <summary>
        /// Each operator defers to CompareTo, which boxes the right-hand value.
        /// </summary>
        public static bool operator <(MemorySizeRightGrid One, MemorySizeRightGrid Two)
        {
            return One.CompareTo(Two) < 0;
        }

        public static bool operator <=(MemorySizeRightGrid One, MemorySizeRightGrid Two)
        {
            return One.CompareTo(Two) <= 0;
        }

        public static bool operator >(MemorySizeRightGrid One, MemorySizeRightGrid Two)
        {
            return One.CompareTo(Two) > 0;
        }

        public static bool operator >=(MemorySizeRightGrid One, MemorySizeRightGrid Two)
        {
            return One.CompareTo(Two) >= 0;
        }

        #endregion

        /// <summary>
        /// Two instances compare by their byte counts; any other object is handed to
        /// UInt64.CompareTo, so a boxed UInt64 compares directly by value.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is MemorySizeRightGrid)
            {
                MemorySizeRightGrid o = (MemorySizeRightGrid)obj;
                return iVal.CompareTo(o.iVal);
            }
            else
                return iVal.CompareTo(obj);
        }

        #region IConvertible Members

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// These conversions go through System.Convert, which throws OverflowException when the
        /// byte count does not fit the target type.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(iVal);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(iVal);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(iVal);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(iVal);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(iVal);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(iVal);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(iVal);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(iVal);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(iVal);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(iVal);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(iVal);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return this.ToString();
        }

        /// <summary>
        /// A target type that can hold this struct, such as object or IComparable, gets the struct
        /// itself back; any other type receives the raw count converted by Convert.ChangeType.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            Type iType = this.GetType();
            if (conversionType.IsAssignableFrom(iType))
                return this;

            return Convert.ChangeType(iVal, conversionType);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(iVal);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(iVal);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return this.iVal;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// The float is truncated to a whole byte count before formatting, so 2048.7 becomes 2048
        /// and shows "2 (KB)".
        /// </summary>
        public static string ToMemoryFormat(float value)
        {
            MemorySizeRightGrid m = new MemorySizeRightGrid();
            m.iVal = (ulong)value;

            return m.ToString();
        }
        #endregion
    }
}
