using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    /// <summary>
    /// This class managers the frequency of auditing of triggers.
    /// Abuse of the trigger could cause "audit floods" in the customer's syslog or splunk
    /// </summary>
    public class AuditThrottlingManager
    {
        /// <summary>
        /// Fires at once and then every minute, clearing all per-trigger counts and warning flags,
        /// so the limit is per trigger per one-minute window.
        /// </summary>
        private Timer _timer = new Timer(ResetAuditLimit, null, 0, 1000*60);

        private int _maxAuditPerMinute = 10;


        public AuditThrottlingManager()
        {
            //Default Constructor
        }


        /// <summary>
        /// Values of zero or below keep the default of 10 audits per minute.
        /// </summary>
        public AuditThrottlingManager(int maxAuditPM)
        {
            if (maxAuditPM > 0)
                _maxAuditPerMinute = maxAuditPM;

            _logger.Info(string.Format("Maximum AA audits action per minute  {0}",_maxAuditPerMinute));
        }



        /// <summary>
        /// Static and shared by every instance, so all managers count into the same per-trigger
        /// totals and the timer of any of them clears them.
        /// </summary>
        static Dictionary<string, GatekeeperTriggerInfo> _triggerRuns = new Dictionary<string, GatekeeperTriggerInfo>();
        static object _falconLocker = new object();
        static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        

        private static void ResetAuditLimit(object state)
        {
            lock(_falconLocker)
                _triggerRuns.Clear();
        }


        /// <summary>
        /// returns true when the trigger reaches the max amount of audits per minute
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public bool MaxAuditReached(paAction action)
        {

            // Only automated-action audits are throttled; anything else always passes through.
            if (action.Origin != "Automated Actions")
            {
                return false; //if it is not an AA it is not handled by this class
            }
            

            // Throws if the action has no TriggerId property value.
            string triggerid = action.GetProperty("TriggerId").ToString();

            GatekeeperTriggerInfo triggerInfo = null;
            // Lookup and insert stay under the lock because the timer clears the dictionary from
            // another thread.
            lock (_falconLocker)
            {
                if (!_triggerRuns.ContainsKey(triggerid))
                    _triggerRuns.Add(triggerid, new GatekeeperTriggerInfo());

                triggerInfo = _triggerRuns[triggerid];
            }

            // Suppressed actions do not add to the count, but they are still checked against the
            // limit below.
            if (action.eExecutionStatus != eActionState.Suppressed)
                Interlocked.Increment(ref triggerInfo.RunCount);

            // With the default limit of 10, the 11th non-suppressed action in a minute is the
            // first one flagged.
            if (triggerInfo.RunCount > _maxAuditPerMinute)
            {
                _logger.Warn("Reached AA limit for action: "  + action.Title);
                // Marks the action so AuditWarningMessage can write the one-time overflow warning.
                action.AuditWarningMessage = true;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Logs a warning to audit that the customer has too many AA instance of the same trigger
        /// </summary>
        /// <param name="action"></param>
        public bool AuditWarningMessage(paAction action)
        {
            string triggerId = action.GetProperty("TriggerId")?.ToString();

            if (triggerId == null)
                return false;

            lock (_falconLocker)
            {
                if (action.AuditWarningMessage)
                {
                    // Throws if the timer cleared the dictionary after MaxAuditReached flagged
                    // this action.
                    if (!_triggerRuns[triggerId].WarningMessageAudited)
                    {
                        _triggerRuns[triggerId].WarningMessageAudited = true;
                        return true;
                    }
                }
            }


            return false;
        }


    }



    public class GatekeeperTriggerInfo
    {

        public int RunCount;
        public bool WarningMessageAudited
        {
            get;
            set;
        }

        public GatekeeperTriggerInfo()
        {
            RunCount = 0;

            WarningMessageAudited = false;
        }
    }



}
