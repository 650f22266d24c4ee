/*
 * Event data that carries two thread-synchronized dictionaries of per-provider action results and
 * a message string. The constructor fills all three, and each can be replaced later through its
 * plain get/set property.
 */
using System;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.ServicesDashboardShared;

namespace CalnoRix.ServicesDashboardUI.Controls
{
    public class ActionCompletedMainFormEventArgs : EventArgs
    {
        private SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result1;
        private SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result2;
        private string message;

        /// <summary>
        /// The dictionaries are stored as given, not copied, so changes the sender makes to them
        /// afterwards show through to the handlers.
        /// </summary>
        public ActionCompletedMainFormEventArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result1, SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result2, string msg)
        {
            Result1 = result1;
            Result2 = result2;
            Message = msg;
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result1
        {
            get { return result1; }
            set { result1 = value; }
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result2
        {
            get { return result2; }
            set { result2 = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
