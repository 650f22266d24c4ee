/*
 * Tracks how much of a license the monitored environment is using and compares that against
 * per-class limits unpacked from the current license info. Callers report machines, sessions,
 * cloud, NetScaler and Linux instances through the Add/Remove methods. These update two tallies:
 * CurrentStatus, whose session grade also takes machine, cloud and VM weights, and
 * CurrentSeparatedCalculationStatus, whose session grade grows only from terminal-server sessions.
 * On a client (IsMonitor false), growth normally triggers CheckIfCrossedRestrictions, which picks
 * a tally by license type, latches each newly crossed limit and raises events once per latch.
 * SetLicenseInfo must run before the coefficient-based Add/Remove methods, which read LicenseInfo
 * directly. The promotion timer and the warning counter escalate on their own clocks.
 */
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// Shared state is guarded by separate locks: m_gradeLock for CurrentStatus grades,
    /// m_separatedGradeLock for the separated grade, m_crossedRestrictionsLock for the crossing
    /// check, the static s_warningLock for warning escalation, and m_sessions for itself. Simple
    /// counters are updated without a lock.
    /// </summary>
    public class LicenseRestrictionsManager : ILicenseCacheObject, ILicenseInfoProvider
    {
        #region Properties
        private static readonly ILog mLog = LogManager.GetLogger("CalnoRix.ZalriVio.License");
        private CrossedLicense mCrossedLicense = null;
        /// <summary>
        /// Minimum gap in seconds between two warning escalations in AddWarning; it is public,
        /// static and writable, so a change affects every instance.
        /// </summary>
        public static int TIME_BETWEEN_WARNINGS = 180;
        #endregion

        public IPublicConfiguration publicConfig;
        /// <summary>
        /// Clears only CurrentStatus and the crossed-limit latches. The separated tally, MaxStatus
        /// and LicenseInfo are left as they are.
        /// </summary>
        public void ResetLicenseRestrictionsManager()
        {
            CurrentStatus.Clear();
            mCrossedLicense.Reset();
        }

        #region Events
        private bool m_hasx86Warning;
        public event EventHandler Hasx86WarningChanged;

        public bool Hasx86Warning
        {
            get
            {
                return m_hasx86Warning;
            }
            set
            {
                // An equal assignment returns early, so Hasx86WarningChanged fires only on a real
                // change and not each time CheckIfCrossedRestrictions runs.
                if (m_hasx86Warning == value)
                {
                    return;
                }
                m_hasx86Warning = value;
                OnHasx86WarningChanged();
            }
        }

        public event EventHandler LicenseWasSet;

        private void OnLicenseWasSet()
        {
            if (LicenseWasSet != null)
            {
                LicenseWasSet(this, System.EventArgs.Empty);
            }
        }

        private void OnHasx86WarningChanged()
        {
            if (Hasx86WarningChanged != null)
            {
                Hasx86WarningChanged(this, System.EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Sets up empty tallies and latches. LicenseInfo stays null until SetLicenseInfo, so the
        /// null-guarded getters return 0 or defaults until then.
        /// </summary>
        public LicenseRestrictionsManager(bool isMonitor)
        {
            m_restrictionsTable = new LicenseRestrictionsTable();
            CurrentStatus = new Restrictions();
            CurrentSeparatedCalculationStatus = new Restrictions();
            this.RestrictionsManagerEvents = new RestrictionsManagerEvents();
            WarningStatus = WarningStatus.None;
            m_lastWarning = DateTime.MinValue;
            mCrossedLicense = new CrossedLicense();
            IsMonitor = isMonitor;
            publicConfig = ServiceDirector.GetService<IPublicConfiguration>();

        }

        #region Private Fields

        /// <summary>
        /// Class key treated as the free tier; it is also the fallback answer of
        /// GetCheckInTypeByRestrictions and GetClassShouldPurchase.
        /// </summary>
        public const string Const_FreeLicenseClass = "A";
        private Restrictions m_currentStatus;
        private Restrictions m_currentSeparatedCalculationStatus;
        /// <summary>
        /// Holds a full copy of CurrentStatus taken whenever a session, NetScaler or Linux grade
        /// reaches a new high. It is returned for check-in and re-based by ResetMaxStatus.
        /// </summary>
        private Restrictions m_maxStatus = new Restrictions();
        /// <summary>
        /// Sessions keyed by AssociationRecord ID, so each session is counted at most once. Its
        /// stored Grade is what RemoveSession and UpdateSession later subtract or compare.
        /// </summary>
        private Dictionary<string, SessionEntry> m_sessions =
            new Dictionary<string, SessionEntry>();
        private LicenseRestrictionsTable m_restrictionsTable;
        /// <summary>
        /// These static defaults feed only the Default license info built further below.
        /// </summary>
        private static int s_defaultManagedServersCoefficient = 5;
        private Timer m_promotionConditionTimer;
        private static int s_defaultManagedVmsCoefficient = 1;
        /// <summary>
        /// Promotion state: the value and duration come from SetPromotionConditionValues, the
        /// timer-started flag stops a second start, and the met flag stays true after the timer has
        /// fired once.
        /// </summary>
        private int m_promotionConditionValue = 0;
        private int m_promotionConditionDuration = 0;
        private bool m_promotionTimerStarted = false;
        private bool m_promotionConditionMet = false;
        private bool m_promotionEnabled = false;
        private object m_crossedRestrictionsLock = new object();
        /// <summary>
        /// Highest CurrentStatus.SessionsGrade ever seen; nothing shown here lowers it, and
        /// GetClassShouldPurchase sizes its suggestion from it.
        /// </summary>
        private int m_peakSessionsGrade;
        private static int s_defaultVmCoefficient = 1;
        private static int s_defaultCloudCoefficient = 1;
        private static int s_defaultNetScalerRestrictions = 0;
        private static int s_defaultLinuxRestrictions = 0;
        /// <summary>
        /// DateTime.MinValue means no warning has been recorded, which AddWarning treats as
        /// allowing an immediate escalation.
        /// </summary>
        private DateTime m_lastWarning;
        private DateTime m_lastTrialWarningShown = DateTime.MinValue;
        private DateTime m_lastAboutToExpireFired = DateTime.MinValue;
        private DateTime m_lastX86Warning = DateTime.MinValue;
        private bool m_isMonitor;
        /// <summary>
        /// Once set, it stops AddWarning from escalating again until ResetWarnings or
        /// SetLastWarning clears it.
        /// </summary>
        private bool m_warningAddedInCheck;
        private object m_gradeLock = new object();
        private object m_separatedGradeLock = new object();
        private WarningStatus m_warningStatus;
        /// <summary>
        /// Static, so warning escalation is serialized across all instances, not only within one.
        /// </summary>
        private readonly static object s_warningLock = new object();
        private License.WS.Shared.DataContracts.LicenseInfo m_licenseInfo;
        private RestrictionsManagerEvents m_restrictionsManagerEvents;
        #endregion

        /// <summary>
        ///  CurrentStatus contains current sessions \ instances information
        ///  it updates its values as and when updates are received.
        /// </summary>
        public Restrictions CurrentStatus
        {
            get
            {
                return m_currentStatus;
            }
            private set
            {
                m_currentStatus = value;
            }
        }

        /// <summary>
        /// Parallel tally used for license types other than SessionsOnly. Its SessionsGrade counts
        /// only terminal-server sessions; the machine, cloud and VM weights go to CurrentStatus
        /// alone.
        /// </summary>
        public Restrictions CurrentSeparatedCalculationStatus
        {
            get
            {
                return m_currentSeparatedCalculationStatus;
            }
            private set
            {
                m_currentSeparatedCalculationStatus = value;
            }
        }

        /// <summary>
        /// Returns the live object, not a copy, so callers see later updates made by CopyFrom.
        /// </summary>
        public Restrictions MaxStatus
        {
            get
            {
                return m_maxStatus;
            }
        }
        public Restrictions GetRestrictionsForCheckIn()
        {
            return MaxStatus;
        }
        public  void ResetMaxStatus()
        {
            // Copies the current counts into the existing MaxStatus object, so references callers
            // already hold stay valid.
            m_maxStatus.CopyFrom(CurrentStatus);
        }
        /// <summary>
        /// set if current machine is a client or a monitor
        /// </summary>
        public bool IsMonitor
        {
            get
            {
                return m_isMonitor;
            }
            set
            {
                m_isMonitor = value;
            }
        }
        /// <summary>
        /// determine if we should give more warnings or stop at this point. The idea is that we get a warning, have another chance to work, and then a second warning and then we stop running
        /// </summary>
        public WarningStatus WarningStatus
        {
            get
            {
                return m_warningStatus;
            }
            private set
            {
                m_warningStatus = value;
            }
        }

        public License.WS.Shared.DataContracts.LicenseInfo LicenseInfo
        {
            get { return m_licenseInfo; }
            private set { m_licenseInfo = value; }
        }

        /// <summary>
        /// Null when no license info is set; otherwise true only when DisableActiveAppBrowserUrl is
        /// false.
        /// </summary>
        public bool? IsActiveAppMonitoringEnabled => LicenseInfo?.DisableActiveAppBrowserUrl == false;

        public bool? IsBrowserUrlMonitoringEnabled => LicenseInfo?.DisableActiveAppBrowserUrl == false;

        public bool IsFreeLicense
        {
            get
            {
                // A missing license counts as free, and so does class "A" without a trial date;
                // class "A" with a trial date does not.
                return IsLicenseInfoNullOrClassTypeEqualsToFreeClassType(LicenseInfo);
            }
        }

        public bool IsInAATrialPeriod
        {
            get
            {
                var li = LicenseInfo;
                if (li == null)
                {
                    return false;
                }
                // DateTime.MinValue marks "no automated-actions trial". The comparison uses UTC
                // time, while the general trial checks below use local time.
                if (li.AutomatedActionsTrialExpiration != DateTime.MinValue)
                {
                    return li.AutomatedActionsTrialExpiration > DateTime.UtcNow;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsInClientMetricsTrialPeriod
        {
            get
            {
                return IsInTrialPeriod(LicenseInfo);
            }
        }

        public bool IsInSolveTrialPeriod
        {
            get
            {
                var li = LicenseInfo;
                if (li == null)
                {
                    return false;
                }
                if (li.SolveTrialExpiration != DateTime.MinValue)
                {
                    return li.SolveTrialExpiration > DateTime.UtcNow;
                }
                else
                {
                    return false;
                }
            }
        }
       
        /// <summary>
        /// Example: PeriodBeforeTrialIsExpire 15 with the trial ending in 10 days gives Now+15
        /// later than the end date and Now still earlier, so true. With 20 days left, the first
        /// test fails. This getter reads LicenseInfo without a null check.
        /// </summary>
        public bool IsTrialAboutToExpire
        {
            get
            {
                var info = LicenseInfo;
                var daysBeforeTrialIsAboutToExpire = info.PeriodBeforeTrialIsExpire;
                // there is a trial period
                if (info.TrialPeriodExpirationDate != DateTime.MinValue)
                {
                    //the time between now and and the trial is shorter than the alert time frame
                    if ((DateTime.Now.AddDays(daysBeforeTrialIsAboutToExpire) > info.TrialPeriodExpirationDate))
                    {
                        //we have not exceeded the trial time frame
                        if (DateTime.Now < info.TrialPeriodExpirationDate)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

        }
       
        /// <summary>
        /// True from the start of the alert window onward with no upper bound. Example: a 45-day
        /// period and expiry in 30 days gives Now+45 &gt;= expiry. DateTime.MaxValue means the
        /// license never expires.
        /// </summary>
        public bool IsLicenseAboutToExpire
        {
            get
            {
                var info = LicenseInfo;
                var daysBeforeLicenseIsAboutToExpire = info.PeriodBeforeLicenseIsExpire;
                if (info.LicenseExpireAt != DateTime.MaxValue)
                {
                    //the time between now and and the license is shorter than the alert time frame
                    if ((DateTime.Now.AddDays(daysBeforeLicenseIsAboutToExpire) >= info.LicenseExpireAt))
                    {
                        return true;
                    }
                }

                return false;
            }

        }

        public bool IsInTrialMode
        {
            get
            {
                // SetLicenseInfo resets an expired trial date to MinValue, so this turns false
                // once a trial has passed and the license info has been set again.
                if (LicenseInfo.TrialPeriodExpirationDate == DateTime.MinValue)
                {
                    return false;
                }
                return true;
            }
        }

        public License.WS.Shared.DataContracts.eLicenseType LicenseType
        {
            get
            {
                var info = LicenseInfo;
                if (info == null)
                {
                    // No license info is treated as SessionsOnly, so the status and crossing logic
                    // then use CurrentStatus.
                    return License.WS.Shared.DataContracts.eLicenseType.SessionsOnly;
                }
                return info.LicenseType;
            }
        }

        public LicenseRestrictionsClass LicenseRestrictions
        {
            get
            {
                var info = LicenseInfo;
                // Null when either the table or the license info is missing. The class lookup
                // itself is left to LicenseRestrictionsTable.
                if (m_restrictionsTable == null || info == null)
                {
                    return null;
                }
                return m_restrictionsTable.GetRestrictions(info.LicenseClass);
            }
        }

        public string TableVersion
        {
            get { return m_restrictionsTable.LicenseTableVersion; }
        }

        /// <summary>
        /// keeps management events of the license restrictions manager
        /// </summary>
        public RestrictionsManagerEvents RestrictionsManagerEvents
        {
            get { return m_restrictionsManagerEvents; }
            private set { m_restrictionsManagerEvents = value; }
        }

        public void ResetWarnings()
        {
            // Returns escalation to its starting point. IsCrossedLicense calls this whenever no
            // limit is crossed, so warnings restart after usage drops.
            WarningStatus = WarningStatus.None;
            m_lastWarning = DateTime.MinValue;
            m_warningAddedInCheck = false;
        }

        public void SetLastWarning(DateTime warning)
        {
            // Clearing the in-check flag here lets the next AddWarning escalate again once
            // TIME_BETWEEN_WARNINGS has passed from this time.
            m_lastWarning = warning;
            m_warningAddedInCheck = false;
        }


        public void SetLicenseInfo(License.WS.Shared.DataContracts.LicenseInfo info)
        {
            // The null-conditional guards the log call; a null info is replaced with Default just
            // below.
            mLog.Debug($"SetLicenseInfo - {nameof(info.InsightsHistoryDepth)} {info?.InsightsHistoryDepth}"); 

            try
            {
                if (info == null)
                {
                    mLog.Warn("On SetLicenseInfo. license info is null, setting default");
                    info = Default;
                }

                // An expired trial date is reset on the passed object itself, so later trial
                // checks read it as "no trial".
                if (info.TrialPeriodExpirationDate < DateTime.Now)
                {
                    if (info.TrialPeriodExpirationDate != DateTime.MinValue)
                    {
                        //clear trial if expired
                        info.TrialPeriodExpirationDate = DateTime.MinValue;
                    }
                }

                // Must run before LicenseInfo is replaced, because the old client-metrics state is
                // read through the current LicenseInfo and IsFreeLicense.
                if (IsLicenseInfoFeaturesChanged(info, out var newtValue))
                {
                    // Blocks the calling thread until the agent provider has applied the new
                    // client-metrics setting; if it fails, the catch below wraps the failure and
                    // the new info is not stored.
                    LicenseFeaturesSentToAgent(newtValue).GetAwaiter().GetResult();
                }

                LicenseInfo = info;
                if (m_restrictionsTable == null)
                {
                    m_restrictionsTable = new LicenseRestrictionsTable();
                }
                // Rebuilds the per-class limits from the restrictions payload carried in the new
                // info, so every later class lookup uses this table.
                m_restrictionsTable.SetTable(info.Restrictions, info.LicenseInfoRestrictionsVersion);
                if (!IsMonitor)
                {
                    // Only clients check crossings here. The check runs before the 45-day fallback
                    // below, so it sees the expire period as received.
                    CheckIfCrossedRestrictions();
                }

                // A zero or negative alert period is replaced with 45 days, so the about-to-expire
                // checks have a usable window.
                if (LicenseInfo.PeriodBeforeLicenseIsExpire <= 0)
                {
                    LicenseInfo.PeriodBeforeLicenseIsExpire = 45;
                }
                OnLicenseWasSet();
            }
            catch (Exception ex)
            {
                mLog.Error("Error during set license info.", ex);
                // Any failure, including one from the agent push or the crossing check, is logged
                // and rethrown wrapped. LicenseWasSet is then not raised.
                throw new Exception("Error during SetLicenseInfo.", ex);
            }
        }

        private bool IsLicenseInfoFeaturesChanged(License.WS.Shared.DataContracts.LicenseInfo newInfo, out bool valueAfterChange)
        {

            // Client metrics count as on when the license is not free and either the flag is set
            // or the client-metrics trial is running. Example: old free "A" gives false, new "B"
            // with ClientMetricsEnabled gives true, so a change is reported.
            var isRemoveOrAddingAADueToClientMetricChanged =
                (IsFreeLicense
                        ? false
                        : (LicenseInfo.ClientMetricsEnabled || IsInClientMetricsTrialPeriod)
                ) !=
                (IsLicenseInfoNullOrClassTypeEqualsToFreeClassType(newInfo)
                        ? false
                        : newInfo.ClientMetricsEnabled || IsInTrialPeriod(newInfo)
                );

            // Same formula as the new-info half above, returned so the caller can push the
            // resulting on/off value.
            valueAfterChange =
                  (IsLicenseInfoNullOrClassTypeEqualsToFreeClassType(newInfo)
                        ? false
                        : newInfo.ClientMetricsEnabled || IsInTrialPeriod(newInfo)
                );
            return isRemoveOrAddingAADueToClientMetricChanged;
        }
        private bool IsLicenseInfoNullOrClassTypeEqualsToFreeClassType(License.WS.Shared.DataContracts.LicenseInfo newInfo)
        {
            if (newInfo == null)
            {
                return true;
            }

            if (newInfo.LicenseClass == LicenseRestrictionsManager.Const_FreeLicenseClass)
            {
                // Class "A" is free only without a trial date; a trial on "A" makes it paid for
                // feature checks.
                return newInfo.TrialPeriodExpirationDate == DateTime.MinValue;
            }
            return false;
        }
        private bool IsInTrialPeriod(License.WS.Shared.DataContracts.LicenseInfo newInfo)
        {
            if (newInfo == null)
            {
                return false;
            }
            // MinValue means no client-metrics trial; otherwise the trial is running while its
            // expiry is later than the current UTC time.
            if (newInfo.ClientMetricsTrialExpiration != DateTime.MinValue)
            {
                return newInfo.ClientMetricsTrialExpiration > DateTime.UtcNow;
            }
            else
            {
                return false;
            }
        }
        private static async Task LicenseFeaturesSentToAgent(bool clientMetricEnabled)
        {
            // Resolves the agent connection provider through the service locator and sends only
            // the Enabled flag.
            await ServiceDirector.GetService<ISystem>()
                                        .GetProvider<IAgentConnectionProvider>()
                                        .ApplyNewClientMetricsSettings(new ClientMetricsConfig { Enabled = clientMetricEnabled });
        }

        /// <summary>
        /// get the LBC according to current sessions and instances count.
        /// </summary>
        /// <returns></returns>
        public String GetCheckInTypeByRestrictions(Restrictions maxRestrictions)
        {
            if (m_restrictionsTable == null)
            {
                return Const_FreeLicenseClass;
            }
            // Values come out of the SortedDictionary in key order and are copied into an array so
            // they can be indexed by position and walked from the highest key down.
            SortedDictionary<string, LicenseRestrictionsClass>.ValueCollection licensesValues = m_restrictionsTable.Licenses.Values;
            LicenseRestrictionsClass[] licenses = new LicenseRestrictionsClass[licensesValues.Count];
            licensesValues.CopyTo(licenses, 0);
            // Finds the highest class whose limit is at or below the grade and answers with the
            // next class up, or with that class if it is already the last. Example: A=5, B=25,
            // C=100 and grade 30 gives C; grade 200 gives C; grade 3 matches nothing and falls
            // back to "A".
            for (int i = licenses.Length - 1; i >= 0; i--)
            {
                LicenseRestrictionsClass restrictionsClass = licenses[i];
                if (restrictionsClass.SessionsGrade <= maxRestrictions.SessionsGrade)
                {
                    if (i == licenses.Length - 1)
                    {
                        return restrictionsClass.ClassType;
                    }

                    return licenses[i + 1].ClassType;

                }
            }
            return Const_FreeLicenseClass;
        }

        /// <summary>
        /// Check if there were any license crosses.
        /// </summary>
        /// <returns></returns>
        public CrossedLicense IsCrossedLicense()
        {
            // Starts with every flag clear; the flags set below are the only ones the caller sees.
            CrossedLicense result = new CrossedLicense();
            License.WS.Shared.DataContracts.LicenseInfo info = this.LicenseInfo;
            Restrictions restrictions = null;
            // SessionsOnly licenses are measured against the combined tally; every other type uses
            // the separated tally.
            if (this.LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsOnly)
            {
                restrictions = this.CurrentStatus;
            }
            else
            {
                restrictions = this.CurrentSeparatedCalculationStatus;
            }
            if ((restrictions != null) && (info != null) && (m_restrictionsTable != null))
            {
                // NetScaler and Linux limits come straight from the license info, not from the
                // class table.
                if (restrictions.NetscalerGrade > this.LicenseInfo.NetScalerRestrictions)
                {
                    result.IsCrossedNetScaler = true;
                }

                if (restrictions.LinuxGrade > this.LicenseInfo.LinuxRestrictions)
                {
                    result.IsCrossedLinux = true;
                }

                LicenseRestrictionsClass licenseRestrictions = m_restrictionsTable.GetRestrictions(info.LicenseClass);
                if (licenseRestrictions != null)
                {

                    int zalriVioSessionsCount = restrictions.SessionsGrade;
                    // Sessions count as crossed only at 110% of the class limit. Example: a limit
                    // of 100 crosses at 110, while 109 does not.
                    if (zalriVioSessionsCount >= (licenseRestrictions.SessionsGrade + licenseRestrictions.SessionsGrade * 0.1))
                    {
                        mLog.Debug("License restriction was crossed - Sessions license");
                        result.IsSessionsCrossedLicense = true;
                    }
                    else
                    {
                        // Below the session threshold, a SessionsAndGPSeparated license can still
                        // cross on general-purpose servers; that case sets both the sessions flag
                        // and the GP flag.
                        if (this.LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsAndGPSeparated)
                        {
                            //the GP + Sessions license but the restriction has been crossed.
                            if (restrictions.GPServersCount > licenseRestrictions.GPServersLimit)
                            {
                                mLog.Debug("License restriction was crossed - SessionsAndGPSeparated license");
                                result.IsSessionsCrossedLicense = true;
                                result.IsCrossedGPServersLimit = true;
                            }
                        }

                    }
                }

                // The warning counter resets only when neither the sessions flag nor the
                // separate-license flag is set. The NetScaler and Linux flags do not stop the
                // reset.
                if (!result.IsSessionsCrossedLicense)
                {
                    if (!result.IsSeparateLicenseCrossed)
                    {
                        //no restrictions were crossed so reset the warning reset.
                        ResetWarnings();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// fire crossed restriction event.
        /// </summary>
        public void FireCrossedRestrictions()
        {
            // The current license info travels with the event so handlers can word the message for
            // the active class.
            RestrictionsManagerEvents.FireCrossedRestrictions(LicenseInfo);
        }

        /// <summary>
        /// check if any restriction was crossed. fires a corssed restrictions event of it does.
        /// </summary>
        public void CheckIfCrossedRestrictions()
        {
            // The lock serializes checks coming from several Add paths and guards the crossing
            // latches.
            lock (m_crossedRestrictionsLock)
            {
                // The x86 warning is raised at most once a day; on other calls Hasx86Warning goes
                // back to false.
                if (IsRegularEditionAndIsRunningOn86Platform())
                {
                    m_lastX86Warning = DateTime.Now;
                    this.Hasx86Warning = true;
                    RestrictionsManagerEvents.FireExceedsClassCOn86Platform();
                }
                else
                {
                    this.Hasx86Warning = false;
                }

                bool crossedLicense = false;
                CrossedLicense restrictions = IsCrossedLicense();
                // mCrossedLicense latches each kind of crossing so the event fires once per newly
                // crossed kind until the latches are reset. NetScaler is considered only when
                // sessions did not cross, because of the else-if.
                if (restrictions.IsSessionsCrossedLicense)
                {

                    if (!mCrossedLicense.IsSessionsCrossedLicense)
                    {
                        mCrossedLicense.IsSessionsCrossedLicense = true;
                        crossedLicense = true;
                    }
                }
                else if (restrictions.IsCrossedNetScaler)
                {
                    if (!mCrossedLicense.IsCrossedNetScaler)
                    {
                        mCrossedLicense.IsCrossedNetScaler = true;
                        crossedLicense = true;
                    }
                }

                // Linux is checked on its own, so it can latch in the same pass as sessions or
                // NetScaler.
                if (restrictions.IsCrossedLinux)
                {
                    if (!mCrossedLicense.IsCrossedLinux)
                    {
                        mCrossedLicense.IsCrossedLinux = true;
                        crossedLicense = true;
                    }
                }

                // A new crossing fires the event and returns early, so the about-to-expire event
                // is skipped on that pass.
                if (crossedLicense)
                {
                    FireCrossedRestrictions();
                    return;
                }

                if (IsLicenseAboutToExpireAndCrossedALimit())
                {
                    // Comparing calendar dates limits the about-to-expire event to once a day.
                    if (m_lastAboutToExpireFired.Date < DateTime.Now.Date)
                    {
                        m_lastAboutToExpireFired = DateTime.Now;
                        RestrictionsManagerEvents.FireLicenseAboutToExpire();
                    }
                }

            }
        }

        public bool IsLicenseAboutToExpireAndCrossedALimit()
        {
            License.WS.Shared.DataContracts.LicenseInfo info = this.LicenseInfo;
            if (info == null)
            {
                return false;
            }
            int daysBeforeLicenseIsAboutToExpire = info.PeriodBeforeLicenseIsExpire;
            // Both bounds apply: the alert window must have begun and the license must not have
            // expired yet. Example: a 45-day period and expiry in 30 days passes.
            if (info.LicenseExpireAt != DateTime.MaxValue)
            {
                //the time between now and and the license is shorter than the alert time frame
                if ((DateTime.Now.AddDays(daysBeforeLicenseIsAboutToExpire) > info.LicenseExpireAt) && (DateTime.Now < info.LicenseExpireAt))
                {
                    // Usage must also exceed the free class "A" limit for the warning to apply.
                    if (IsLicenseTypeX(Const_FreeLicenseClass))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsRegularEditionAndIsRunningOn86Platform()
        {
            // A pointer size of 4 bytes means the process runs as 32-bit.
            if (IntPtr.Size == 4)
            {
                if (IsOkGrade86Platform())
                {
                    // Requires at least a full day since the last x86 warning; MinValue passes the
                    // first time.
                    if (m_lastX86Warning.AddDays(1) < DateTime.Now)
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        private bool IsOkGrade86Platform()
        {
            // True when current usage exceeds the limit of class "B" in the table.
            return IsLicenseTypeX("B");
        }

        /// <summary>
        /// True when current usage exceeds the limits of the given class, measured on the tally
        /// that matches the license type. An unknown class, a missing table or any other license
        /// type gives false.
        /// </summary>
        private bool IsLicenseTypeX(string licenseType)
        {
            if (m_restrictionsTable == null)
            {
                return false;
            }
            LicenseRestrictionsClass licenseRestrictions = null;
            if (!m_restrictionsTable.Licenses.TryGetValue(licenseType, out licenseRestrictions))
            {
                return false;
            }
            if (LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsOnly)
            {
                if (CurrentStatus.SessionsGrade > licenseRestrictions.SessionsGrade)
                {
                    return true;
                }
            }
            if (LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsAndGPSeparated)
            {
                // For the separated type, either the session grade or the general-purpose server
                // count going above the class limit is enough.
                if (CurrentSeparatedCalculationStatus.SessionsGrade > licenseRestrictions.SessionsGrade ||
                    CurrentSeparatedCalculationStatus.GPServersCount > licenseRestrictions.GPServersLimit)
                {
                    return true;
                }
            }
            return false;
        }

        #region grades
        public void AddMachineGradeToTotalGrade(int licWeight)
        {
            // The weight is added as is, with the max tracking and crossing check of
            // AddToCurrentSessionGrade.
            AddToCurrentSessionGrade(licWeight);
        }

        /// <summary>
        /// adds a cloud machine to the total grade.
        /// </summary>
        public void AddCloudToTotalGrade()
        {
            // Reads LicenseInfo without a null check, unlike the Get...Coefficient methods below.
            AddToCurrentSessionGrade(LicenseInfo.CloudCoefficient);
        }

        /// <summary>
        /// adds a NetScaler machine to the total Sessions.
        /// </summary>
        public void AddNetScalerToTotalGrade()
        {
            AddNetscalerToCurrentGrade();
        }
        public void AddUnManagedToTotalGrade()
        {
            AddToCurrentSessionGrade(LicenseInfo.VMCoefficient);
        }

        public int GetManagedVmCoefficient()
        {
            // With no license info set, every Get...Coefficient and Get...Restrictions method
            // returns 0.
            if (LicenseInfo == null)
            {
                return 0;
            }

            return LicenseInfo.ManagedVMSCoefficient;
        }

        public int GetManagedServersCoefficient()
        {
            if (LicenseInfo == null)
            {
                return 0;
            }

            return LicenseInfo.ManagedServersCoefficient;
        }
        public int GetCloudCoefficient()
        {
            if (LicenseInfo == null)
            {
                return 0;
            }

            return LicenseInfo.CloudCoefficient;
        }

        public int GetNetScalerRestrictions()
        {
            if (LicenseInfo == null)
            {
                return 0;
            }

            return LicenseInfo.NetScalerRestrictions;
        }
        public int GetLinuxRestrictions()
        {
            if (LicenseInfo == null)
            {
                return 0;
            }

            return LicenseInfo.LinuxRestrictions;
        }
        public int GetUnmanagedVmsCoefficient()
        {
            if (LicenseInfo == null)
            {
                return 0;
            }
            return LicenseInfo.VMCoefficient;
        }
        /// <summary>
        /// add a terminal server to the total sessions. 
        /// </summary>

        public void AddTSSessionToCurrentGrade()
        {
            // Each terminal-server session adds 1 to both tallies' session grades; on a client
            // each of the two calls runs its own crossing check.
            CurrentStatus.TerminalServerSessions++;
            CurrentSeparatedCalculationStatus.TerminalServerSessions++;
            AddToCurrentSessionGrade(1);
            AddTSSessionToCurrentSessionGrade(1);
        }
        private void AddTSSessionToCurrentSessionGrade(int restrictionsGradeCount)
        {
            // Only the separated tally is touched here, so CurrentStatus is not affected.
            lock (m_separatedGradeLock)
            {
                CurrentSeparatedCalculationStatus.SessionsGrade = CurrentSeparatedCalculationStatus.SessionsGrade + restrictionsGradeCount;
            }
            if (!IsMonitor)
            {
                CheckIfCrossedRestrictions();
            }
        }

        /// <summary>
        /// add a NetScaler machine to the total sessions. 
        /// </summary>
        public void AddNetscalerToCurrentGrade()
        {
            lock (m_gradeLock)
            {
                // Runs before the grade changes, so the promotion logic sees the session grade as
                // it was before this call.
                updateTime4ObjectSaving(true);
                CurrentStatus.NetscalerGrade = CurrentStatus.NetscalerGrade + 1;
                // we want to set the calculated session grade to the max server Sessions
                if (CurrentStatus.NetscalerGrade > MaxStatus.NetscalerGrade)
                {
                    // Copies the whole status when the NetScaler count reaches a new high, so
                    // MaxStatus moves with the newest peak of any tracked grade.
                    MaxStatus.CopyFrom(CurrentStatus);
                }
            }
            if (!IsMonitor)
            {
                CheckIfCrossedRestrictions();
            }
        }

        public void AddLinuxToTotalGrade()
        {
            lock (m_gradeLock)
            {
                updateTime4ObjectSaving(true);
                CurrentStatus.LinuxGrade = CurrentStatus.LinuxGrade + 1;
                // we want to set the calculated session grade to the max server Sessions if needed
                if (CurrentStatus.LinuxGrade > MaxStatus.LinuxGrade)
                {
                    MaxStatus.CopyFrom(CurrentStatus);
                }
            }

            // This path runs the crossing check on monitors as well as on clients.
            CheckIfCrossedRestrictions();
        }
        /// <summary>
        /// Adds the given amount of "Sessions" to the total restrictions so that we can determine if were about to cross the restrictions
        /// </summary>
        public void AddToCurrentSessionGrade(int sessionsCount)
        {
            lock (m_gradeLock)
            {
                // Promotion is evaluated against the pre-increment grade. Example: condition value
                // 10 and grade 9 start the timer on the step to 10.
                updateTime4ObjectSaving(true);
                CurrentStatus.SessionsGrade = CurrentStatus.SessionsGrade + sessionsCount;
                // we want to set the calculated session grade to the max server Sessions
                if (CurrentStatus.SessionsGrade > MaxStatus.SessionsGrade)
                {
                    // A new session high replaces the whole MaxStatus snapshot.
                    MaxStatus.CopyFrom(CurrentStatus);
                }
                // The all-time peak is kept apart from MaxStatus, because ResetMaxStatus can lower
                // MaxStatus but nothing shown lowers the peak.
                if (CurrentStatus.SessionsGrade > this.m_peakSessionsGrade)
                {
                    this.m_peakSessionsGrade = CurrentStatus.SessionsGrade;
                }
            }
            if (!IsMonitor)
            {
                CheckIfCrossedRestrictions();
            }
        }

        /// <summary>
        /// remove a terminal server from the total sessions. 
        /// </summary>
        public void RemoveTSSessionFromCurrentGrade()
        {
            // Terminal-server counts are floored at 0, so an extra removal cannot make them
            // negative.
            CurrentStatus.TerminalServerSessions = Math.Max(0, CurrentStatus.TerminalServerSessions - 1);
            CurrentSeparatedCalculationStatus.TerminalServerSessions = Math.Max(0, CurrentSeparatedCalculationStatus.TerminalServerSessions - 1);
            RemoveSessionFromCurrentGrade(1);
            RemoveTerminalSessionFromCurrentSessionGrade(1);
        }


        private void RemoveTerminalSessionFromCurrentSessionGrade(int restrictionsGradeCount)
        {
            // Clamped at 0; removals do not run a crossing check.
            lock (m_separatedGradeLock)
            {
                CurrentSeparatedCalculationStatus.SessionsGrade = CurrentSeparatedCalculationStatus.SessionsGrade - restrictionsGradeCount;
                if (CurrentSeparatedCalculationStatus.SessionsGrade < 0)
                {
                    CurrentSeparatedCalculationStatus.SessionsGrade = 0;
                }
            }
        }

        /// <summary>
        /// remove a cloud machine from the total sessions. 
        /// </summary>
        public void RemoveCloudGradeFromTotalGrade()
        {
            // Removes the cloud coefficient, mirroring AddCloudToTotalGrade.
            RemoveSessionFromCurrentGrade(LicenseInfo.CloudCoefficient);
        }

        /// <summary>
        /// remove a NetScaler machine from the total sessions. 
        /// </summary>
        public void RemoveNetScalerGradeFromTotalGrade()
        {
            lock (m_gradeLock)
            {
                // A count that is already 0 is left alone, and the promotion logic is skipped.
                if (CurrentStatus.NetscalerGrade > 0)
                {
                    updateTime4ObjectSaving(false);
                    CurrentStatus.NetscalerGrade = CurrentStatus.NetscalerGrade - 1;
                    if (CurrentStatus.NetscalerGrade < 0)
                    {
                        CurrentStatus.NetscalerGrade = 0;
                    }
                }
            }

        }
        public void RemoveLinuxGradeFromTotalGrade()
        {
            lock (m_gradeLock)
            {
                if (CurrentStatus.LinuxGrade > 0)
                {
                    updateTime4ObjectSaving(false);
                    CurrentStatus.LinuxGrade = CurrentStatus.LinuxGrade - 1;
                    if (CurrentStatus.LinuxGrade < 0)
                    {
                        CurrentStatus.LinuxGrade = 0;
                    }
                }
            }

        }
        public void RemoveUnManagedGradeFromTotalGrade()
        {
            RemoveSessionFromCurrentGrade(LicenseInfo.VMCoefficient);
        }

        public void RemoveMachineGradeFromTotalGrade(int licWeight)
        {
            RemoveSessionFromCurrentGrade(licWeight);
        }

        /// <summary>
        /// Remove a session from the total Sessions
        /// </summary>
        public void RemoveSessionFromCurrentGrade(int sessionsCount)
        {
            lock (m_gradeLock)
            {
                // At grade 0 nothing happens, including the promotion-timer stop. Example: grade 3
                // minus 5 is clamped to 0.
                if (CurrentStatus.SessionsGrade > 0)
                {
                    updateTime4ObjectSaving(false);
                    // The promotion check above saw the grade before this subtraction, so the
                    // timer stops when the grade leaves the condition value.
                    CurrentStatus.SessionsGrade = CurrentStatus.SessionsGrade - sessionsCount;
                    if (CurrentStatus.SessionsGrade < 0)
                    {
                        CurrentStatus.SessionsGrade = 0;
                    }
                }
            }
        }

        public void AddSession(AssociationRecord session)
        {
            // The entry is built outside the lock; it reads state and user name from the record
            // once.
            SessionEntry additionalSessionData = new SessionEntry(session);
            lock (m_sessions)
            {
                // if this session is not exists in the list
                if (!m_sessions.ContainsKey(additionalSessionData.ID))
                {
                    // Duplicate IDs are ignored, so repeated notifications for the same session do
                    // not count twice.
                    m_sessions[additionalSessionData.ID] = additionalSessionData;
                    if (additionalSessionData.IsTerminalServerSession)
                    {
                        if (!additionalSessionData.IsSystemSession)
                        {
                            AddTSSessionToCurrentGrade();
                        }
                    }

                    // The grade is kept on the entry so RemoveSession later subtracts the same
                    // amount, even if the record has changed since.
                    additionalSessionData.Grade = additionalSessionData.Grade = additionalSessionData.GetGrade();
                    CurrentStatus.ConnectedUserSessionsCount += additionalSessionData.Grade;
                    CurrentSeparatedCalculationStatus.ConnectedUserSessionsCount += additionalSessionData.Grade;
                }
            }
        }

        public void RemoveSession(AssociationRecord session)
        {
            SessionEntry additionalSessionData;
            lock (m_sessions)
            {
                // Unknown IDs are ignored. The stored grade is subtracted, not a recomputed one,
                // so the counts stay balanced with AddSession.
                if (m_sessions.TryGetValue(session.ID, out additionalSessionData))
                {
                    if (additionalSessionData.IsTerminalServerSession)
                    {
                        if (!additionalSessionData.IsSystemSession)
                        {
                            RemoveTSSessionFromCurrentGrade();
                        }
                    }
                    //Remove the session
                    CurrentStatus.ConnectedUserSessionsCount -= additionalSessionData.Grade;
                    CurrentSeparatedCalculationStatus.ConnectedUserSessionsCount -= additionalSessionData.Grade;
                    // remove the session from the session list
                    bool result = m_sessions.Remove(session.ID);

                }
            }
        }

        public void UpdateSession(AssociationRecord session)
        {
            if (session == null)
            {
                return;
            }
            // A fresh entry gives the session's current state, which is compared with the stored
            // entry.
            SessionEntry LicenseRestrictionsManagerUpdateSession = new SessionEntry(session);
            lock (m_sessions)
            {
                SessionEntry LicInfo;
                if (m_sessions.TryGetValue(session.ID,out LicInfo))
                {
                    var newGradeValue = LicenseRestrictionsManagerUpdateSession.GetGrade();
                    if (newGradeValue != LicInfo.Grade)
                    {
                        // Example: a stored grade 0 (disconnected) and a new grade 1 give a
                        // difference of +1 applied to both connected counts.
                        var gradeDiff = newGradeValue - LicInfo.Grade;
                        LicInfo.Grade = newGradeValue;
                        CurrentStatus.ConnectedUserSessionsCount += gradeDiff;
                        CurrentSeparatedCalculationStatus.ConnectedUserSessionsCount += gradeDiff;
                        if (LicInfo.IsTerminalServerSession)
                        {
                            // Terminal-server grade and counts are moved only when the
                            // system-session flag flipped; only then are the stored flags
                            // refreshed.
                            if (LicInfo.IsSystemSession != LicenseRestrictionsManagerUpdateSession.IsSystemSession)
                            {
                                UpdateTerminalSessionandGrade(gradeDiff);

                                LicInfo.IsSystemSession = LicenseRestrictionsManagerUpdateSession.IsSystemSession;
                                LicInfo.IsConnected = LicenseRestrictionsManagerUpdateSession.IsConnected;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateTerminalSessionandGrade(int gradeDiff)
        {
            // The difference can be negative, which lowers the combined and separated session
            // grades through the add methods.
            AddToCurrentSessionGrade(gradeDiff);
            AddTSSessionToCurrentSessionGrade(gradeDiff);
            CurrentStatus.TerminalServerSessions = CurrentStatus.TerminalServerSessions +gradeDiff;
            CurrentSeparatedCalculationStatus.TerminalServerSessions = CurrentSeparatedCalculationStatus.TerminalServerSessions + gradeDiff;
        }

        public void AddMachineConnected(CalnoRix.ZalriVio.e_ServerPurpose eServerPurpose)
        {
            // Purposes other than these three change nothing.
            switch (eServerPurpose)
            {
                case e_ServerPurpose.Workstation:
                    CurrentStatus.WorkStationsCount++;
                    CurrentSeparatedCalculationStatus.WorkStationsCount++;
                    break;
                case e_ServerPurpose.TerminalServer:
                    CurrentStatus.TertminalServersCount++;
                    CurrentSeparatedCalculationStatus.TertminalServersCount++;
                    break;
                case e_ServerPurpose.GeneralPurposeServer:
                    CurrentStatus.GPServersCount++;
                    CurrentSeparatedCalculationStatus.GPServersCount++;
                    // A new general-purpose server can cross the limit only under
                    // SessionsAndGPSeparated, so only that type checks, and only on clients.
                    if (LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsAndGPSeparated)
                    {
                        if (!IsMonitor)
                        {
                            CheckIfCrossedRestrictions();
                        }
                    }
                    break;
            }
        }

        public void AddCloundInstance()
        {
            // Plain instance counts; these do not touch grades or run crossing checks.
            CurrentStatus.CloudInstance++;
            CurrentSeparatedCalculationStatus.CloudInstance++;
        }
        public void AddNetScaler()
        {
            CurrentStatus.NetScaler++;
            CurrentSeparatedCalculationStatus.NetScaler++;
        }
        public void AddLinux()
        {
            CurrentStatus.Linux++;
            CurrentSeparatedCalculationStatus.Linux++;
        }

        /// <summary>
        /// Remove a cloud instance from the current status
        /// </summary>
        public void RemoveCloudInstance()
        {
            // Removals floor at 0 on both tallies.
            CurrentStatus.CloudInstance = Math.Max(0, CurrentStatus.CloudInstance - 1);
            CurrentSeparatedCalculationStatus.CloudInstance = Math.Max(0, CurrentSeparatedCalculationStatus.CloudInstance - 1);
        }

        public void RemoveNetScaler()
        {
            CurrentStatus.NetScaler = Math.Max(0, CurrentStatus.NetScaler - 1);
            CurrentSeparatedCalculationStatus.NetScaler = Math.Max(0, CurrentSeparatedCalculationStatus.NetScaler - 1);
        }

        public void RemoveLinux()
        {
            CurrentStatus.Linux = Math.Max(0, CurrentStatus.Linux - 1);
            CurrentSeparatedCalculationStatus.Linux = Math.Max(0, CurrentSeparatedCalculationStatus.Linux - 1);
        }

        /// <summary>
        /// Add a unmanaged VM of the current status
        /// </summary>
        public void AddUnmanagedVM()
        {
            CurrentStatus.UnmanagedVms++;
            CurrentSeparatedCalculationStatus.UnmanagedVms++;
        }

        /// <summary>
        /// Remove a unmanaged VM from the current status
        /// </summary>
        public void RemoveUnmanagedVM()
        {
            CurrentStatus.UnmanagedVms = Math.Max(0, CurrentStatus.UnmanagedVms - 1);
            CurrentSeparatedCalculationStatus.UnmanagedVms = Math.Max(0, CurrentSeparatedCalculationStatus.UnmanagedVms - 1);
        }

        public void RemoveMachineConnected(CalnoRix.ZalriVio.e_ServerPurpose eServerPurpose)
        {
            switch (eServerPurpose)
            {
                case e_ServerPurpose.Workstation:
                    CurrentStatus.WorkStationsCount = Math.Max(0, CurrentStatus.WorkStationsCount - 1);
                    CurrentSeparatedCalculationStatus.WorkStationsCount = Math.Max(0, CurrentSeparatedCalculationStatus.WorkStationsCount - 1);
                    break;
                case e_ServerPurpose.TerminalServer:
                    CurrentStatus.TertminalServersCount = Math.Max(0, CurrentStatus.TertminalServersCount - 1);
                    CurrentSeparatedCalculationStatus.TertminalServersCount = Math.Max(0, CurrentSeparatedCalculationStatus.TertminalServersCount - 1);
                    break;
                case e_ServerPurpose.GeneralPurposeServer:
                    CurrentStatus.GPServersCount = Math.Max(0, CurrentStatus.GPServersCount - 1);
                    CurrentSeparatedCalculationStatus.GPServersCount = Math.Max(0, CurrentSeparatedCalculationStatus.GPServersCount - 1);
                    break;
            }
        }

        /// <summary>
        /// starts or stops the promotion condition timer when the session grade reaches or leaves the promotion condition value
        /// </summary>
        /// <param name="increased"></param>
        private void updateTime4ObjectSaving(bool increased)
        {
            // Without SetPromotionConditionValues, or after DisablePromotion or ResetLicenseInfo,
            // this does nothing.
            if (!this.m_promotionEnabled)
            {
                return;
            }

            if (increased)
            {
                // check if met the conditions
                if (!this.m_promotionConditionMet && !this.m_promotionTimerStarted)
                {
                    if (CalnoRix.ZalriVio.Utils.FileComment.IsValid)
                    {
                        // Starts the one-shot timer as the grade is about to reach the condition
                        // value, and only when the condition has not been met and no timer is
                        // running.
                        if (this.CurrentStatus.SessionsGrade == this.m_promotionConditionValue - 1)
                        {
                            StartPromotionConditionTimer();
                            this.m_promotionTimerStarted = true;
                        }
                    }
                }
            }
            else
            {
                if (this.m_promotionTimerStarted && CalnoRix.ZalriVio.Utils.FileComment.IsValid)
                {
                    // Stops the timer when the grade is about to drop below the condition value,
                    // so the condition must hold for the whole duration.
                    if (this.CurrentStatus.SessionsGrade == this.m_promotionConditionValue)
                    {
                        StopPromotionConditionTimer();
                        this.m_promotionTimerStarted = false;
                    }
                }
            }
        }

        private void StopPromotionConditionTimer()
        {
            if (m_promotionConditionTimer != null)
            {
                // Due time and period of -1 (Timeout.Infinite) disable the timer without disposing
                // it.
                bool result = m_promotionConditionTimer.Change(-1, -1);
            }
        }

        private void StartPromotionConditionTimer()
        {            
            // The duration is in seconds and is turned into milliseconds; a period of -1 makes it
            // fire once.
            bool result = m_promotionConditionTimer.Change((this.m_promotionConditionDuration) * 1000, -1);
        }

        public void ResetRestrictionsCrossed()
        {
            // Holds the crossing lock so a reset cannot interleave with a running
            // CheckIfCrossedRestrictions.
            lock (m_crossedRestrictionsLock)
            {
                mCrossedLicense.Reset();
                ResetWarnings();
            }
        }

        #endregion

        /// <summary>
        /// returns a message about restrictions crossed this function checks if the trial priod is about to expire.
        /// </summary>
        /// <returns></returns>
        public eRestrictionCrossedStatus ShowRestrictionCrossedMessage()
        {
            try
            {
                License.WS.Shared.DataContracts.LicenseInfo info = this.LicenseInfo;
                if (info == null)
                {
                    return eRestrictionCrossedStatus.CrossIsOk;
                }
                // in case there ain't any restriction crossed return immediately
                if (!IsCrossedLicense().IsAnyCrossedLicense)
                {
                    return eRestrictionCrossedStatus.CrossIsOk;
                }

                // A trial date far enough away means "no message". A cleared trial (MinValue)
                // fails both tests and falls through to warning escalation.
                int daysBeforeTrialIsAboutToExpire = info.PeriodBeforeTrialIsExpire;
                //the time between now and and the trial is higher than the alert time frame
                if ((System.DateTime.Now.AddDays(daysBeforeTrialIsAboutToExpire) <= info.TrialPeriodExpirationDate))
                {
                    return eRestrictionCrossedStatus.CrossIsOk;
                }
                else
                {
                    //the time between now and and the license is shorter than the alert time frame
                    if (System.DateTime.Now.AddDays(daysBeforeTrialIsAboutToExpire) > info.TrialPeriodExpirationDate &&
                        System.DateTime.Now < info.TrialPeriodExpirationDate)
                    {
                        // Inside the trial alert window, the warning message is returned at most
                        // once per calendar day.
                        if (m_lastTrialWarningShown.Date < System.DateTime.Now.Date)
                        {
                            m_lastTrialWarningShown = System.DateTime.Now;
                            return eRestrictionCrossedStatus.ShowWarningMessage;
                        }
                        else
                        {
                            return eRestrictionCrossedStatus.CrossIsOk;
                        }
                    }
                }


                // Escalates at most once per check. FirstWarning and SecondWarning map to matching
                // results; any other status maps to ShowMessageAndStopRunning.
                WarningStatus warningStatus = AddWarning();
                if (warningStatus == WarningStatus.FirstWarning)
                {
                    return eRestrictionCrossedStatus.FirstWarning;
                }
                else if (warningStatus == WarningStatus.SecondWarning)
                {
                    return eRestrictionCrossedStatus.SecondWarning;
                }

                return eRestrictionCrossedStatus.ShowMessageAndStopRunning;

            }
            catch (Exception ex)
            {
                throw new Exception("Error during ShowRestrictionCrossed. ", ex);
            }
        }

        public WarningStatus AddWarning(bool force = false)
        {
            try
            {
                lock (s_warningLock)
                {
                    // for first ever check
                    double timeSinceLastWarningSec = (DateTime.Now - m_lastWarning).TotalSeconds;
                    // The flag stops escalation within one check; only SetLastWarning or
                    // ResetWarnings clears it.
                    if (!m_warningAddedInCheck) //During one check we should not change
                    {
                        // Escalates when forced, when no warning has been recorded, or when more
                        // than TIME_BETWEEN_WARNINGS seconds have passed. Example: 120 seconds
                        // after the last warning does not escalate; 181 seconds does.
                        if (force || (m_lastWarning == DateTime.MinValue) || (timeSinceLastWarningSec > LicenseRestrictionsManager.TIME_BETWEEN_WARNINGS))
                        {
                            m_warningAddedInCheck = true;
                            // Steps to the next value of the enum by its integer value: None, then
                            // FirstWarning, then SecondWarning.
                            WarningStatus = (WarningStatus)(((int)WarningStatus) + 1);
                            // Only a monitor records the time itself, which also clears the
                            // in-check flag; on a client that waits for an outside SetLastWarning
                            // call.
                            if (IsMonitor)
                            {
                                SetLastWarning(DateTime.Now);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller still gets the current status.
                mLog.Error("Error in AddWarning", ex);
            }


            return WarningStatus;
        }

        public String GetClassShouldPurchase()
        {
            // Walks classes in key order and returns the first one above the all-time peak grade
            // that also sorts after the current class. Example: peak 30 on "B" with A=5, B=25,
            // C=100 gives "C".
            foreach (KeyValuePair<string, LicenseRestrictionsClass> restrictions in m_restrictionsTable.Licenses)
            {
                if (restrictions.Value.SessionsGrade > m_peakSessionsGrade)
                {
                    if (string.Compare(restrictions.Key, LicenseInfo.LicenseClass) > 0)
                    {
                        return restrictions.Key;
                    }
                }
            }
            return Const_FreeLicenseClass;
        }

        public string GetClassFriendlyName(string className)
        {
            // Assumes the class is present in the table and the lookup returns a value.
            return m_restrictionsTable.GetRestrictions(className).ClassFriendlyName;
        }

        /// <summary>
        /// clears all sessions, instances and cluster managers
        /// </summary>
        public void ResetLicenseInfo()
        {
            // Resets latches, the MaxStatus baseline, daily-message timestamps and promotion
            // state, and installs an empty table. The tallies, sessions and peak grade are kept.
            mLog.Debug("Reset license object");
            mCrossedLicense.Reset();
            ResetMaxStatus();
            m_lastTrialWarningShown = DateTime.MinValue; //reset warning
            this.LicenseInfo = null;
            m_lastX86Warning = DateTime.MinValue;
            m_lastAboutToExpireFired = DateTime.MinValue; //clear message
            m_promotionConditionMet = false;
            m_promotionTimerStarted = false;
            m_promotionEnabled = false;
            StopPromotionConditionTimer();
            // An empty table makes the class lookups return nothing until SetLicenseInfo fills it
            // again.
            m_restrictionsTable = new LicenseRestrictionsTable();
        }
        public int GetSessionsLimit(String sLicenseClass)
        {
            LicenseRestrictionsClass license = null;
            // An unknown class has a limit of 0.
            if (m_restrictionsTable.Licenses.TryGetValue(sLicenseClass, out license))
            {
                return license.SessionsGrade;
            }
            return 0;
        }
        public static License.WS.Shared.DataContracts.LicenseInfo Default
        {
            get
            {
                try
                {
                    // The default restrictions table is encrypted into the same form
                    // SetLicenseInfo passes to SetTable.
                    string enTable = License.WS.Shared.DataContracts.LicenseTable.Default.EncryptTable();
                    // A free class "A" license that never expires (MaxValue), with no trial dates,
                    // features off, and coefficients taken from the static defaults.
                    return new License.WS.Shared.DataContracts.LicenseInfo()
                    {
                        CompanyName = "",
                        UserEmail = "",
                        EnforceMaxUserAmount = false,
                        LicenseClass = "A",
                        LicenseClassIfNotGetFree = "",
                        LicenseExpireAt = DateTime.MaxValue,
                        LicenseId = "0",
                        LicenseVersion = "1.0.0.0",
                        PeriodBeforeTrialIsExpire = 15,
                        Quantity = 1,
                        Restrictions = enTable,
                        TotalUsersUnderEnvironment = 1,
                        TrialPeriodExpirationDate = DateTime.MinValue,
                        LicenseInfoRestrictionsVersion = 1,
                        CloudCoefficient = LicenseRestrictionsManager.s_defaultCloudCoefficient,
                        NetScalerRestrictions = LicenseRestrictionsManager.s_defaultNetScalerRestrictions,
                        LinuxRestrictions = LicenseRestrictionsManager.s_defaultLinuxRestrictions,
                        ManagedServersCoefficient = LicenseRestrictionsManager.s_defaultManagedServersCoefficient,
                        VMCoefficient = LicenseRestrictionsManager.s_defaultVmCoefficient,
                        ManagedVMSCoefficient = LicenseRestrictionsManager.s_defaultManagedVmsCoefficient,
                        AutomatedActions = false,
                        AutomatedActionsTrialExpiration = DateTime.MinValue,
                        ClientMetricsEnabled = false,
                        ClientMetricsTrialExpiration = DateTime.MinValue,

                    };
                }
                catch (Exception ex)
                {
                    mLog.Error("Error during get default LicenseInfo", ex);
                    throw;
                }
            }
        }
        public int GetFreeLicenseSessionsLimit()
        {
            return GetSessionsLimit(Const_FreeLicenseClass);
        }

        /// <summary>
        /// Runs on a thread-pool thread after the condition held for the full duration. Setting the
        /// met flag stops any later timer start.
        /// </summary>
        public void PromotionConditionTimerTick(object o)
        {
            this.m_promotionConditionMet = true;
            this.m_promotionTimerStarted = false;
            StopPromotionConditionTimer();
            RestrictionsManagerEvents.FirePromotionConditionIsOkNow();
        }

        public void SetPromotionConditionValues(int iConditionValue, int iConditionDuration)
        {
            m_promotionConditionValue = iConditionValue;
            m_promotionConditionDuration = iConditionDuration;

            m_promotionEnabled = true;
            // Each call makes a new timer; it stays idle until StartPromotionConditionTimer gives
            // it a due time.
            this.m_promotionConditionTimer = new System.Threading.Timer(PromotionConditionTimerTick);
        }

        public void DisablePromotion()
        {
            this.m_promotionEnabled = false;
        }

        public int GetCurrentSessionsCount()
        {
            return CurrentStatus.ConnectedUserSessionsCount;
        }

        public Restrictions GetCurrentStatus()
        {
            // Same tally choice as IsCrossedLicense: combined for SessionsOnly, separated
            // otherwise.
            if (this.LicenseType == License.WS.Shared.DataContracts.eLicenseType.SessionsOnly)
            {
                return CurrentStatus;
            }
            else
            {
                return CurrentSeparatedCalculationStatus;
            }
        }

        public int SessionLimit()
        {
            // Needs both LicenseInfo and a table entry for its class.
            return m_restrictionsTable.GetRestrictions(LicenseInfo.LicenseClass).SessionsGrade;
        }

        /// <summary>
        /// Per-session snapshot used to decide how much a session adds to the connected-user
        /// counts.
        /// </summary>
        private class SessionEntry
        {
            public SessionEntry(AssociationRecord session)
            {
                ID = session.ID;
                // A record without a "Sessions" member session record is treated as a
                // terminal-server session.
                paSessionRecord sessionRecord = session.GetMember("Sessions") as paSessionRecord;
                if (sessionRecord != null)
                {
                    IsTerminalServerSession = sessionRecord.IsTerminalServerSession;
                }
                else
                {
                    IsTerminalServerSession = true;
                }
                object value = session.GetValue("eConnectState");
                if (value != null && value is e_SessionState)
                {
                    e_SessionState state = (e_SessionState)value;
                    // Active and Connected both count as connected; a missing or non-enum state
                    // leaves it false.
                    IsConnected = state == e_SessionState.Active || state == e_SessionState.Connected;
                }
                value = session.GetValue("sUserName");
                // A session without a user name counts as a system session.
                IsSystemSession = value == null || string.IsNullOrEmpty(Convert.ToString(value));
            }

            public string ID { get; private set; }

            public bool IsTerminalServerSession { get; set; }

            public bool IsConnected { get; set; }

            public bool IsSystemSession { get; set; }

            public int Grade { get; set; }

            /// <summary>
            /// Only a connected, non-system session counts, and always as 1; everything else counts
            /// 0.
            /// </summary>
            public int GetGrade()
            {
                if (!IsSystemSession)
                {
                    if (IsConnected)
                    {
                        return 1;
                    }
                }
                return 0;
            }
        }
    }
}
