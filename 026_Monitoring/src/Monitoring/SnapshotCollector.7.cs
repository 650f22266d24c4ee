/*
 * Holds a single shared instance with small methods that read keys, IDs and flags, filter values,
 * and summarize or write back data for Delivery Group, Machine, Session, Connection and
 * Application records, plus one public static delegate field per such operation. The fields start
 * out null. GetLatestMachine and SummarizeSessionGroup fill the fields they need the first time
 * they run, by binding a delegate to the matching method on the shared instance, and reuse it on
 * later calls. Most methods only read a property, so a null argument fails with a
 * NullReferenceException. HasConnectionMachine is the exception: it tolerates a missing Session or
 * Machine.
 */
using ObviNex.API.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Cloud.Obrotro.Monitor.Model.Application;
using ApplicationInstance = Cloud.Obrotro.Monitor.Model.ApplicationInstance;
using Connection = Cloud.Obrotro.Monitor.Model.Connection;
using ConnectionFailureLog = Cloud.Obrotro.Monitor.Model.ConnectionFailureLog;
using Machine = Cloud.Obrotro.Monitor.Model.Machine;
using Session = Cloud.Obrotro.Monitor.Model.Session;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        [Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// The one instance that the cached delegates are bound to; every lazily built delegate
            /// in this file targets its methods.
            /// </summary>
            public static readonly SnapshotCollector.DelegateCache Instance = new SnapshotCollector.DelegateCache();
            /// <summary>
            /// Like every delegate field below, this starts as null and stays null until some code
            /// assigns it; a reader must check for null and build the delegate, as GetLatestMachine
            /// does.
            /// </summary>
            public static Func<DeliveryGroup, string> DeliveryGroupIdSelector;
            public static Func<ObviNex.API.Model.ResourceLocation, string> ResourceLocationIdSelector;
            public static Func<CatalogDescriptor, string> CatalogUuidSelector;
            public static Func<ObviNex.API.Model.CloudConnector, string> CloudConnectorIdSelector;
            public static Func<DeliveryGroup, string> DeliveryGroupKeySelector;
            public static Func<Machine, string> MachineNameSelector;
            /// <summary>
            /// Filled on first use by GetLatestMachine and then reused as its sort key.
            /// </summary>
            public static Func<Machine, DateTimeOffset> MachineCreatedDateSelector;
            public static Func<IGrouping<string, Machine>, Machine> LatestMachineSelector;
            public static Func<Machine, string> MachineIdTextSelector;
            public static Func<Application, string> ApplicationIdTextSelector;
            public static Func<ConnectionFailureLog, long> ConnectionFailureLogIdSelector;
            public static Func<ApplicationInstance, long> ApplicationInstanceIdSelector;
            public static Func<KeyValuePair<string, Session>, bool> SessionPairIsActive;
            public static Func<KeyValuePair<string, Session>, string> SessionPairKeySelector;
            public static Func<KeyValuePair<string, Session>, Session> SessionPairValueSelector;
            public static Func<Machine, bool> MachineHasNoDesktopGroup;
            public static Func<Machine, Guid> MachineIdSelector;
            public static Func<Machine, bool> MachineIsRegistered;
            public static Func<Session, string> SessionMachineIdTextSelector;
            /// <summary>
            /// Filled on first use by SummarizeSessionGroup, which averages the values it projects.
            /// </summary>
            public static Func<Session, int?> SessionLogOnDurationSelector;
            /// <summary>
            /// Filled on first use by SummarizeSessionGroup, which counts the sessions that match
            /// it.
            /// </summary>
            public static Func<Session, bool> SessionIsActive;
            /// <summary>
            /// Produces a summary of the group key, the average logon duration and the active
            /// session count; GetLogonSummaryKey and ApplyLogonSummary read this same summary
            /// shape.
            /// </summary>
            public static Func<IGrouping<string, Session>, SessionGroupSummary<string, double?, int>> SessionGroupSummarizer;
            public static Func<SessionGroupSummary<string, double?, int>, string> LogonSummaryKeySelector;
            /// <summary>
            /// Copies a session summary onto a Machine; ApplyLogonSummary has this signature.
            /// </summary>
            public static Action<SessionGroupSummary<string, double?, int>, Machine> LogonSummaryMachineApplier;
            public static Func<Connection, bool> ConnectionHasMachine;
            public static Func<Connection, Guid> ConnectionMachineIdSelector;
            public static Func<ConnectionGroup<string, ConnectionStatistics>, string> StatisticsGroupKeySelector;
            public static Action<ConnectionGroup<string, ConnectionStatistics>, Machine> StatisticsGroupMachineApplier;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, string> AppDeliveryKeySelector;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, string> AppDeliveryNameSelector;
            public static Func<IGrouping<string, AppGroupRecord<string, Application, string, DeliveryGroup>>, DeliveryGroupCount<string, int>> AppDeliveryGroupSummarizer;
            public static Func<DeliveryGroupCount<string, int>, string> KeyCountKeySelector;
            public static Action<DeliveryGroupCount<string, int>, DeliveryGroup> KeyCountDeliveryApplier;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, string> AppDeliveryTitleSelector;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, int?> AppDeliveryCountSelector;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, int?> AppDeliveryLimitSelector;
            public static Func<AppGroupRecord<string, Application, string, DeliveryGroup>, DeliveryGroup> AppDeliveryGroupSelector;
            public static Func<DeliveryGroup, bool> DeliveryGroupIsValid;
            public static Func<IGrouping<string, AppGroupRecord<string, Application, string, DeliveryGroup>>, AppPublishInfo<string, int?, int?, List<DeliveryGroup>>> AppDeliveryListSummarizer;
            public static Func<AppPublishInfo<string, int?, int?, List<DeliveryGroup>>, string> DeliveryGroupSummaryKeySelector;
            public static Action<AppPublishInfo<string, int?, int?, List<DeliveryGroup>>, Application> DeliveryGroupSummaryApplier;
            public static Func<Machine, int> AppInstanceCountSelector;
            public static Func<Machine, IEnumerable<string>> MachineTagsSelector;
            public static Func<Machine, bool> AvailableMachineFilter;
            public static Func<Machine, bool> MachineIsPowerManaged;
            public static Func<Machine, bool> MachineIsInMaintenance;
            public static Func<Machine, bool> MachineIsAvailable;
            public static Func<IGrouping<string, Machine>, MachinePoolStatus<string, int, int, int, int, int, int, int>> MachineGroupSummarizer;
            public static Func<MachinePoolStatus<string, int, int, int, int, int, int, int>, string> MachineStateSummaryKeySelector;
            public static Action<MachinePoolStatus<string, int, int, int, int, int, int, int>, DeliveryGroup> MachineStateDeliveryApplier;
            public static Func<KeyValuePair<string, int>, string> CountPairKeySelector;
            public static Action<KeyValuePair<string, int>, DeliveryGroup> CountPairDeliveryApplier;
            public static Func<Session, bool> DesktopSessionFilter;
            public static Func<Session, bool> ActiveSessionFilter;
            public static Func<IGrouping<string, Session>, SessionCountGroup<string, int, int>> SessionGroupCountSummarizer;
            public static Func<SessionCountGroup<string, int, int>, string> SessionCountsKeySelector;
            public static Action<SessionCountGroup<string, int, int>, DeliveryGroup> SessionCountsDeliveryApplier;
            public static Func<ConnectionDesktopGroup<Connection, string>, bool> ConnectionKeyHasValue;
            public static Func<ConnectionDesktopGroup<Connection, string>, string> ConnectionKeySelector;
            public static Func<ConnectionDesktopGroup<Connection, string>, Connection> ConnectionKeyConnectionSelector;
            public static Func<ConnectionGroup<string, ConnectionStatistics>, string> StatisticsKeySelector;
            public static Action<ConnectionGroup<string, ConnectionStatistics>, DeliveryGroup> StatisticsDeliveryApplier;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsActive;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsRunning;
            public static Func<ApplicationInstance, string> ApplicationInstanceUserName;
            public static Func<ApplicationInstance, string> ApplicationInstanceMachineName;
            public static Func<ApplicationInstance, string> ApplicationInstanceAppName;
            public static Func<string, bool> NonEmptyComputerIdFilter;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsVisible;
            public static Func<ApplicationInstance, string> ApplicationInstanceSessionKey;
            public static Func<IGrouping<string, ApplicationInstance>, UserDescriptor> ApplicationInstanceUserGroupSelector;
            public static Func<UserDescriptor, string> UserDescriptorNameSelector;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsPublished;
            public static Func<ApplicationInstance, string> ApplicationInstanceDisplayName;
            public static Func<ApplicationInstance, int> ApplicationInstanceCountSelector;
            public static Func<IGrouping<int, ApplicationInstance>, int> ApplicationInstanceGroupCountSelector;
            public static Func<IGrouping<int, ApplicationInstance>, int> ApplicationInstanceGroupTotalSelector;
            public static Func<ApplicationInstance, string> ApplicationInstanceProcessName;
            public static Func<ApplicationInstance, string> ApplicationInstanceFileName;
            public static Func<string, bool> NonEmptyMachineIdFilter;
            public static Func<ApplicationInstance, string> ApplicationInstanceHostName;
            public static Func<string, bool> NonEmptyUserIdentifierFilter;
            public static Func<ApplicationInstance, int?> ApplicationInstanceSlotSelector;
            public static Func<IGrouping<string, ApplicationInstance>, SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>>> ApplicationInstanceSummarizer;
            public static Func<SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>>, string> ApplicationInstanceSummaryKeySelector;
            public static Action<SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>>, Application> ApplicationInstanceSummaryApplier;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsLocal;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsDisconnected;
            public static Func<ApplicationInstance, string> ApplicationInstanceSid;
            public static Func<ApplicationInstance, Guid?> ApplicationIdSelector2;
            public static Func<IGrouping<Guid?, ApplicationInstance>, ApplicationInstance> ApplicationInstanceLatestSelector;
            public static Func<ApplicationInstance, string> ApplicationInstanceLabel;
            public static Func<IGrouping<string, ApplicationInstance>, SessionSummary<string, IOrderedEnumerable<ApplicationInstance>, int>> ApplicationInstanceOrderedSummarizer;
            public static Func<ApplicationInstance, string> ApplicationIdStringSelector;
            public static Func<ApplicationInstance, string> ApplicationInstanceVersion;
            public static Func<ApplicationInstance, string> ApplicationInstanceDescription;
            public static Func<SessionSummary<string, IOrderedEnumerable<ApplicationInstance>, int>, SessionUsage<string, List<string>, List<string>, List<string>>> LatestInstanceRecordSummarizer;
            public static Func<SessionUsage<string, List<string>, List<string>, List<string>>, string> SessionUserRecordKeySelector;
            public static Action<SessionUsage<string, List<string>, List<string>, List<string>>, Session> SessionUserRecordSessionApplier;
            public static Func<ApplicationInstance, bool> ApplicationInstanceIsFlagged;
            public static Func<ApplicationInstance, string> ApplicationInstanceTag;
            public static Func<ApplicationInstance, Guid?> ApplicationIdSelector;
            public static Func<Guid?, bool> HasApplicationIdFilter;
            public static Func<ApplicationInstance, string> ApplicationInstanceSortKey;
            public static Func<string, bool> NonNullNameFilter;
            public static Func<IGrouping<string, ApplicationInstance>, MachineUsage<string, int, int, List<string>>> MachineLoadSummarizer;
            public static Func<MachineUsage<string, int, int, List<string>>, string> MachineLoadSummaryKeySelector;
            public static Action<MachineUsage<string, int, int, List<string>>, Machine> MachineLoadSummaryApplier;
            public static Func<ObviNex.API.Model.ResourceLocation, string> ResourceLocationNameSelector;

            /// <summary>
            /// Returns the group's Id unchanged and gives the same result as GetDeliveryGroupKey,
            /// so either can serve as a key for a Delivery Group.
            /// </summary>
            internal string GetDeliveryGroupId(DeliveryGroup deliveryGroup)
            {
                return deliveryGroup.Id;
            }

            /// <summary>
            /// Reads the lowercase id member of the API ResourceLocation model, not a property
            /// named Id.
            /// </summary>
            internal string GetResourceLocationId(ObviNex.API.Model.ResourceLocation location)
            {
                return location.id;
            }

            /// <summary>
            /// Uses the catalog's UUID member as its identifier.
            /// </summary>
            internal string GetCatalogUuid(CatalogDescriptor catalog)
            {
                return catalog.UUID;
            }

            /// <summary>
            /// Like GetResourceLocationId, this reads the lowercase id member of the API model.
            /// </summary>
            internal string GetCloudConnectorId(ObviNex.API.Model.CloudConnector connector)
            {
                return connector.id;
            }

            /// <summary>
            /// Returns the same value as GetDeliveryGroupId.
            /// </summary>
            internal string GetDeliveryGroupKey(DeliveryGroup deliveryGroup)
            {
                return deliveryGroup.Id;
            }

            /// <summary>
            /// Returns Name unchanged, so a key built from it keeps the name's exact casing.
            /// </summary>
            internal string GetMachineName(Machine machine)
            {
                return machine.Name;
            }

            /// <summary>
            /// Sorts the group's machines by CreatedDate, newest first, and returns the head. For
            /// two machines created an hour apart, the later one is returned. OrderByDescending is
            /// stable, so when creation times are equal, the machine that comes first in the group
            /// wins. A group produced by GroupBy always holds at least one element; an empty
            /// sequence would make First throw InvalidOperationException.
            /// </summary>
            internal Machine GetLatestMachine(IGrouping<string, Machine> group)
            {
                IGrouping<string, Machine> machines = group;
                Func<Machine, DateTimeOffset> func;
                // Builds the sort-key delegate only when the field is still null. If two threads
                // both see null, each creates a delegate and the last write stays; both wrap the
                // same method.
                if ((func = SnapshotCollector.DelegateCache.MachineCreatedDateSelector) == null)
                {
                    func = (SnapshotCollector.DelegateCache.MachineCreatedDateSelector = new Func<Machine, DateTimeOffset>(SnapshotCollector.DelegateCache.Instance.GetMachineCreatedDate));
                }
                return machines.OrderByDescending(func).First();
            }

            /// <summary>
            /// Sort key for GetLatestMachine; DateTimeOffset comparison uses the absolute instant,
            /// so different offsets still order correctly.
            /// </summary>
            internal DateTimeOffset GetMachineCreatedDate(Machine machine)
            {
                return machine.CreatedDate;
            }

            /// <summary>
            /// Machine.Id is a Guid here, so ToString() gives the default hyphenated 36-character
            /// lowercase form; any key compared with this text must use the same format.
            /// </summary>
            internal string GetMachineIdText(Machine machine)
            {
                return machine.Id.ToString();
            }

            /// <summary>
            /// Turns the application's Id into text with its default ToString() formatting.
            /// </summary>
            internal string GetApplicationIdText(Application application)
            {
                return application.Id.ToString();
            }

            /// <summary>
            /// Returns the log's numeric Id unchanged.
            /// </summary>
            internal long GetConnectionFailureLogId(ConnectionFailureLog log)
            {
                return log.Id;
            }

            /// <summary>
            /// Returns the instance's numeric Id unchanged.
            /// </summary>
            internal long GetApplicationInstanceId(ApplicationInstance instance)
            {
                return instance.Id;
            }

            /// <summary>
            /// Reads the flag from the pair's Session value, so a pair holding a null Session
            /// throws.
            /// </summary>
            internal bool IsSessionPairActive(KeyValuePair<string, Session> pair)
            {
                return pair.Value.IsSessionActive;
            }

            internal string GetSessionPairKey(KeyValuePair<string, Session> pair)
            {
                return pair.Key;
            }

            internal Session GetSessionPairValue(KeyValuePair<string, Session> pair)
            {
                return pair.Value;
            }

            /// <summary>
            /// True only when DesktopGroupId has no value, meaning the machine is not tied to any
            /// desktop group.
            /// </summary>
            internal bool HasNoDesktopGroup(Machine machine)
            {
                return !machine.DesktopGroupId.HasValue;
            }

            /// <summary>
            /// Returns the raw Guid, unlike GetMachineIdText, which returns the Guid as text.
            /// </summary>
            internal Guid GetMachineGuid(Machine machine)
            {
                return machine.Id;
            }

            /// <summary>
            /// Only the exact registration state value 2 counts as registered; every other value,
            /// including a value that was never set, yields false.
            /// </summary>
            internal bool IsMachineRegistered(Machine machine)
            {
                return machine.CurrentRegistrationState == 2;
            }

            /// <summary>
            /// Uses string.Format rather than a direct ToString() call, so a null MachineId becomes
            /// an empty string instead of throwing.
            /// </summary>
            internal string GetSessionMachineIdText(Session session)
            {
                return string.Format("{0}", session.MachineId);
            }

            /// <summary>
            /// Builds one summary per group: the group key, the mean of LogOnDuration and the
            /// number of active sessions. Average over int? skips null values and returns null when
            /// every value is null. For durations 10, null and 20, the average is 15. If two of
            /// those three sessions are active, the count is 2. The group is enumerated twice, once
            /// for each aggregate.
            /// </summary>
            internal SessionGroupSummary<string, double?, int> SummarizeSessionGroup(IGrouping<string, Session> group)
            {
                string sessionKey = group.Key;
                IGrouping<string, Session> sessionList = group;
                Func<Session, int?> func;
                // Lazily caches the duration projection on first call, in the same way as
                // GetLatestMachine.
                if ((func = SnapshotCollector.DelegateCache.SessionLogOnDurationSelector) == null)
                {
                    func = (SnapshotCollector.DelegateCache.SessionLogOnDurationSelector = new Func<Session, int?>(SnapshotCollector.DelegateCache.Instance.GetSessionLogOnDuration));
                }
                IGrouping<string, Session> source = group;
                Func<Session, bool> predicate;
                // Lazily caches the active-session predicate on first call.
                if ((predicate = SnapshotCollector.DelegateCache.SessionIsActive) == null)
                {
                    predicate = (SnapshotCollector.DelegateCache.SessionIsActive = new Func<Session, bool>(SnapshotCollector.DelegateCache.Instance.IsSessionActive));
                }
                return new SessionGroupSummary<string, double?, int>(sessionKey, sessionList.Select(func).Average(), source.Count(predicate));
            }

            /// <summary>
            /// May return null; SummarizeSessionGroup relies on Average skipping such values.
            /// </summary>
            internal int? GetSessionLogOnDuration(Session session)
            {
                return session.LogOnDuration;
            }

            /// <summary>
            /// Same test as IsSessionPairActive, applied directly to a Session.
            /// </summary>
            internal bool IsSessionActive(Session session)
            {
                return session.IsSessionActive;
            }

            /// <summary>
            /// Returns the summary's key, which SummarizeSessionGroup copies from the group key.
            /// </summary>
            internal string GetLogonSummaryKey(SessionGroupSummary<string, double?, int> summary)
            {
                return summary.Key;
            }

            /// <summary>
            /// Overwrites both machine fields with the summary's values. CurrentSessionCount
            /// receives the number of active sessions, not the size of the group.
            /// </summary>
            internal void ApplyLogonSummary(SessionGroupSummary<string, double?, int> summary, Machine machine)
            {
                machine.AvgLogonDuration = summary.AvgLogon;
                machine.CurrentSessionCount = summary.SessionCount;
            }

            /// <summary>
            /// Returns true only when the connection has a Session and that Session has a Machine.
            /// Because Guid is a value type, any non-null Machine yields a machineId with a value.
            /// Both branches assign hasMachine, so the final .Value never throws.
            /// </summary>
            internal bool HasConnectionMachine(Connection connection)
            {
                Session session = connection.Session;
                bool? hasMachine;
                // A missing Session is treated as having no machine instead of throwing.
                if (session != null)
                {
                    Machine machine = session.Machine;
                    Guid? machineId = (machine != null) ? new Guid?(machine.Id) : new Guid?();
                    hasMachine = machineId.HasValue;
                }
                else
                {
                    bool? noMachine = new bool?(false);
                    hasMachine = noMachine;
                }
                return hasMachine.Value;
            }

            /// <summary>
            /// Dereferences Session and Machine with no checks, so the caller must first make sure
            /// both exist, which is exactly what HasConnectionMachine tests; otherwise this throws
            /// NullReferenceException.
            /// </summary>
            internal Guid GetConnectionMachineId(Connection connection)
            {
                return connection.Session.Machine.Id;
            }

            /// <summary>
            /// Returns the group's key unchanged.
            /// </summary>
            internal string GetStatisticsGroupKey(ConnectionGroup<string, ConnectionStatistics> group)
            {
                return group.Key;
            }
        }
    }
}
