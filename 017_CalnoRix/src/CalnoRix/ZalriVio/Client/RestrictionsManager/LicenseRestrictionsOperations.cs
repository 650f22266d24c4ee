/*
 * Exposes license restriction notifications as a WCF service, handing the crossed-restrictions
 * call to the restrictions manager supplied at construction, which does the firing.
 */
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WCFConnector.Contracts.LicenseRestrictions;

namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    /// <summary>
    /// One shared instance serves all callers concurrently without marshalling onto a
    /// synchronization context, so the wrapped manager may be invoked from several threads at once.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class LicenseRestrictionsOperations : ILicenseRestrictionsOperations
    {
        private global::ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager _restrictionsManager;

        private ILog _log = LogManager.GetLogger("LicenseRestrictionsOperations");

        public LicenseRestrictionsOperations(global::ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager restrictionsManager)
        {
            _restrictionsManager = restrictionsManager;
        }

        public void CrossedRestrictions()
        {
            // Forwards synchronously, so the caller waits until the manager returns.
            _restrictionsManager.FireCrossedRestrictions();
        }

        public void CrossedNetScalerRestrictions()
        {
        }
    }
}
