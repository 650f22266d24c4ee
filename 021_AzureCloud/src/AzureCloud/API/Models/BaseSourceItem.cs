/*
 * Base for an item that identifies what to query in one subscription; subclasses supply the parts
 * used for Id, ParentId and the cache key. The per-request timeout is chosen once for each
 * AzureDataType. The first construction for a type reads a seconds value from the registry and
 * keeps it only if it falls within the configured HTTP timeout boundaries, otherwise it falls back
 * to DefaultTimeout. Later instances of that type reuse the shared value. Each item starts with
 * its own empty ServerThrottlingInfo.
 */
using System;
using System.Collections.Concurrent;

namespace AzureCloud.API.Models
{
    public abstract class BaseSourceItem : IAzureSourceItem, IIdentifiable
    {
        protected readonly log4net.ILog Logger;

        /// <summary>
        /// Static, so the table is shared by all subclasses and instances and each data type's
        /// registry lookup normally runs once per process.
        /// </summary>
        private static readonly ConcurrentDictionary<AzureDataType, TimeSpan> timeouts = new ConcurrentDictionary<AzureDataType, TimeSpan>();

        private ServerThrottlingInfo throttlingInfo;
        private bool isIgnored;
        private readonly TimeSpan timeout;
        private readonly string subscriptionId;
        private DateTime lastValidResultTimeStamp;
        private DateTime lastExecutionTimeStamp;
        private string clientId;

        protected BaseSourceItem(string subscriptionId)
        {
            Logger = log4net.LogManager.GetLogger(GetType());

            // DataType is a subclass override read before the subclass constructor body runs, so
            // overrides must not depend on subclass fields.
            if (!timeouts.ContainsKey(DataType))
            {
                InitDataTypeTimeout();
            }

            // The value is copied here, so a later change to the shared table does not affect an
            // existing instance.
            timeout = timeouts[DataType];
            this.subscriptionId = subscriptionId;
            ThrottlingInfo = new ServerThrottlingInfo();
        }

        protected abstract string GetKeyPartWithoutTypeName();
        public abstract string Id { get; }
        public abstract string ParentId { get; }
        public abstract AzureDataType DataType { get; }
        public string GetKey()
        {
            // For example, a workspaces item for subscription s1 and group rg yields
            // s1rgWorkspacesSourceItem.
            return GetKeyPartWithoutTypeName() + TypeName;
        }

        public virtual string TypeName { get => GetType().Name; }

        public ServerThrottlingInfo ThrottlingInfo { get => throttlingInfo; set => throttlingInfo = value; }
        public virtual bool IsIgnored { get => isIgnored; set => isIgnored = value; }
        public string SubscriptionId { get => subscriptionId; }
        public TimeSpan Timeout => timeout;
        public DateTime LastValidResultTimeStamp { get => lastValidResultTimeStamp; set => lastValidResultTimeStamp = value; }
        public DateTime LastExecutionTimeStamp { get => lastExecutionTimeStamp; set => lastExecutionTimeStamp = value; }
        public string ClientId { get => clientId; set => clientId = value; }
        public virtual TimeSpan DefaultTimeout => App.TimeoutDefaults.HttpRequestTimeout;

        private void InitDataTypeTimeout()
        {
            try
            {
                // The registry value is whole seconds; the fallback passes DefaultTimeout
                // truncated to an int, so 100.5 seconds becomes 100.
                TimeSpan timeout = TimeSpan.FromSeconds(App.RegistryReader.Instance.GetKey<int>("Software\\CalnoRix\\ZalriVio\\Agent\\Azure Data Collection", $"{DataType}Timeout", (int)DefaultTimeout.TotalSeconds));

                if (Settings.SettingsAccessor.HttpRequestTimeoutBoundaries.IsInRange(timeout))
                {
                    timeouts.AddOrUpdate(DataType, timeout, (a, b) => timeout);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to set timeout from registry", ex);
            }
            finally
            {
                // This runs even after an exception or an out-of-range value, and TryAdd keeps any
                // value already stored, so the constructor's lookup always finds an entry.
                timeouts.TryAdd(DataType, DefaultTimeout);

                Logger.Info($"HTTP request timeout of {DataType} is {timeouts[DataType]}");
            }
        }
    }
}
