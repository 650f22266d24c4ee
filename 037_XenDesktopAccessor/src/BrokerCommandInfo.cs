/*
 * Tracks a penalty window for one command. SetPenalty marks the command as penalized until the
 * configured number of minutes from now. isPenalty reports the flag and clears it lazily once that
 * time has passed.
 */
using System;
namespace XenDesktopAccessor
{
    /// <summary>
    /// it asserts that BrokerCommandInfo instance per host is atomic.
    /// </summary>
    public class BrokerCommandInfo
    {
        private bool _panelty;
        private DateTime _timeStamp;
        private string _uri;

        public string CommandName { get; set; }
        public Action<Object> CommandAction { get; set; }
        public bool InPanelty { get => _panelty; private set => _panelty = value; }
        public DateTime PaneltyTimestamp { get => _timeStamp; private set => _timeStamp = value; }
        public string Uri { get => _uri; private set => _uri = value; }

        internal bool isPenalty(string uri = null)
        {
            // The flag resets only when this is called after expiry. With the default of 10
            // minutes, a penalty set at time T still reads true until T plus 10 minutes.
            if (this.InPanelty)
            {
                if (DateTime.Now > PaneltyTimestamp)
                {
                    InPanelty = false;
                }
            }
            return InPanelty;
        }
        internal void SetPenalty(string uri = null)
        {
            InPanelty = true;
            PaneltyTimestamp = DateTime.Now.Add(TimeSpan.FromMinutes(ConfigEncap.Instance.TimeOutPaneltyInMinutes));
            Uri = uri;
        }
    }
}
