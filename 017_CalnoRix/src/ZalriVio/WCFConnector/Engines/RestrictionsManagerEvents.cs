/*
 * Defines the events raised about license restrictions and the argument types they carry. Each
 * Fire method raises its event only when at least one handler is attached, so firing with no
 * subscribers does nothing. LicenseExpirationEventArgs is filled through its setters and is not
 * used by any event declared here.
 */
using System;
using System.Linq;
using License.WS.Shared.DataContracts;

namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// Event Arguments for Crossed Licesense event
    /// </summary>
    public class CrossedRestrictionsEventArgs : EventArgs
    {
        public CrossedRestrictionsEventArgs(LicenseInfo info)
        {
            this.LicenseInfo = info;
        }
        public LicenseInfo LicenseInfo
        {
            get;
            set;
        }
    }


    /// <summary>
    /// All events fires from Restrictions Manager are here
    /// </summary>
    public class RestrictionsManagerEvents
    {
        #region Events

        /// <summary>
        /// This is the only event with typed arguments, while the other three use plain
        /// EventHandler.
        /// </summary>
        public event EventHandler<CrossedRestrictionsEventArgs> CrossedRestrictions;
        public event EventHandler ExceedsClassCOn86Platform;
        public event EventHandler LicenseAboutToExpireShowMsg;
        public event EventHandler PromotionConditionIsOkNow;

        public void FireCrossedRestrictions(LicenseInfo licenseInfo)
        {
            if (null != CrossedRestrictions)
            {
                // The LicenseInfo is passed through as given, including null, for handlers to
                // inspect.
                CrossedRestrictionsEventArgs osender = new CrossedRestrictionsEventArgs(licenseInfo);
                CrossedRestrictions(this, osender);
            }
        }

        public void FirePromotionConditionIsOkNow()
        {         
            if (null != PromotionConditionIsOkNow)
            {
                // Handlers of this event receive null instead of EventArgs.Empty, so they must not
                // read from the argument.
                PromotionConditionIsOkNow(this, null);
            }
        }

        public void FireLicenseAboutToExpire()
        {
            if (null != LicenseAboutToExpireShowMsg)
            {
               LicenseAboutToExpireShowMsg(this, EventArgs.Empty);
            }
        }

        public void FireExceedsClassCOn86Platform()
        {
            if (null != ExceedsClassCOn86Platform)
            {
                ExceedsClassCOn86Platform(this, EventArgs.Empty);
            }
        }        

        #endregion

    }



    public class LicenseExpirationEventArgs : EventArgs
    {
        public LicenseExpirationEventArgs(){}
        public DateTime ExpirationDate { get; set; } 
        public string LicenseName { get; set; }
        public bool IsTrialLicense { get; set; }
        public string LicenseId { get; set; }
        public TrialExtensionMessageInfo TrialExtensionInfo { get; set; }
    }
}
