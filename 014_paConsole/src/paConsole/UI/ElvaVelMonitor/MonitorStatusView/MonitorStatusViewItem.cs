/*
 * Wraps one monitor client manager as a list item with a display name and a 16x16 status icon.
 * Setting Img raises PropertyChanged so bound views can refresh. The constructor takes the name
 * from the server's FQDN and picks the first icon through SetImage, which callers can call again
 * when the state changes. Global alert flags take precedence over the client's own state.
 */
using System.ComponentModel;
using System.Drawing;
using EmbeddedImages = paConsole.UI.Properties.Resources;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace paConsole.UI.ElvaVelMonitor.MonitorStatusView
{
    public class MonitorStatusViewItem : INotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// The three status icons are loaded once and shared by all items.
        /// </summary>
        private static readonly Image m_imgGreen = EmbeddedImages.Green_16x16;
        private static readonly Image m_imgOrange = EmbeddedImages.Orange_16x16;
        private static readonly Image m_imgRed = EmbeddedImages.Red_16x16;

        private WcfDorveTiaClientManager m_monitor;
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(propname));
            }
        }
        #endregion
        #region Properties

        protected Image m_img;
        public Image Img
        {
            get { return m_img; }
            set 
            { 
                m_img = value;
                // Only Img raises PropertyChanged; changes to Name are not announced.
                OnPropertyChanged("Img");
            }
        }

        protected string m_name;
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        #endregion

        public MonitorStatusViewItem(WcfDorveTiaClientManager monitor)
        {
            m_monitor = monitor;
            this.Name = monitor.ServerFQDN;
            SetImage(monitor.MonitorClientState, monitor.MismatchVersion);
        }
        #region Methods
        public void SetImage(eMonitorClientState status,bool  allNeedUpgrade)
        {
            // The offline-service flag is checked first, so it shows orange even when a version
            // mismatch would otherwise show red.
            if (CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsOfflineService)
            {
                this.Img = m_imgOrange;
                return;
            }
            // A dispatcher penalty or a version mismatch shows red whatever the client state is.
            if (CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsDispatcherPanelty || allNeedUpgrade)
            {
                this.Img = m_imgRed;
                return;
            }
            // Any state other than Ready, Warning or Error leaves the current image unchanged, so
            // when called from the constructor Img stays null.
            switch (status)
            {
                case eMonitorClientState.Ready:
                    this.Img = m_imgGreen;
                    break;
                case eMonitorClientState.Warning:
                    this.Img = m_imgOrange;
                    break;
                case eMonitorClientState.Error:
                    this.Img = m_imgRed;
                    break;
            }
        }

        public WcfDorveTiaClientManager GetMonitor()
        {
            return m_monitor;
        }
        #endregion
    }
}
