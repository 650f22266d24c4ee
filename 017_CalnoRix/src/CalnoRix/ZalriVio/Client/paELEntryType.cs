/*
 * Wraps an event-log entry type as its name plus an integer code, so entries can be ordered by
 * that code. The constructor and the explicit cast map the enum to the code, GetEntryType maps the
 * code back, ToInt exposes it, and CompareTo orders against another instance or a raw int.
 */
using System;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client
{
    public class paELEntryType : IComparable
    {
        /// <summary>
        /// Public code constants that match the literals set in the constructor and read in
        /// GetEntryType.
        /// </summary>
        public static readonly int Error = 1;
        public static readonly int FailureAudit = 2;
        public static readonly int Information = 3;
        public static readonly int SuccessAudit = 4;
        public static readonly int Warning = 0;
        private int iIntValue;
        private string sValue;

        public paELEntryType(paEventLogEntryType eType)
        {
            sValue = eType.ToString();
            // An enum value not listed below leaves the code at its default of 0, which
            // GetEntryType reads back as Warning, while the name still keeps the real value.
            switch (eType)
            {
                case paEventLogEntryType.Error:
                    iIntValue = 1;
                    return;

                case paEventLogEntryType.Warning:
                    iIntValue = 0;
                    return;

                case paEventLogEntryType.Information:
                    iIntValue = 3;
                    return;

                case paEventLogEntryType.SuccessAudit:
                    iIntValue = 4;
                    return;

                case paEventLogEntryType.FailureAudit:
                    iIntValue = 2;
                    return;
            }
        }

        public override string ToString()
        {
            return this.sValue;
        }

        public int CompareTo(object obj)
        {
            // A boxed int is compared directly with the code; for example, Error (1) against 0
            // gives a positive result.
            if (obj is int)
            {
                return this.iIntValue.CompareTo((int)obj);
            }
            paELEntryType et = null;
            et = obj as paELEntryType;
            if (et == null)
            {
                // Null, or an object of any other type, counts as equal.
                return 0;
            }
            return this.iIntValue.CompareTo(et.iIntValue);
        }

        public paEventLogEntryType GetEntryType()
        {
            switch (this.iIntValue)
            {
                case 0:
                    return paEventLogEntryType.Warning;

                case 1:
                    return paEventLogEntryType.Error;

                case 2:
                    return paEventLogEntryType.FailureAudit;

                case 3:
                    return paEventLogEntryType.Information;

                case 4:
                    return paEventLogEntryType.SuccessAudit;
            }
            return paEventLogEntryType.Warning;
        }

        public static explicit operator paELEntryType(paEventLogEntryType Type)
        {
            return new paELEntryType(Type);
        }

        public int ToInt()
        {
            return this.iIntValue;
        }
    }
}
