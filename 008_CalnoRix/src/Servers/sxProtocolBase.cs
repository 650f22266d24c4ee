using System;
using System.Threading;

namespace CalnoRix.Servers
{
    /// <summary>
    /// A protocol to a server, named or given by address, whose availability the derived class
    /// checks (GetAvailabilityStatus). The check runs once at creation, in the background when
    /// asked to, or every given number of seconds.
    /// </summary>
    public abstract class sxProtocolBase : IDisposable
    {
        protected string _sServerName;
        protected string _sLastError;
        protected readonly sxAvailabilitysIconSet _oIcons;
        private Timer _oTimer;
        private e_Availability_Status _eStatus = e_Availability_Status.UKNOWN;

        protected sxProtocolBase(string Name_or_IP, bool bAsync)
        {
            _sServerName = Name_or_IP;
            if (bAsync)
                ThreadPool.QueueUserWorkItem(state => UpdateAvailability());
            else
                UpdateAvailability();
        }

        protected sxProtocolBase(string Name_or_IP, int Update_Availability_Interval_In_Seconds)
        {
            _sServerName = Name_or_IP;
            TimeSpan interval = TimeSpan.FromSeconds(Update_Availability_Interval_In_Seconds);
            _oTimer = new Timer(state => UpdateAvailability(), null, TimeSpan.Zero, interval);
        }

        protected sxProtocolBase(string Name_or_IP, int Update_Availability_Interval_In_Seconds, sxAvailabilitysIconSet Server_Status_Icons)
            : this(Name_or_IP, Update_Availability_Interval_In_Seconds)
        {
            _oIcons = Server_Status_Icons;
        }

        public string sServerName
        {
            get { return _sServerName; }
        }

        public e_Availability_Status eAvailabilityStatus
        {
            get { return _eStatus; }
        }

        public void UpdateAvailability()
        {
            _eStatus = GetAvailabilityStatus();
        }

        protected abstract e_Availability_Status GetAvailabilityStatus();

        public virtual void Dispose()
        {
            if (_oTimer != null)
            {
                _oTimer.Dispose();
                _oTimer = null;
            }
        }
    }
}
