/*
 * Event data for a completed action: two synchronized dictionaries of per-provider results plus a
 * text message. All three are set by the constructor and stay writable afterwards.
 */
using System;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.InstalledSoftwareControllerShared;


namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class ActionCompletedMainFormEventArgs : EventArgs
    {
        private SynchronizedDictionary<ProviderDescriptor, ActionResultValue> _result1;
        private SynchronizedDictionary<ProviderDescriptor, ActionResultValue> _result2;
        private string _message;


        /// <summary>
        /// Stores the arguments unchecked, so null dictionaries or a null message pass straight
        /// through to handlers.
        /// </summary>
        public ActionCompletedMainFormEventArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result1, SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result2, string msg)
        {
            Result1 = result1;
            Result2 = result2;
            Message = msg;
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result1 {
            get { return _result1; }
            set { _result1 = value; }
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result2 {
            get { return _result2; }
            set { _result2 = value; }
        }

        public string Message {
            get { return _message; }
            set { _message = value; }
        }
    }
}
