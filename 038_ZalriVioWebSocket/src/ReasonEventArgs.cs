/*
 * Event data carrying a single reason value of any type, which stays null until the code raising
 * the event sets it.
 */
using System;

namespace ZalriVio.WebSocket
{
    public class ReasonEventArgs : EventArgs
    {
        private Object _Reason;

        public ReasonEventArgs()
        {

        }

        public Object Reason
        {
            get
            {
                return _Reason;
            }

            set
            {
                _Reason = value;
            }
        }


    }
}
