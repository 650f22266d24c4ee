/*
 * Wraps one ClusterSiteManager as a bindable row for the management dialog. The constructor
 * subscribes to six manager change events, and each handler re-raises it through InvokeNotify as
 * PropertyChanged, using the name of the matching pass-through property. Those properties read
 * straight from the manager and return an empty string when there is none. State,
 * StateDescription, SiteImageState, the flags and the timestamp are local values set by callers.
 * Callers must call Dispose to detach the six handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using System.Drawing;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public class SiteBindedObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for the PropertyChanged accessors below, which update it without a
        /// lock.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private  ClusterSiteManager monitorSiteManager;
        private string stateDescription;
        private string state;
        private bool isRunning;
        private bool isDefault = false;
        private bool isGlobal = false;
        private System.DateTime lastTimeStamp;

        public SiteBindedObject(ClusterSiteManager monitorSiteManager)
        {
            if (monitorSiteManager == null)
            {
                // With a null manager nothing is subscribed and SiteImageState stays null. Every
                // pass-through property then returns an empty string, and Dispose does nothing.
                return;
            }
            
            MonitorSiteManager = monitorSiteManager;

            // These six subscriptions are mirrored one for one in Dispose. Keep both lists in step
            // when adding an event, or the manager keeps a reference to this object.
            MonitorSiteManager.NameChanged += new EventHandler<EventArgs>(clusterSiteManager_NameChanged);
            MonitorSiteManager.AvailableMonitorsChanged += new EventHandler<EventArgs>(monitorSiteManager_AvailableMonitorsChanged);

            MonitorSiteManager.TotalDataSourcesChanged += MonitorSiteManager_TotalDataSourcesChanged;
            MonitorSiteManager.ConnectedInboundDataSourcesChanged += MonitorSiteManager_ConnectedInboundDataSourcesChanged;
            MonitorSiteManager.ConnectedOutboundDataSourcesChanged += MonitorSiteManager_ConnectedOutboundDataSourcesChanged;

            MonitorSiteManager.DescriptionChanged += MonitorSiteManager_DescriptionChanged;
            // The assignment goes through the setter, but nobody can be subscribed yet, so no
            // notification is raised.
            SiteImageState = paConsole.UI.Properties.Resources.New_Site_Added;
        }

        private void MonitorSiteManager_DescriptionChanged(object sender, EventArgs e)
        {
            InvokeNotify("Description");
        }

        private void MonitorSiteManager_TotalDataSourcesChanged(object sender, EventArgs e)
        {
            InvokeNotify("TotalDataSources");
        }

        private void MonitorSiteManager_ConnectedInboundDataSourcesChanged(object sender, EventArgs e)
        {
            InvokeNotify("ConnectedInboundDataSources");
        }

        private void MonitorSiteManager_ConnectedOutboundDataSourcesChanged(object sender, EventArgs e)
        {
            InvokeNotify("ConnectedOutboundDataSources");
        }

        private void monitorSiteManager_AvailableMonitorsChanged(object sender, EventArgs e)
        {
            InvokeNotify("AvailableMonitors");
        }

        private void clusterSiteManager_NameChanged(object sender, EventArgs e)
        {
            InvokeNotify("Name");
        }

        /// <summary>
        /// The class does not implement IDisposable, so nothing calls this automatically.
        /// Unsubscribing with a new delegate instance works because delegates compare equal on
        /// target and method.
        /// </summary>
        public void Dispose()
        {
            if (MonitorSiteManager != null)
            {
                MonitorSiteManager.NameChanged -= new EventHandler<EventArgs>(clusterSiteManager_NameChanged);
                MonitorSiteManager.AvailableMonitorsChanged -= new EventHandler<EventArgs>(monitorSiteManager_AvailableMonitorsChanged);

                MonitorSiteManager.TotalDataSourcesChanged -= MonitorSiteManager_TotalDataSourcesChanged;
                MonitorSiteManager.ConnectedInboundDataSourcesChanged -= MonitorSiteManager_ConnectedInboundDataSourcesChanged;
                MonitorSiteManager.ConnectedOutboundDataSourcesChanged -= MonitorSiteManager_ConnectedOutboundDataSourcesChanged;

                MonitorSiteManager.DescriptionChanged -= MonitorSiteManager_DescriptionChanged;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler assumed;
                PropertyChangedEventHandler handler2;
                // Compare-and-swap loop: build the combined list from the snapshot, and store it
                // only if the field still holds that snapshot. Otherwise retry with the value
                // CompareExchange returned. If two threads add at once, the loser retries on top
                // of the winner's list, so neither handler is lost.
                do
                {
                    assumed = handler;
                    handler2 = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, handler2, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler assumed;
                PropertyChangedEventHandler handler2;
                do
                {
                    assumed = handler;
                    // Removing a handler that is not in the list returns the same list, so the
                    // swap succeeds and nothing changes.
                    handler2 = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, handler2, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread. For the manager relays, that is
        /// whichever thread raised the manager's event.
        /// </summary>
        private void InvokeNotify(string key)
        {
            if (this.propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(key));
            }
        }

        #endregion

        public ClusterSiteManager MonitorSiteManager
        {
            get
            {
                return monitorSiteManager;
            }
            private set
            {
                monitorSiteManager = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            private set
            {
                isRunning = value;
            }
        }

        public Image SiteImageState
        {
            get
            {
                return siteImageState;
            }
            set
            {
                // This is a reference comparison, so assigning the same Image instance raises
                // nothing.
                if ((siteImageState != value))
                {
                    siteImageState = value;
                    InvokeNotify("SiteImageState");
                }
            }
        }

        public string State
        {
            get
            {
                return state;
            }

            set
            {
                // The comparison ignores case. Changing "Running" to "RUNNING" keeps the old text,
                // leaves the timestamp alone and raises nothing. Null to "" still counts as a
                // change.
                if (string.Compare(state, value, true) != 0)
                {
                    state = value;
                    // Records local time only when State really changes. LastTimeStamp raises no
                    // notification of its own.
                    LastTimeStamp = DateTime.Now;
                    InvokeNotify("State");
                }
            }
        }

        public string StateDescription
        {
            get
            {
                return stateDescription;
            }

            set
            {
                // The incoming text is compared before any suffix is added. A stored description
                // that already carries the suffix therefore differs from the same bare text.
                if (string.Compare(stateDescription, value, true) != 0)
                {
                    // When the alerts factory reports its incident penalty, a notice with the
                    // penalty start time is appended. It is skipped when the stored description
                    // already contains that exact notice. Example: stored "OK", new "Down" gives
                    // "Down" followed by the notice text.
                    if (CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsDispatcherPanelty)
                    {
                        string panelty = string.Format(" Incident reporting suspended - daily limit exceeded since {0}.", CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsDispatcherPaneltySince.ToString());
                        if (string.IsNullOrEmpty(stateDescription) || !stateDescription.Contains(panelty))
                        {
                            value += panelty;                            
                        }
                    }

                    stateDescription = value;
                    InvokeNotify("StateDescription");
                }
            }
        }

        /// <summary>
        /// The pass-through properties below raise PropertyChanged only when the manager raises the
        /// matching event. SiteId has no such relay.
        /// </summary>
        public string SiteId
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.Id;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Name
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Description
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string AvailableMonitors
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.AvailableMonitors;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string TotalDataSources
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    // The manager's integer count is formatted with the current culture.
                    return MonitorSiteManager.TotalDataSourcesInConfigInt.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string ConnectedInboundDataSources
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.ConnectedInboundDataSources;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ConnectedOutboundDataSources
        {
            get
            {
                if (MonitorSiteManager != null)
                {
                    return MonitorSiteManager.ConnectedOutboundDataSources;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Plain flags that raise no notification, so a bound view does not refresh when they
        /// change.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }

        public bool IsGlobal
        {
            get
            {
                return isGlobal;
            }
            set
            {
                isGlobal = value;
            }
        }

        /// <summary>
        /// Always empty; nothing in this class sets an error text.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                return string.Empty;
            }
        }

        public System.DateTime LastTimeStamp
        {
            get
            {
                return lastTimeStamp;
            }
            set
            {
                lastTimeStamp = value;
            }
        }

        /// <summary>
        /// Backing field for SiteImageState; it is null until the constructor runs with a non-null
        /// manager.
        /// </summary>
        private Image siteImageState;
    }
}
