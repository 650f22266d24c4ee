/*
 * Carries settable flags with an event raised before a check-in; every flag starts false, and any
 * handler may set Cancel or the others.
 */
using System;

namespace CalnoRix.ZalriVio.Login
{
    public class BeforeCheckInEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public bool IsCheckInOnForeground { get; set; }
        public bool IsActiveForm { get; set; }
        public bool IsCheckInProcessOnForeground { get; set; }
        public bool IsCheckInSessionOnForeground { get; set; }
    }
}
