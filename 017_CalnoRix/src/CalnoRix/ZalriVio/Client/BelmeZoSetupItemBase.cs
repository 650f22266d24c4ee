/*
 * Holds the state of one target machine while a setup run checks it. The setup run tests the
 * machine for service existence, ping, RPC, WMI, OS compatibility and .NET. Each of these test
 * states has a setter that stores the value and raises StateUpdate, so a listener can refresh that
 * machine's row. Setting Description raises DescriptionChanged with the current failure flag, and
 * Abort raises Aborted. The event argument classes carry these changes, and SetUpStateProgress
 * gives label text for the states.
 */
using ZalriVio.ServiceDiscovery.Common.Enums;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.Security;
using System;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client
{
    public class BelmeZoSetupItemBase
    {

        /// <summary>
        /// Default port; only the first constructor overwrites it, so items built with the
        /// tenant-domain constructor keep this value unless Port is set.
        /// </summary>
        private int m_iPort = 40706;

        /// <summary>
        /// The state icons, set once by the console's setup item and shared by every item.
        /// </summary>
        public static System.Drawing.Image IMAGE_SUCCESS, IMAGE_FAILURE, IMAGE_SKIP, IMAGE_INPROGRESS, IMAGE_SUCCESS_INSTALL, IMAGE_FAILURE_INSTALL;

        /// <summary>
        /// Cleared only by the first constructor and ResetAbort, and set by Abort; IsAborted is the
        /// only reader.
        /// </summary>
        private bool m_bAborted;
        private eTestState m_serviceExistanceState;
        private eTestState m_pingState;
        private eTestState m_rpcState;
        private eTestState m_wmiState;
        private eTestState m_OSCompatabilityState;
        private eTestState m_dotNetState;
        /// <summary>
        /// Unlike the other states, this one raises no StateUpdate, but HasError reads it.
        /// </summary>
        private eTestState m_successState;


        /// <summary>
        /// Copies the machine's naming fields from machineInfo and starts PublicDnsName empty
        /// rather than null.
        /// </summary>
        public BelmeZoSetupItemBase(ResultMachineInfo machineInfo, int port, Guid oCurrentOrganization, bool bIsOnline, bool isTenantDomain, bool isMspMode)
        {
            m_bAborted = false;
            ComputerName = machineInfo.Name;
            FQDN = machineInfo.FQDN;
            DomainDnsName = machineInfo.DomainDnsName;
            PublicDnsName = string.Empty;
            NetBios = machineInfo.NetBios;
            Port = port;
            OrgId = oCurrentOrganization;
            IsOnline = bIsOnline;
            IsTenantDomain = isTenantDomain;
            IsMspMode = isMspMode;
            // A fresh random id on every construction; SetExistClientId replaces it when the
            // machine already has one.
            ClientId = Guid.NewGuid();
        }

        /// <summary>
        /// Sets only the tenant flag and domain; ClientId stays Guid.Empty, the name fields stay
        /// null and every test state keeps its enum default.
        /// </summary>
        public BelmeZoSetupItemBase(bool isTenantDomain, string domainFQDN)
        {
            IsTenantDomain = isTenantDomain;
            // A non-tenant item gets an empty domain name, not the passed FQDN.
            DomainDnsName = isTenantDomain ? domainFQDN : "";
        }

        public event EventHandler<DescriptionChangedEventArgs> DescriptionChanged;

        /// <summary>
        /// Raised only when a handler is attached, so an item with no listeners can still have its
        /// Description set.
        /// </summary>
        private void OnDescriptionChanged(string description, bool testFailed)
        {
            if (DescriptionChanged != null)
            {
                DescriptionChanged(this, new DescriptionChangedEventArgs(description, testFailed));
            }
        }

        public event EventHandler Aborted;

        private void OnAborted()
        {
            if (Aborted != null)
            {
                Aborted(this, EventArgs.Empty);
            }
        }
      
        public event EventHandler<SetUpItemUpdateEventArgs> StateUpdate;

        private void OnStateUpdate(SetUpItemUpdateEventArgs args)
        {
            if (StateUpdate != null)
            {
                StateUpdate(this, args);
            }
        }

        public Guid ClientId
        {
            get;
            private set;
        }

        public bool? GcServerMode { get; set; } = null;

        public string NetBios { get; set; }
        public string ComputerName { get; set; }
        public string FQDN { get; set; }

        public eTestState ServiceExistance
        {
            get
            {
                return m_serviceExistanceState;
            }
            set
            {
                m_serviceExistanceState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.ServiceExistence, value));
            }
        }

        public eTestState Ping
        {
            get
            {
                return m_pingState;
            }
            set
            {
                m_pingState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.Ping, value));
            }
        }

        public eTestState RPC
        {
            get
            {
                return m_rpcState;
            }
            set
            {
                m_rpcState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.RPC, value));
            }
        }

        public eTestState WMI
        {
            get
            {
                return m_wmiState;
            }
            set
            {
                m_wmiState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.WMI, value));
            }
        }
      
        public eTestState OSCompatability
        {
            get
            {

                return m_OSCompatabilityState;
            }
            set
            {
                m_OSCompatabilityState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.OSCompatability, value));
            }
        }



        /// <summary>
        /// The .NET check is reported under eSetUpState.Framework, so listeners must switch on that
        /// member rather than a DotNet one.
        /// </summary>
        public eTestState DotNet
        {
            get
            {
                return m_dotNetState;
            }
            set
            {
                m_dotNetState = value;
                OnStateUpdate(new SetUpItemUpdateEventArgs(this, eSetUpState.Framework, value));
            }
        }

        /// <summary>
        /// Changing this does not refresh any listener by itself; a later Description assignment is
        /// what passes the new failure flag on.
        /// </summary>
        public eTestState Success
        {
            get
            {
                return m_successState;
            }
            set
            {
                m_successState = value;
            }
        }

        public bool IsOnline
        {
            get;
            private set;
        }

        public bool IsTenantDomain
        {
            get;
            private set;
        }

        public bool IsMspMode
        {
            get;
            private set;
        }

        public Guid OrgId
        {
            get;
            private set;
        }

        public int Port
        {
            get
            {
                return m_iPort;
            }
            set
            {
                m_iPort = value;
            }
        }

        public bool CheckPing
        {
            get;
            set;
        }

        public bool bReady
        {
            get;
            set;
        }

        public bool bDiferentVersionDiscovered
        {
            get;
            set;
        }
        public Version oDiferentVersion
        {
            get;
            set;
        }



        /// <summary>
        /// Depends only on RPC, WMI and OSCompatability all being Success; Ping, DotNet and
        /// ServiceExistance are ignored, so a failed ping alone does not block it.
        /// </summary>
        public bool bIsUpgradable
        {
            get
            {

                return (RPC == eTestState.Success && WMI == eTestState.Success && OSCompatability == eTestState.Success);
            }
        }

        public IsxCredential oCredentials
        {
            get;
            set;
        }

        public Version OSVersion { get; set; }
        public string DomainDnsName { get; set; }
        public string PublicDnsName { get; set; }

        private string m_description;

        /// <summary>
        /// The failure flag is read at the moment of assignment. To have the message shown as a
        /// failure, set Success to Failed before setting Description.
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
                OnDescriptionChanged(value, this.HasError);
            }
        }

        public string Warnings { get; set; }

        /// <summary>
        /// The flag is set before the event fires, so handlers that read IsAborted already see
        /// true.
        /// </summary>
        public void Abort()
        {
            m_bAborted = true;
            OnAborted();
        }

        /// <summary>
        /// Raises no event, so listeners are not told that the item can run again.
        /// </summary>
        public void ResetAbort()
        {
            m_bAborted = false;
        }

        public bool IsAborted
        {
            get
            {
                return m_bAborted;
            }
        }

        /// <summary>
        /// True only for Failed; Skip or in-progress states count as no error.
        /// </summary>
        public bool HasError
        {
            get
            {
                return this.Success == eTestState.Failed;
            }
        }

        /// <summary>
        /// new Guid throws on a null or badly formed string, and ClientId then keeps its earlier
        /// value.
        /// </summary>
        public void SetExistClientId(string clientId)
        {
            this.ClientId = new Guid(clientId);
        }

        public string CertificateIssuer { get; set; }
    }

    /// <summary>
    /// Carries the text and the failure flag that were current when Description was set.
    /// </summary>
    public class DescriptionChangedEventArgs : EventArgs
    {
        public DescriptionChangedEventArgs(string description, bool testFailed)
        {
            Description = description;
            this.testFailed = testFailed;
        }

        public string Description
        {
            get;
            set;
        }
        public bool testFailed { get; set; }
    }

    /// <summary>
    /// Names which check changed (SetUpState), its new result (TestState) and the item it belongs
    /// to, so one handler can serve many items.
    /// </summary>
    public class SetUpItemUpdateEventArgs : EventArgs
    {

        public SetUpItemUpdateEventArgs(BelmeZoSetupItemBase item, eSetUpState setUpState, eTestState testState)
        {
            SetupItem = item;
            SetUpState = setUpState;
            TestState = testState;
        }

        public eSetUpState SetUpState
        {
            get;
            private set;
        }

        public eTestState TestState
        {
            get;
            private set;
        }

        public BelmeZoSetupItemBase SetupItem
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Label strings for showing a check's progress; WAITING is the value used before a check has
    /// run.
    /// </summary>
    public class SetUpStateProgress
    {
        public const string NA = "N/A";
        public const string WAITING = "";
        public const string SKIPPED = "Skipped";
        public const string SUCCESS = "Success";
        public const string FAILED = "Failed";
        public const string NOTEXIST = "Not Exist";
    }

}
