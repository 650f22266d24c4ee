/*
 * Event data holding one Enable flag, set by the constructor and still writable afterwards through
 * its property.
 */
using System;

namespace CalnoRix.ServicesDashboardUI.Controls
{
    public class HasNextSearchResultEventArgs : EventArgs
    {
        private bool enable;

        public HasNextSearchResultEventArgs(bool enable)
        {
            Enable = enable;
        }

        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
    }
}
