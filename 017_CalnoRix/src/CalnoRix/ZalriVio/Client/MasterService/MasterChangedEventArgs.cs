/*
 * Event payload that carries a master descriptor and a flag. The constructor takes no arguments
 * and both properties have setters, so whoever raises the event fills them in after creating it.
 * ClusterMasterListener reads only Master.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.Common.Enums;
using System;
using System.Security.Claims;
using System.IdentityModel.Selectors;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Exceptions;
using CalnoRix.ZalriVio.Client.Common.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Communication.Contracts;
using System.ServiceModel;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class MasterChangedEventArgs : EventArgs
    {
        /// <summary>
        /// May be null; buildClaim in ClusterMasterListener turns a null descriptor into a null
        /// claim.
        /// </summary>
        private NotifierDescriptor _master;
        private bool _isMaster;

        public MasterChangedEventArgs()
        {
        }

        public NotifierDescriptor Master
        {
            get { return _master; }
            set { _master = value; }
        }

        public bool IsMaster
        {
            get { return _isMaster; }
            set { _isMaster = value; }
        }
    }
}
