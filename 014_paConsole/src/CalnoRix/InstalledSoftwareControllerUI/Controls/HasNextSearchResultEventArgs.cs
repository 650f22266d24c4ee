/*
 * Event data carrying one flag, Enable, set at construction and writable afterwards.
 */
using System;


namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class HasNextSearchResultEventArgs : EventArgs
    {
        private bool _enable;

        public HasNextSearchResultEventArgs(bool enable)
        {
            Enable = enable;
        }

        public bool Enable {
            get { return _enable; }
            set { _enable = value; }
        }
    }
}
