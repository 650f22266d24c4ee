/*
 * Wraps a client state enum value together with a progress count and an error message, so that the
 * wrapper can be compared, ordered and converted much like the enum itself. Implicit conversions
 * in both directions let it stand in for the enum, and a null wrapper reads as Disconnected.
 * Changing State resets Progress, so callers must set State before Progress. Comparisons order by
 * state first, then by progress, then by error message.
 */
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ClientStateEx : IComparable, IConvertible
    {
        private eClientState mClientState;
        private string mErrorMessage;
        private int mProgress;

        public eClientState State
        {
            get { return mClientState; }
            set
            {
                // Progress is reset only on a real change. Setting UpgradeNeeded while already in
                // UpgradeNeeded keeps a Progress of 40, but switching to Disconnected drops it to
                // 0.
                if (mClientState != value)
                {
                    mClientState = value;
                    Progress = 0;
                }
            }
        }
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set { mErrorMessage = value; }
        }
        public int Progress
        {
            get { return mProgress; }
            set { mProgress = value; }
        }

        #region IComparable Members

        /// <summary>
        /// A null or unrelated object sorts before this one (result 1). A bare enum is compared
        /// with State only, ignoring Progress and ErrorMessage.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            if (obj is ClientStateEx)
            {
                ClientStateEx lState = (ClientStateEx)obj;
                return CompareToClientState(lState);
            }
            else if (obj is eClientState)
            {
                return State.CompareTo(obj);
            }

            return 1;
        }
        /// <summary>
        /// Orders by State, then Progress, then ErrorMessage via culture-sensitive String.Compare,
        /// where a null message sorts before any text.
        /// </summary>
        private int CompareToClientState(ClientStateEx lState)
        {
            if (State != lState.State)
            {
                return State.CompareTo(lState.State);
            }
            int iResult = Progress.CompareTo(lState.Progress);
            if (iResult != 0)
            {
                return iResult;
            }
            iResult = String.Compare(ErrorMessage, lState.ErrorMessage);
            return iResult;
        }

        #endregion

        #region IConvertible Members

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Each of these conversions passes only State to Convert, so Progress and ErrorMessage
        /// play no part in the result.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(State);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(State);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(State);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(State);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(State);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(State);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(State);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(State);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(State);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(State);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(State);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ToString();
        }

        /// <summary>
        /// Returns the wrapper itself for any type it can be assigned to, such as object or
        /// IComparable, and the enum for eClientState; any other target converts State.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            Type type = GetType();
            if (conversionType.IsAssignableFrom(type))
            {
                return this;
            }
            if (conversionType == typeof(eClientState))
            {
                return State;
            }
            return Convert.ChangeType(State, conversionType);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(State);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(State);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(State);
        }
        #endregion

        /// <summary>
        /// Only UpgradeNeeded gets spaced display text; every other state prints its enum name.
        /// </summary>
        public override string ToString()
        {
            if (State == eClientState.UpgradeNeeded)
                return "Upgrade Needed";
            return State.ToString();
        }

        /// <summary>
        /// Builds a new wrapper with Progress 0 and a null ErrorMessage.
        /// </summary>
        public static implicit operator ClientStateEx(eClientState state)
        {
            return new ClientStateEx() { State = state };
        }

        public static implicit operator eClientState(ClientStateEx state)
        {
            if (state == null)
                return eClientState.Disconnected;

            return state.State;
        }
    }
}
