/*
 * Provides the common base for the cluster UI helpers, plus the small data types they pass around.
 * Each helper is built with a console engine and a monitor manager, which the base keeps. Derived
 * helpers reach configuration through ConsoleEngine, and sites or monitors through MonitorManager.
 * The event-argument classes carry an item and a remove flag to listeners.
 * MonitorInstallationStatus tracks one machine's install and notifies bound views when its text
 * fields change, while MonitorInstallParams holds the install options.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// Both setters are private, so derived helpers cannot replace the engine or the manager. The
    /// values fixed by the constructor are the ones every member reads.
    /// </summary>
    public abstract class CUClusterBaseUIBLLHelper: ICUClusterBaseUIBLLHelper
    {
        /// <summary>
        /// ConsoleEngine
        /// </summary>
        private paConsoleEngine _consoleEngine;
        public paConsoleEngine ConsoleEngine
        {
            get { return this._consoleEngine; }
            private set { this._consoleEngine = value; }
        }

        /// <summary>
        /// MonitorManager
        /// </summary>
        private BelmeZoManager _monitorManager;
        public BelmeZoManager MonitorManager
        {
            get { return this._monitorManager; }
            private set { this._monitorManager = value; }
        }

        /// <summary>
        /// FolderTree
        /// </summary>
        public paFolderTree FolderTree
        {
            // Reads through ConsoleEngine on each access, so it throws NullReferenceException if
            // the helper was built with a null engine.
            get { return this.ConsoleEngine.FolderTree; }
        }

        /// <summary>
        /// Monitor
        /// </summary>
        CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaClientManager _montior;
        /// <summary>
        /// Unlike the engine and manager, this can be replaced by derived classes. The base never
        /// assigns it, so it stays null until a subclass does.
        /// </summary>
        protected CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaClientManager Monitor
        {
            get { return this._montior; }
            set { this._montior = value; }
        }

        public string MonitorId
        {
            // Always empty here, whatever monitor is held in Monitor.
            get { return string.Empty; }
        }

        /// <summary>
        /// The arguments are not checked. Null values are stored as given and only fail when a
        /// member dereferences them.
        /// </summary>
        protected CUClusterBaseUIBLLHelper(paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
        {
            this.ConsoleEngine = oEngine;
            this.MonitorManager = oMonitorManager;
        }
    }


    /// <summary>
    /// Both values are fixed at construction because their setters are private, so every listener
    /// sees the same item and remove flag.
    /// </summary>
    public class KeyChainItemChangeEventArgs : EventArgs
    {
        private CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem _item;
        public CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem item
        {
            get { return this._item; }
            private set { this._item = value; }
        }

        private bool _remove;
        public bool remove
        {
            get { return this._remove; }
            private set { this._remove = value; }
        }

        public KeyChainItemChangeEventArgs(CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem item, bool remove)
        {
            this.item = item;
            this.remove = remove;
        }
    }

    public class DomainIdentityChangeEventArgs : EventArgs
    {
        private CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorDomainIdentity _item;
        public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorDomainIdentity item
        {
            get { return this._item; }
            private set { this._item = value; }
        }

        private bool _remove;
        public bool remove
        {
            get { return this._remove; }
            private set { this._remove = value; }
        }

        public DomainIdentityChangeEventArgs(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorDomainIdentity item, bool remove, bool primaryUpdate)
        {
            this.item = item;
            this.remove = remove;
        }
    }

    /// <summary>
    /// The four string properties raise PropertyChanged only when their value actually changes. The
    /// flags, task, params, setup item and icon are plain fields that notify nobody, so a bound
    /// view will not see changes to them by itself.
    /// </summary>
    public class MonitorInstallationStatus : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private Image _machineIcon;
        private bool _isPassedPrerequisites;
        private bool _isCompleted;
        private bool _isCompletedSuccessfully;
        private System.Threading.Tasks.Task _installTask;
        private MonitorInstallParams _installParam;
        private BelmeZoSetupItem _setupItem;
        private string _dnsname;
        private string _status;
        private string _compName;
        private string _domainDnsName;

        public MonitorInstallationStatus()
        {
        }

        public Image MachineIcon
        {
            get { return this._machineIcon; }
            set { this._machineIcon = value; }
        }

        public string CompName
        {
            get { return this._compName; }
            set
            {
                // The != test is ordinal string equality. A change of case alone still notifies,
                // and assigning the same value again raises nothing.
                if (this._compName != value)
                {
                    this._compName = value;
                    OnPropertyChanged("CompName");
                }
            }
        }

        public string DnsName
        {
            get { return this._dnsname; }
            set
            { 
                if (this._dnsname != value)
                {
                    this._dnsname = value;
                    OnPropertyChanged("DnsName");
                }
            }
        }

        public string Status
        {
            get { return this._status; }
            set
            {
                if (this._status != value)
                {
                    this._status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public string DomainDnsName
        {
            get { return this._domainDnsName; }
            set
            {
                if (this._domainDnsName != value)
                {
                    this._domainDnsName = value;
                    OnPropertyChanged("DomainDnsName");
                }
            }
        }

        /// <summary>
        /// Sets Status and then raises a Status notification unconditionally, so listeners are told
        /// even when the new text equals the old one.
        /// </summary>
        internal void ChangeStatus(string status)
        {
            this.Status = status;
            // The handler is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler listner = this.PropertyChanged;
            if (listner != null) listner(this, new System.ComponentModel.PropertyChangedEventArgs("Status"));
        }

        public bool IsPassedPrerequisites
        {
            get { return this._isPassedPrerequisites; }
            set { this._isPassedPrerequisites = value; }
        }

        public bool IsCompleted
        {
            get { return this._isCompleted; }
            set { this._isCompleted = value; }
        }

        public bool IsCompletedSuccessfully
        {
            get { return this._isCompletedSuccessfully; }
            set { this._isCompletedSuccessfully = value; }
        }

        public System.Threading.Tasks.Task InstallTask
        {
            get { return this._installTask; }
            set { this._installTask = value; }
        }

        public MonitorInstallParams InstallParam
        {
            get { return this._installParam; }
            set { this._installParam = value; }
        }

        public BelmeZoSetupItem SetupItem
        {
            get { return this._setupItem; }
            set { this._setupItem = value; }
        }

        /// <summary>
        /// Completes when every InstallTask has finished or when cancel is signalled, whichever
        /// comes first. Task.Delay with -1 waits forever and ends only through the token. WhenAny's
        /// task does not fault, so failed installs do not surface here and callers must inspect
        /// each InstallTask. With no items, WhenAll is already complete and this returns at once.
        /// </summary>
        public static Task WaitOnAllAsync(IEnumerable<MonitorInstallationStatus> actions, System.Threading.CancellationToken cancel)
        {
            // Every InstallTask must be assigned before this call, because Task.WhenAll throws
            // ArgumentException when any task in the sequence is null.
            Task t = Task.WhenAll(actions.Select(action => action.InstallTask));
            return Task.WhenAny(t, Task.Delay(-1, cancel));
        }

        /// <summary>
        /// Used by the string setters, with the same local copy of the handler as ChangeStatus.
        /// </summary>
        internal void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler listner = this.PropertyChanged;
            if (listner != null) listner(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Holds install options with no validation. Port and Capacity stay zero and the strings stay
    /// null until they are set.
    /// </summary>
    public class MonitorInstallParams
    {
        private int _port;
        public int Port
        {
            get { return this._port; }
            set { this._port = value; }
        }

        private string _alternateDnsName;
        public string AlternateDnsName
        {
            get { return this._alternateDnsName; }
            set { this._alternateDnsName = value; }
        }

        private string _template;
        public string Template
        {
            get { return this._template; }
            set { this._template = value; }
        }

        private int _capacity;
        public int Capacity
        {
            get { return this._capacity; }
            set { this._capacity = value; }
        }

        private string _siteId;
        public string SiteId
        {
            get { return this._siteId; }
            set { this._siteId = value; }
        }

        private bool _isTenantDomain;
        public bool IsTenantDomain
        {
            get { return this._isTenantDomain; }
            set { this._isTenantDomain = value; }
        }
    }
}
