/*
 * Exposes the automated actions held by the DoubleBufferedQueue service as rows of a virtual table
 * named AutomatedActionQueue. Discover walks the queue's actions and maps each one through
 * ToActionQueueInfo into a flat AutomatedActionQueueModelInfo, skipping any that fail to map.
 * DefineFields declares the seven columns read from that model. The host's fully qualified name is
 * resolved through DNS on first use and cached for every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class AutomatedActionQueueVirtualTable : VirtualTableBase
    {
        #region Data members

        // Field is safe to shared, it is read-only
        private readonly Lazy<DoubleBufferedQueue> m_doubleBuffer = new Lazy<DoubleBufferedQueue>(ServiceDirector.GetService<DoubleBufferedQueue>);

        // Field is safe to shared, it may be initialized multiple times but will always result in the same value
        private string m_FQDN = string.Empty;

        private static readonly ILog logger = LogManager.GetLogger("VirtualTable");

        #endregion Data members

        #region Public interface

        public override string Name
        {
            get { return "AutomatedActionQueue"; }
        }

        public string MonitorFQDN
        {
            get
            {
                // An empty cache means the name has not been resolved yet. GetFQDN also returns
                // empty when DNS fails, so a failed lookup is retried on the next access instead
                // of being cached.
                if (m_FQDN == string.Empty)
                {
                    m_FQDN = GetFQDN();
                }

                return m_FQDN;
            }
        }

        public override IEnumerable Discover()
        {
            // Because this is an iterator, the queue is read, and the lazy service first fetched,
            // only when the caller enumerates the result.
            foreach (var iNotif in m_doubleBuffer.Value.GetAllAutomatedActions())
            {
                var actionQueueInfo = ToActionQueueInfo(iNotif);

                if (actionQueueInfo != null)
                {
                    yield return actionQueueInfo;
                }
            }
        }

        private AutomatedActionQueueModelInfo ToActionQueueInfo(paAction action)
        {
            // Any exception while reading the action is logged, and null is returned so one bad
            // action is skipped without aborting discovery. For example, a non-DateTime value
            // stored under OperationTimeEnqueued makes the unboxing cast throw.
            try
            {
                var result = new AutomatedActionQueueModelInfo { ActionID = action.ActionId };

                result.TriggerName = action.PropertyBag.GetPropertyValue("TriggerName") as string ?? string.Empty;

                // An action counts as running once its invoke start time is later than
                // DateTime.MinValue; otherwise it is still waiting to execute.
                result.Status = action.InvokeStartTime > DateTime.MinValue ? AutomatedActionStatus.Running : AutomatedActionStatus.PendingExecution;
                result.StartTime = action.InvokeStartTime;

                // The null check comes before the cast, so a missing enqueue time becomes
                // DateTime.MinValue instead of throwing on unboxing null.
                result.TimeEnqueued = (DateTime)(action.PropertyBag.GetPropertyValue("OperationTimeEnqueued") ?? DateTime.MinValue);

                result.MonitorFQDN = MonitorFQDN;
                result.TargetAgent = action.sTargetAgent;
                
                return result;
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to create AutomatedActionQueueModelInfo for action {action.ActionId}", ex);
                return null;
            }
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<AutomatedActionQueueModelInfo, string>(builder, "ActionID", i => i.ActionID, "Action ID", "Action ID");
            Define<AutomatedActionQueueModelInfo, string>(builder, "TriggerName", i => i.TriggerName, "Trigger Name", "Trigger Name");
            Define<AutomatedActionQueueModelInfo, string>(builder, "Status", i => i.Status.ToString(), "Status", "Status");
            // StartTime is nullable in the model, so an unset value appears in this column as
            // DateTime.MinValue.
            Define<AutomatedActionQueueModelInfo, DateTime>(builder, "StartTime", i => i.StartTime.GetValueOrDefault(), "Start Time", "Start Time");
            Define<AutomatedActionQueueModelInfo, DateTime>(builder, "TimeEnqueued", i => i.TimeEnqueued, "Time Enqueued", "Time Enqueued");
            Define<AutomatedActionQueueModelInfo, string>(builder, "MonitorFQDN", i => i.MonitorFQDN, "Monitor FQDN", "Monitor FQDN");
            Define<AutomatedActionQueueModelInfo, string>(builder, "TargetAgent", i => i.TargetAgent, "Target Agent", "Target Agent");
        }
        #endregion Public interface

        private static string GetFQDN()
        {
            try
            {
                // Resolves the local host name through DNS to get the entry's full host name.
                return Dns.GetHostEntry(Dns.GetHostName()).HostName;
            }
            catch (Exception ex)
            {
                logger.Error("Failed to get machine FQDN", ex);
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Row shape for the virtual table; DefineFields reads its columns from these properties.
    /// </summary>
    public class AutomatedActionQueueModelInfo
    {
        public string ActionID { get; set; }
        public string TriggerName { get; set; }
        public AutomatedActionStatus Status { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime TimeEnqueued { get; set; }
        public string MonitorFQDN { get; set; }
        public string TargetAgent { get; set; }
    }
}
