/*
 * Declares only events, with no logic, through which subscribers learn of configuration updates,
 * automatic rollbacks, instance creation, commit progress, version waits, uniqueness conflicts,
 * connectivity changes and offline transitions, each with its own argument type.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ZalriVio.Configuration.Common.Client.Model;
using libCalnoRixCommon.Extensions;
using CalnoRix.Configuration.CBOR;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Files;
using CalnoRix.Configuration.Infrastructure;
using CalnoRix.Configuration.Managers;
using CalnoRix.Configuration.MemoryDatabase;
using CalnoRix.Configuration.Model;
using CalnoRix.Configuration.Queuing;
using CalnoRix.Configuration.Queuing.Model;

namespace CalnoRix.Configuration
{
    public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T>
        where T : class
    {
        /// <summary>
        /// The attribute has no error flag, so subscribing still compiles and only raises a
        /// compiler warning.
        /// </summary>
        [Obsolete("Use PublicConfigurationUnloaded and CommonConfigurationUnloaded in ConfigurationManager instead")]
        public event EventHandler<ConfigurationEventArgs<T>> ConfigurationUnloaded;

        /// <summary>
        /// Uses the same argument type as ConfigurationFailureAutoRollBacks, so one handler method
        /// can subscribe to both.
        /// </summary>
        public event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationUpdate;
        
        public event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationFailureAutoRollBacks;


        /// <summary>
        /// Both events take CreateInstanceEventArgs&lt;T&gt;, so their handlers are typed to this
        /// adapter's configuration class.
        /// </summary>
        public event EventHandler<CreateInstanceEventArgs<T>> CreatingDefaultInstance;
        public event EventHandler<CreateInstanceEventArgs<T>> CachedConfigurationNotFound;

        

        public event EventHandler<QueryStringEventArgs> QueryConfigurationFolder;

        public event EventHandler<ElementsUpdateEventArgs> FailedToCommitUpdates;
        public event EventHandler<CommitingChangesEventArgs> BeginCommitChangesStarted;
        public event EventHandler<CommitChangesEventArgs> EndCommitChangesCompleted;
        /// <summary>
        /// These three events share WaitForVersionEventArgs, so one handler can follow a wait from
        /// start through progress to its end.
        /// </summary>
        public event EventHandler<WaitForVersionEventArgs> BeginWaitingForVersion;
        public event EventHandler<WaitForVersionEventArgs> WaitingForVersionProgress;
        public event EventHandler<WaitForVersionEventArgs> EndWaitingForVersion;
        public event EventHandler<UniqueConflictEventArgs> UniqueConflictDiscoverd;

        /// <summary>
        /// Plain EventHandler: handlers receive only the sender and no event data.
        /// </summary>
        public event EventHandler ConnectionStatusChanged;

        public event EventHandler<ConfigurationUnavailableEventArgs> ConfigurationServiceUnavailable;

        public event EventHandler<ServiceCallCompletedEventArgs> ServiceCallCompleted;

        public event EventHandler ConfigurationCacheInvalided;

        public event EventHandler BeginCommitChangesRequest;

        public event EventHandler<OfflineRestrictionEventArgs> OfflineRestrictionCrossed;
        public event EventHandler<RecoveringFromOfflineEventArgs> RecoveringFromOffline;

    }
}
