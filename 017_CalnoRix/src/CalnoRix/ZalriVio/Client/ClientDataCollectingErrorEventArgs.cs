/*
 * Event data for a client data-collection error, carrying an optional message and an optional
 * exception. Each constructor fills only what it is given, and both remain settable afterwards
 * through the properties.
 */
using System;
namespace CalnoRix.ZalriVio.Client
{
    public class ClientDataCollectingErrorEventArgs : EventArgs
    {
        private Exception _Exp;
        private string _Message;
        /// <summary>
        /// The parameterless form leaves both Message and Exp null, so handlers must cope with
        /// either one being unset.
        /// </summary>
        public ClientDataCollectingErrorEventArgs()
        {

        }

        public ClientDataCollectingErrorEventArgs(string message, Exception exp)
        { 
            Message = message;
            Exp = exp;
        }
        public ClientDataCollectingErrorEventArgs(string message)
        {
            Message = message;
        }

        public ClientDataCollectingErrorEventArgs(Exception exp)            
        {
            Exp = exp;
        }
        public Exception Exp
        {
            get
            {
                return _Exp;
            }
            set
            {
                _Exp = value;
            }
        }

        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
            }
        }
    }
}
