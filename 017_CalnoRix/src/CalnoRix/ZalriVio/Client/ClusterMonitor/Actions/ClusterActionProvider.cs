/*
 * Composes, starts and tracks actions across the nodes of a monitor cluster, then pushes compose,
 * status, message and result notifications to the endpoint named in each request. Requests fan out
 * per node: CreateAction and ComposeActions go through each node's graph connector, while
 * ExecuteRequests and ExecuteSendMessage go through each node's actions service in chunks of 50.
 * StartActions, SendMessages and CreateAtomicAction work on the local node. They create actions
 * from records, run them through the auditing manager, and relay agent status and messages back as
 * notifications. Execution state is shared through _executionStateCache and persisted to the
 * "Activity" records DB. A one-minute timer prunes that state, and Initialize must run before
 * Start because the timer callback and every other path use fields that Initialize assigns.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json.Linq;
using Auditing.Interfaces;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using CalnoRix.Core.Services;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.Security;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Cluster component that both fans action requests out to nodes and serves them locally; node
    /// calls run in parallel, and one node's failure becomes error entries for that node's actions
    /// only.
    /// </summary>
    public class ClusterActionProvider : ClusterComponent, IClusterActionProvider
    {
        #region fields

        private static readonly ILog log = LogManager.GetLogger("ClusterActionProvider");

        private MonitorCluster _cluster;
        private IActionAuditingManager _auditingManager;
        private IAgentsManager _agentsManager;
        private IMonitorsConfigurationListener _monitorsConfigurationListener;
        private IPublicConfiguration _paSystem;
        private ISystem _system;
        private IClusterController _controller;
        private DisposableContainer _disposables;
        /// <summary>
        /// Maps each named association to the tables of its members; GetInstructions uses it to
        /// widen a lookup to every member entity type.
        /// </summary>
        private Dictionary<string, string[]> _associations;
        /// <summary>
        /// Reverse of _associations, from member table to association name; GetAtomicTable uses it
        /// to fold script-based instructions onto the association.
        /// </summary>
        private Dictionary<string, string> _associationTables;
        private GuidFilter _guidFilter;
        private Timer _actionExecutionCacheTimer;
        private IActionApiValidationHandler _actionApiValidationHandler;
        private EventReportHelper _eventReportHelper;
        /// <summary>
        /// Entry error codes that make ShouldApprove(requests, context) stop an asynchronous
        /// execution unless the request forces execution.
        /// </summary>
        private HashSet<int> _acceptableActionErrors;
        /// <summary>
        /// Per-action execution state shared by StartActions, the status and message callbacks,
        /// SendMessages and the retention timer; the timer thread and task callbacks reach it
        /// concurrently.
        /// </summary>
        private IExecutionStateCache _executionStateCache;
        private IActionNotificationDispatcher _notificationDispatcher;
        private IWebServicesController _webServicesController;
        private ISbaDownloadManager _sbaDownloadManager;
        /// <summary>
        /// Upper bound on an action timeout; ComposeActions replaces any longer timeout with a zero
        /// TimeSpan instead of clamping it to this value.
        /// </summary>
        private TimeSpan _maxActionTimeout = TimeSpan.FromHours(24);

        #endregion

        /// <summary>
        /// Only allocates helpers; every collaborator used by the public methods is assigned in
        /// Initialize.
        /// </summary>
        public ClusterActionProvider()
        {
            _disposables = new DisposableContainer();
            _guidFilter = new GuidFilter();
            // The timer is created stopped (infinite due time and period) so no retention runs
            // before Initialize has created _executionStateCache; Start arms it.
            _actionExecutionCacheTimer = new Timer(OnRetentionTimer, null, Timeout.Infinite, Timeout.Infinite);
            // Entry codes counted as acceptable action errors by IsAcceptableActionError.
            _acceptableActionErrors = new HashSet<int> { 1022, 1023 };
        }

        #region properties

        /// <summary>
        /// Resolved on every access, so it can be null if the service is not registered;
        /// GetRelevantNodes handles null, but ExecuteSendMessage calls it directly.
        /// </summary>
        private IVisibleSiteNodesProvider VisibleSiteNodesProvider =>
            ServiceDirector.TryGetService<IVisibleSiteNodesProvider>();

        /// <summary>
        /// Name of the records DB in the cluster catalog where action entries are created, updated
        /// and bulk-deleted.
        /// </summary>
        public static string ActionsDBName
        {
            get { return "Activity"; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Wires the component to the controller, system providers and service directory, and
        /// builds the association maps; must be called once before Start or any action method.
        /// </summary>
        public void Initialize(IClusterController controller, ISystem system) 
        {
            _controller = controller;
            _cluster = _controller.Cluster;
            _system = system;

            _agentsManager = system.GetProvider<IAgentsManager>();
            _auditingManager = ServiceDirector.TryGetService<IActionAuditingManager>();
            // Null-conditional: when the factory service is absent, this handler stays null and
            // CreateAtomicAction's Validate call throws, and that exception becomes a 1044
            // descriptor.
            _actionApiValidationHandler = ServiceDirector.TryGetService<IActionApiValidationHandlerFactory>()?.GetAtomicEntityPermissionHandler();
            _monitorsConfigurationListener = controller.FindComponent<IMonitorsConfigurationListener>();
            _paSystem = system.GetProvider<IPublicConfiguration>();

            // The schema's named associations are read once here; changes made to the schema later
            // are not reflected in the two maps.
            var associations = ZalriVioSchemaFactory.Schema.GetNamedAssoications();

            _associations = associations.ToDictionary(a => a.Name, a => a.Memebers.Select(m => m.Table).ToArray());
            // Flattens association/member pairs into table-to-association entries; ToDictionary
            // throws if one table belongs to two associations, which would abort Initialize.
            _associationTables = associations.SelectMany(a => a.Memebers, (a, m) => new { k = m.Table, v = a.Name })
                .ToDictionary(a => a.k, a => a.v);

            _eventReportHelper = new EventReportHelper("ActionsAPI");
            // A fresh cache per Initialize call, so state tracked before a second Initialize would
            // be lost.
            _executionStateCache = new ExecutionStateCache();

            _webServicesController = ServiceDirector.TryGetService<IWebServicesController>();
            // The facade sends compose, message and result notifications; every dispatch in this
            // class returns a context whose OnFailure/OnComplete callbacks report the outcome.
            _notificationDispatcher = new NotificationDispatcherFacade(_cluster, _webServicesController);
            _sbaDownloadManager = new SbaDownloadManager(
                ServiceDirector.TryGetService<IStatsController>(),
                ServiceDirector.TryGetService<paConsoleEngine>().ZalriVioStore.CloudRepository, new SbaDownloadManagerHelper());
        }

        /// <summary>
        /// Runs on the timer thread every minute; exceptions are logged and swallowed so one
        /// failing pass does not stop later ones.
        /// </summary>
        private void PerformRetention()
        {
            try
            {
                // The cache decides which states are expired or idle and hands them to the two
                // callbacks: expired ones are deleted from the Activity DB, and idle ones are
                // aborted.
                _executionStateCache.DoRetention(DeleteExpiredRecords, AbortIdleActions);
            }
            catch (Exception e)
            {
                log.Error("Error while performing action exection record retention.", e);
            }
        }

        private void DeleteExpiredRecords(IEnumerable<ActionExecutionState> states)
        {
            // Deletes the persisted record of every expired state in one bulk call instead of one
            // call per state.
            GetActionsDB().BulkDelete(states.Select(s => s.ActionEntry.GetRecord()));
        }

        /// <summary>
        /// Asks each idle action's instruction handler to abort it, and stamps the state as updated
        /// so it is not re-selected as idle on the next pass.
        /// </summary>
        private void AbortIdleActions(IEnumerable<ActionExecutionState> states)
        {
            foreach (var state in states)
            {
                // Instructions without an action event handler are skipped by the
                // null-conditional, but their LastUpdateTime is still refreshed.
                InstructionFactory.CreateFactory().GetInstruction(state.Action.InstructionId).GetActionEventHandler()?.Abort(state.Action);
                state.LastUpdateTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns the instructions that apply to a table; an association name expands to all
        /// member entity types, and any other name maps to its single entity type.
        /// </summary>
        public List<Instruction> GetInstructions(string tableName)
        {
            EntityTypeSet entityTypes = _associations.TryGetValue(tableName, out var memberTables)
                ? EntityTypeSet.For(memberTables.Select(ZalriVioSchema.TableNameToEntityType))
                : EntityTypeSet.For(ZalriVioSchema.TableNameToEntityType(tableName));

            // Instructions whose IDs the guid filter reports as primary are excluded from the
            // list.
            return InstructionFactory.CreateFactory().GetInstructionsByEntity(entityTypes)
                .Where(i => !_guidFilter.IsPrimaryGuid(i.ID))
                .ToList();
        }

        /// <summary>
        /// Resolves the table an instruction acts on, after three rewrites: Folders auxiliary
        /// classes become "Folders", script-based instructions on an association member become the
        /// association name, and "XD_Applications" becomes "ProcessGroups".
        /// </summary>
        public string GetAtomicTable(Instruction inst)
        {
            var tableName = ZalriVioSchema.EntityTypeToTableName((eEntityType)inst.AtomicEntity);
            var tableSchema = ZalriVioSchemaFactory.Schema[tableName];
            // Auxiliary classes based on Folders collapse to the base table, so a script-based
            // check below sees "Folders" and not the auxiliary name.
            if (tableSchema != null && tableSchema.IsAuxClass && tableSchema.BaseClass == "Folders")
            {
                tableName = "Folders";
            }

            // Only script-based instructions are redirected; with a member table T of association
            // A, an IsSBA instruction returns A while a non-SBA one returns T.
            if (inst.IsSBA && _associationTables.TryGetValue(tableName ?? string.Empty, out var associationName))
            {
                tableName = associationName;
            }

            if (tableName == "XD_Applications")
            {
                tableName = "ProcessGroups";
            }

            return tableName;
        }

        /// <summary>
        /// Arms retention to run first after one minute and then every minute, and registers the
        /// timer for disposal on Stop.
        /// </summary>
        public override void Start()
        {
            _actionExecutionCacheTimer.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
            _disposables.Add(() => _actionExecutionCacheTimer.Dispose());
        }

        public override void Stop()
        {
            // Disposes the retention timer; no further retention passes are scheduled after this.
            _disposables.Dispose();
        }

        /// <summary>
        /// Asks each relevant node to create actions for the request and merges every node's
        /// per-subject lists; a node that throws is logged and contributes nothing.
        /// </summary>
        public IEnumerable<SubjectActionList> CreateAction(CreateActionRequest request)
        {
            IEnumerable<ClusterNode> nodes = GetRelevantNodes(request.NodeIds, request.RequestParams.User);

            var results = new ConcurrentBag<SubjectActionList>();
            // Nodes are called concurrently, so results land in a ConcurrentBag and the returned
            // order carries no node or subject ordering.
            Parallel.ForEach(nodes, n =>
            {
                try
                {
                    log.Debug($"CreateAction operation_id={request.RequestParams.CorrelationInfo.OperationId}  on node={n.ID} called");
                    var response = n.GetGraphConnector().Proxy.CreateAction(request);

                    // A node response with null ActionsPerSubject adds nothing, but it still
                    // counts as a success for logging only when non-null.
                    if (response.ActionsPerSubject != null)
                    {
                        log.Debug($"CreateAction operation_id={request.RequestParams.CorrelationInfo.OperationId} on node={n.ID} succeed");
                        response.ActionsPerSubject.ForEach(r =>
                        {
                            results.Add(r);
                        });
                    }
                }
                catch (Exception e)
                {
                    log.Error($"CreateAction operation_id={request.RequestParams.CorrelationInfo.OperationId} on node={n.ID} failed {e}");
                }
            }
            );

            return results;
        }

        /// <summary>
        /// Picks the requested nodes that exist in the cluster, or falls back to the nodes visible
        /// to the user when none match.
        /// </summary>
        private IEnumerable<ClusterNode> GetRelevantNodes(string[] nodeIds, PrincipleContext user)
        {
            IEnumerable<ClusterNode> nodes = new List<ClusterNode>();
            // Null nodeIds, an empty array, or IDs that match no cluster node all lead to the
            // visible-nodes fallback; e.g. ["n9"] with no node n9 returns the visible nodes.
            var nodesHashSet = nodeIds?.ToHashSet();
            
            if (nodesHashSet != null && nodesHashSet.Any())
                nodes = _cluster.Nodes.ToArray().Where(c => nodesHashSet.Contains(c.ID)).ToArray();

            // Without a visibility provider, every cluster node counts as visible.
            var visibleNodes = VisibleSiteNodesProvider?.GetVisibleSitesNodes(user) ?? _cluster.Nodes.GetNodes();

            // Explicitly requested nodes are returned without checking them against the visible
            // set.
            return nodes.Any() ? nodes : visibleNodes;
        }

        /// <summary>
        /// Sends user messages to running actions, grouped by node and chunked; each message entry
        /// comes back marked started or with an error code and message.
        /// </summary>
        public ExecuteSendMessageStatus ExecuteSendMessage(CreateMessageRequest request)
        {
            var correlationInfo = request.RequestParams.CorrelationInfo;
            log.Debug($"ExecuteAction started. operation_id={correlationInfo.OperationId}");

            // Indexes the messages by target node so each node receives only its own messages and
            // responses can be matched back by action ID.
            var groupByNodes = new NodeMessagesRequests();
            groupByNodes.Index(request.Actions);

            var responses = new ConcurrentBag<MessageRequestEntry>();
            // Visibility is computed once for the request user; nodes outside this set are skipped
            // and their messages are left out of the result entirely.
            var visibleNodes = VisibleSiteNodesProvider.GetVisibleSitesNodes(request.RequestParams.User);
            Parallel.ForEach(groupByNodes.GetNodeIds(), (nodeId) =>
            {
                try
                {
                    log.Debug($"ExecuteSendMessage operation_id={request.RequestParams.CorrelationInfo.OperationId}  on node={nodeId} called");
                    var requestDateTime = DateTime.UtcNow;
                    // One timestamp per node, converted to epoch form, is applied to every entry
                    // from that node.
                    var updateTime = requestDateTime.Ticks.TicksToEpoc();
                    if (visibleNodes.All(c => c.ID!=nodeId))
                    {
                        log.Debug(string.Format("Node {0} is not visible to the user {1}", nodeId, request.RequestParams.User));
                        return;
                    }
                    var node = _cluster.Nodes.GetNode(nodeId);
                    if (node != null)
                    {
                        var chunkId = 0;
                        // Sends at most 50 messages per call to the node's actions service; for
                        // example, 120 messages to one node go out in three sequential chunk
                        // calls.
                        foreach (var chunck in groupByNodes.GetNodeRequestsChunks(nodeId, 50))
                        {
                            log.Debug(string.Format("ExecuteSendMessage operation_id={0}  on node={1} chunck {2}", request.RequestParams.CorrelationInfo.OperationId, nodeId, chunkId++));
                            var chunckRequest = new CreateMessageRequest
                            {
                                Actions = chunck.ToArray(),
                                RequestParams = request.RequestParams
                            };

                            // Each chunk reuses the original request parameters, so instruction ID
                            // and input JSON are the same for all chunks.
                            foreach (var response in node.GetAcionsService().Proxy.SendMessages(chunckRequest))
                            {
                                // Node responses are matched to the indexed entry by action ID;
                                // the entry objects are mutated in place and then collected.
                                var messageEntry = groupByNodes.GetNodeActionById(nodeId, response.ActionId);
                                messageEntry.UpdateTime = updateTime;
                                messageEntry.Started = !response.HasErrors;
                                if (!messageEntry.Started)
                                {
                                    messageEntry.Result = eActionResult.Error.ToString();
                                    messageEntry.ErrorMessage = response.ErrorMessage;
                                    messageEntry.ErrorCode = response.ErrorCode;
                                }
                                else
                                {
                                    messageEntry.Result = eActionResult.Success.ToString();
                                }
                                log.Debug($"ExecuteSendMessage. operation id={messageEntry.OperationId} node={nodeId} started={messageEntry.Started} result={messageEntry.Result} error_message={messageEntry.ErrorMessage}");
                                responses.Add(messageEntry);
                            }
                        }
                    }
                    else
                    {
                        // An unknown node ID fails all its messages with code 1030 and a "not
                        // found" message without any remote call.
                        foreach (var messageEntry in groupByNodes.GetNodeActions(nodeId))
                        {
                            messageEntry.Started = false;
                            messageEntry.Result = eActionResult.Error.ToString();
                            messageEntry.ErrorMessage = $"Node {nodeId} not found";
                            messageEntry.ErrorCode = 1030;
                            log.Debug($"ExecuteSendMessage. operation id={messageEntry.OperationId} node={nodeId} started={messageEntry.Started} result={messageEntry.Result} error_message={messageEntry.ErrorMessage}");
                            responses.Add(messageEntry);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception while talking to a node, including one thrown partway through
                    // its chunks, marks every message of that node as failed with 1041; entries
                    // already added from earlier chunks are added again.
                    foreach (var messageEntry in groupByNodes.GetNodeActions(nodeId))
                    {
                        messageEntry.Started = false;
                        messageEntry.Result = eActionResult.Error.ToString();
                        messageEntry.ErrorMessage = e.Message;
                        messageEntry.ErrorCode = 1041;
                        log.Debug($"ExecuteSendMessage. operation id={messageEntry.OperationId} node={nodeId} started={messageEntry.Started} result={messageEntry.Result} error_message={messageEntry.ErrorMessage}");
                        responses.Add(messageEntry);
                    }
                }
            });
            return new ExecuteSendMessageStatus { Items = responses.ToArray() };
        }

        /// <summary>
        /// Synchronous path: composes actions, and either returns the compose entries unchanged or
        /// starts the executable ones and returns their start results.
        /// </summary>
        public ExecuteActionStatus ExecuteAction(CreateActionRequest request)
        {
            var correlationInfo = request.RequestParams.CorrelationInfo;
            log.Debug($"ExecuteAction started. operation_id={correlationInfo.OperationId}");
            ExecuteActionRequest[] requests = ComposeActions(request);

            // ShouldApprove returns true here when no request carries an action (including an
            // empty request set), and then nothing is started.
            if (ShouldApprove(requests))
            {
                log.Debug($"ExecuteAction denied or empty operation id : {correlationInfo.OperationId}");
                return new ExecuteActionStatus { Items = requests.Select(c => c.Entry).ToArray() };
            }

            // Requests without an action are passed on too; NodeActionsRequests.Index receives
            // them as they are.
            return new ExecuteActionStatus { Items = ExecuteRequests(requests) };
        }

        /// <summary>
        /// Returns at once with status InPreparation; composing, compose notification, approval
        /// checks and starting all run on a background task, so callers learn outcomes only from
        /// notifications and event reports.
        /// </summary>
        public AsyncExecuteActionStatus ExecuteActionAsync(CreateActionRequest request, IActionExecutionHandler executionHandler = null)
        {
            // Both parameters are checked before the task starts, so a missing one throws to the
            // caller instead of being reported as ErrorInPreparation.
            var correlationInfo = request.RequestParams.CorrelationInfo ?? throw new ArgumentNullException(nameof(request.RequestParams.CorrelationInfo));
            var notificationParams = request.RequestParams.NotificationParams ?? throw new ArgumentNullException(nameof(request.RequestParams.NotificationParams));
            log.Debug($"ExecuteActionAsync started. operation_id={correlationInfo.OperationId}");

            Task.Run(async () =>
            {
                try
                {
                    var requests = ComposeActions(request);
                    // Duplicate-coded entries are dropped and each record keeps one entry, so the
                    // compose notification lists every record at most once.
                    var distinctRequests = RemoveDuplicateRecords(requests);
                    // Counts requests whose action could not be created and reports each as
                    // ActionNotCreated.
                    var errorCount = GetComposeErrorCount(distinctRequests);
                    // Deferred LINQ query over the full request array; it is evaluated only when
                    // ExecuteRequests runs inside the compose callback.
                    var executableRequests = requests.Where(r => r.Action != null);
                    
                    // Lets the optional handler inspect every composed request, with or without an
                    // action, before the compose notification is sent.
                    executionHandler?.OnBeforeCompose(requests);

                    // Execution is gated on the compose acknowledgement: OnComplete with result
                    // true continues, false reports ComposeRevoked and starts nothing.
                    NotifyCompose(request, distinctRequests, errorCount).OnComplete((result, url) =>
                    {
                        if (result)
                        {
                            log.Info($"ExecuteAction ack operation_id={correlationInfo.OperationId} url={url} ");
                            // Stops silently after the acknowledgement when every request failed
                            // to compose, e.g. 3 requests with errorCount 3, or when any entry
                            // carries an acceptable-error code and execution is not forced.
                            if (ShouldApprove(requests, errorCount) || ShouldApprove(requests, request.RequestParams))
                            {
                                return;
                            }

                            var actionExecutionResult = ExecuteRequests(executableRequests);
                            // Dispatches a result notification for actions whose start failed and
                            // returns them, so Failures counts start failures plus compose errors.
                            var notExecuted = FilterNotExecuted(actionExecutionResult, notificationParams);

                            _eventReportHelper.ReportCompose(
                            new ReportComposeParameters
                            {
                                EventName = "ComposeApproved",
                                Message = "Compose approved",
                                Identifiers = request.RequestParams.CorrelationInfo,
                                CredentialsInfo = request.RequestParams.Credentials,
                                Total = requests.Length,
                                Failures = notExecuted.Length + errorCount,
                                State = ExecuteActionStatusCodes.Approved,
                                NotificationUrl = url,
                                NotificationDispatcherType = notificationParams.NotificationType
                            });
                        }
                        else
                        {
                            // A false acknowledgement counts every composed request plus the
                            // compose errors as failures.
                            log.Info($"ExecuteAction revoked (bad returned code) operation_id={correlationInfo.OperationId} url={url} ");
                            _eventReportHelper.ReportCompose(
                            new ReportComposeParameters
                            {
                                EventName = "ComposeRevoked",
                                Message = "Compose revoked",
                                Identifiers = request.RequestParams.CorrelationInfo,
                                CredentialsInfo = request.RequestParams.Credentials,
                                Total = requests.Length,
                                Failures = requests.Length + errorCount,
                                State = ExecuteActionStatusCodes.Revoked,
                                NotificationUrl = url,
                                NotificationDispatcherType = notificationParams.NotificationType
                            });
                        }
                    }
                    );
                }
                catch (Exception e)
                {
                    // Errors raised before or while setting up the compose dispatch are caught
                    // here; exceptions raised later inside the OnComplete callback are not caught
                    // by this block.
                    log.Error($"Error occurs during ExecuteActionAsync ", e);
                    _eventReportHelper.ReportEvent(new ReportEventParameters()
                    {
                        EventName = "ExecuteActionsFailure",
                        Message = "Error during ExecuteActionAsync execution",
                        Identifiers = correlationInfo,
                        Error = e.ToString(),
                        State = ExecuteActionStatusCodes.ErrorInPreparation
                    });
                }
            });

            return new AsyncExecuteActionStatus { Status = ExecuteActionStatusCodes.InPreparation.ToString(), OperationId = correlationInfo.OperationId };
        }

        /// <summary>
        /// Drops entries already marked with duplicate code 1046, then keeps one entry per record,
        /// the one with the lowest error code; e.g. record R with codes 0 and 1022 keeps the code-0
        /// entry.
        /// </summary>
        private ExecuteActionRequest[] RemoveDuplicateRecords(ExecuteActionRequest[] requests)
        {
            var duplicateErrorCode = 1046;
            // FirstOrDefault never yields null here because GroupBy produces only non-empty
            // groups.
            return requests
                .Where(r => r.Entry.ErrorCode != duplicateErrorCode)
                .GroupBy(r => r.Entry.RecordId)
                .Select(g => g.OrderBy(r => r.Entry.ErrorCode).FirstOrDefault())
                .ToArray();
        }

        /// <summary>
        /// Returns the entries whose action did not start, after dispatching them as results and
        /// reporting each as ActionNotStarted; the full list is returned even when dispatch fails.
        /// </summary>
        private ActionRequestEntry[] FilterNotExecuted(ActionRequestEntry[] entries, NotificationParams notificationParams)
        {
            var notStarted = entries.Where(e => !e.Started).ToArray();

            if (notStarted.Any())
            {
                // One dispatch carries all not-started entries together.
                LogFailureResult(notStarted, notificationParams);

                foreach (var entry in notStarted)
                {
                    _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                    {
                        EventName = "ActionNotStarted",
                        Message = "Action not started",
                        ActionResult = entry,
                        NotificationUrl = notificationParams.ToString(),
                        NotificationDispatcherType = notificationParams.NotificationType
                    });
                }
            }

            return notStarted;
        }

        /// <summary>
        /// Dispatches a batch of entries as a result notification and only logs the outcome;
        /// failures here never propagate to the caller.
        /// </summary>
        private void LogFailureResult(ActionRequestEntry[] entries, NotificationParams notificationParams)
        {
            try
            {
                // The dispatcher may retry; OnFailure logs the retry count seen at that moment,
                // and OnComplete with false means the endpoint answered with a bad code.
                var notifyContext = _notificationDispatcher.DispatchActionResult(entries, notificationParams);

                notifyContext.OnFailure((exception, url) =>
                {
                    log.Error($"Failed to Dispatch result for request operation_id={notificationParams.OperationId} to url {url} retryCount={notifyContext.RetryCount}", exception);
                });

                notifyContext.OnComplete((result, url) =>
                {
                    if (!result)
                    {
                        log.Warn($"Bad returned code on dispatch for request operation_id={notificationParams.OperationId} url={url}");
                    }
                });
            }
            catch (Exception e)
            {
                log.Error($"Failed to Dispatch result for request {notificationParams.OperationId} {notificationParams}", e);
            }
        }

        /// <summary>
        /// Reports ComposeReady with the de-duplicated entry count, then sends those entries to the
        /// notification endpoint and returns the context so the caller can attach its completion
        /// logic.
        /// </summary>
        private DispatchNotificationContext NotifyCompose(CreateActionRequest request, ExecuteActionRequest[] requests, int errorCount)
        {
            var entries = requests.Select(r => r.Entry).ToArray();

            _eventReportHelper.ReportCompose(new ReportComposeParameters
            {
                EventName = "ComposeReady",
                Message = "Compose ready",
                Identifiers = request.RequestParams.CorrelationInfo,
                CredentialsInfo = request.RequestParams.Credentials,
                Total = entries.Length,
                Failures = errorCount,
                State = ExecuteActionStatusCodes.Ready,
                NotificationUrl = request.RequestParams.NotificationParams.ToString(),
                NotificationDispatcherType = request.RequestParams.NotificationParams.NotificationType
            });

            // The failure callback is attached here, and the completion callback is attached by
            // ExecuteActionAsync on the returned context.
            var composeContext = _notificationDispatcher.DispatchActionCompose(entries, request.RequestParams.NotificationParams);
            composeContext.OnFailure((exception, url) => failureCallback(request, composeContext, entries, exception, url));
            return composeContext;
        }

        /// <summary>
        /// Logs every failed compose dispatch, but reports ActionAborted with all entries as
        /// failures only once the dispatch context is cancelled.
        /// </summary>
        private void failureCallback(CreateActionRequest request,
            DispatchNotificationContext composeContext, ActionRequestEntry[] entries, Exception exception, string url)
        {
            log.Error($"ExecuteAction revoked failure operation_id = {request.RequestParams.CorrelationInfo.OperationId} url={url} retryCount={composeContext.RetryCount}", exception);

            if (composeContext.Cancelled)
            {
                _eventReportHelper.ReportCompose(new ReportComposeParameters
                {
                    EventName = "ActionAborted",
                    Message = $"Compose send failed ",
                    Identifiers = request.RequestParams.CorrelationInfo,
                    CredentialsInfo = request.RequestParams.Credentials,
                    Total = entries.Length,
                    Failures = entries.Length,
                    Error = exception.ToString(),
                    State = ExecuteActionStatusCodes.Revoked,
                    NotificationUrl = url,
                    NotificationDispatcherType = request.RequestParams.NotificationParams.NotificationType
                });
            }
        }

        /// <summary>
        /// Counts requests with no action and reports an ActionNotCreated event for each; for 5
        /// requests of which 2 lack actions, it returns 2 and reports 2 events.
        /// </summary>
        private int GetComposeErrorCount(ExecuteActionRequest[] requests)
        {
            var errorCount = 0;
            
            foreach (var item in requests.Where(request => request.Action is null))
            {
                errorCount++;
                _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                {
                    EventName = "ActionNotCreated",
                    Message = "Action not created",
                    ActionResult = item.Entry,
                    NotificationUrl = item.NotificationOptions.ToString(),
                    NotificationDispatcherType = item.NotificationOptions.NotificationType
                });
            }

            return errorCount;
        }

        /// <summary>
        /// True when no request has an action to run, which also holds for an empty array;
        /// ExecuteAction uses it to skip execution.
        /// </summary>
        private bool ShouldApprove(ExecuteActionRequest[] requests)
        {
            return requests.All(request => request.Action is null);
        }

        /// <summary>
        /// True, meaning stop, when any entry carries an acceptable-error code, unless the context
        /// forces execution.
        /// </summary>
        private bool ShouldApprove(ExecuteActionRequest[] requests, ActionRequestContext context)
        {
            if (context.ForceExecution)
            {
                return false;
            }

            return requests.Any(request => IsAcceptableActionError(request.Entry.ErrorCode));
        }

        /// <summary>
        /// True when the number of failures equals the number of requests.
        /// </summary>
        private bool ShouldApprove(ExecuteActionRequest[] requests, int failureCount)
        {
            return requests.Length == failureCount;
        }

        private bool IsAcceptableActionError(int errorCode)
        {
            return _acceptableActionErrors.Contains(errorCode);
        }

        /// <summary>
        /// Starts actions node by node in chunks of 50 and returns every entry updated with its
        /// start outcome.
        /// </summary>
        private ActionRequestEntry[] ExecuteRequests(IEnumerable<ExecuteActionRequest> requests)
        {
            var responses = new ConcurrentBag<ActionRequestEntry>();
            // Indexes by node so each node's responses can be matched back to the request by
            // action ID.
            var groupByNodes = new NodeActionsRequests();
            groupByNodes.Index(requests);

            Parallel.ForEach(groupByNodes.GetNodeIds(), nodeId =>
            {
                try
                {
                    // All entries of one node share one epoch update time taken before the first
                    // chunk is sent.
                    var updateTime = DateTime.UtcNow.Ticks.TicksToEpoc();
                    var node = _cluster.Nodes.GetNode(nodeId);
                    if (node != null)
                    {
                        // Chunks are sent sequentially per node while different nodes run in
                        // parallel.
                        foreach (var chunk in groupByNodes.GetNodeRequestsChunks(nodeId, 50))
                        {
                            foreach (var response in node.GetAcionsService().Proxy.StartActions(chunk.ToArray()))
                            {
                                var actionRequest = groupByNodes.GetNodeActionById(nodeId, response.ActionId);
                                actionRequest.Entry.UpdateTime = updateTime;
                                actionRequest.Entry.Started = !response.HasErrors;
                                if (!actionRequest.Entry.Started)
                                {
                                    actionRequest.Entry.Result = eActionResult.Error.ToString();
                                    actionRequest.Entry.ErrorMessage = response.ErrorMessage;
                                    // Start errors reported by the node are recorded with code
                                    // 1041, replacing the node's own message only in the text
                                    // field.
                                    actionRequest.Entry.ErrorCode = 1041;
                                }
                                log.Debug($"ExecuteRequests. operation id={actionRequest.Entry.OperationId} node={actionRequest.Entry.NodeId} started={actionRequest.Entry.Started} result={actionRequest.Entry.Result} error_message={actionRequest.Entry.ErrorMessage}");
                                responses.Add(actionRequest.Entry);
                            }
                        }
                    }
                    else
                    {
                        // Entries for a node missing from the cluster fail with 1030 and a message
                        // naming the entry's node.
                        foreach (var actionRequest in groupByNodes.GetNodeActions(nodeId))
                        {
                            actionRequest.Entry.Started = false;
                            actionRequest.Entry.Result = eActionResult.Error.ToString();
                            actionRequest.Entry.ErrorMessage = $"Node {actionRequest.Entry.NodeId} not found";
                            actionRequest.Entry.ErrorCode = 1030;
                            log.Debug($"ExecuteRequests. operation id={actionRequest.Entry.OperationId} node={actionRequest.Entry.NodeId} started={actionRequest.Entry.Started} result={actionRequest.Entry.Result} error_message={actionRequest.Entry.ErrorMessage}");
                            responses.Add(actionRequest.Entry);
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from a node fails all of that node's entries with 1041; entries
                    // from chunks that already succeeded are added to the result a second time.
                    foreach (var actionRequest in groupByNodes.GetNodeActions(nodeId))
                    {
                        actionRequest.Entry.Started = false;
                        actionRequest.Entry.Result = eActionResult.Error.ToString();
                        actionRequest.Entry.ErrorMessage = e.Message;
                        actionRequest.Entry.ErrorCode = 1041;
                        log.Debug($"ExecuteRequests. operation id={actionRequest.Entry.OperationId} node={actionRequest.Entry.NodeId} started={actionRequest.Entry.Started} result={actionRequest.Entry.Result} error_message={actionRequest.Entry.ErrorMessage}");
                        responses.Add(actionRequest.Entry);
                    }
                }
            });

            return responses.ToArray();
        }

        /// <summary>
        /// Builds one ExecuteActionRequest per created or failed action across all nodes, plus
        /// error requests for requested subjects that produced nothing.
        /// </summary>
        private ExecuteActionRequest[] ComposeActions(CreateActionRequest request)
        {
            var correlationInfo = request.RequestParams.CorrelationInfo;
            // Materialized once so the error check and flattening below don't trigger the parallel
            // node calls twice.
            var actionsPerSubject = CreateAction(request).ToList();

            // Compose errors are reported once for the whole request, with every subject's errors
            // combined into one array.
            if (actionsPerSubject.Any(s => s.HasError))
            {
                var errors = actionsPerSubject.SelectMany(s => s.Errors).ToArray();
                _eventReportHelper.ReportComposeErrors(new ReportComposeErrorsParameters
                {
                    Message = "Errors on Compose",
                    CredentialsInfo = request.RequestParams.Credentials,
                    EventName = "ComposeFailed",
                    Identifiers = correlationInfo,
                    Errors = errors,
                    NotificationUrl = request.RequestParams.NotificationParams.ToString(),
                    NotificationDispatcherType = request.RequestParams.NotificationParams.NotificationType
                });
            }

            // Flattens per-subject lists into one item per created action; IsAdvanced is true when
            // the record ID differs from the subject ID ignoring case, meaning the action targets
            // a related record.
            var createdActions = actionsPerSubject
                .Where(s => s.CreatedActions != null)
                .SelectMany(s => s.CreatedActions, (s, a) => new
                {
                    SubjectId = s.Subject.Id,
                    SubjectDescriptive = s.SubjectDescriptive,
                    a.Action,
                    a.Record.NodeId,
                    RecordId = a.Record.Id,
                    a.RecordDescriptive,
                    IsAdvanced = string.Compare(s.Subject.Id, a.Record.Id, true) != 0,
                    errorCode = a.ErrorCode,
                    errorMessage = a.ErrorMessage
                })
                .ToList();

            var requests = new ConcurrentBag<ExecuteActionRequest>();
            // Built in parallel into a ConcurrentBag, so the resulting order of requests is not
            // stable between calls.
            Parallel.ForEach(createdActions, created =>
            {
                ActionRequestEntry entry;
                // A null action means creation failed on the node; the entry then has no Id and
                // carries the node's error code and message.
                if (created.Action == null)
                {
                    entry = new ActionRequestEntry
                    {
                        RequestId = correlationInfo.RequestId,
                        OperationId = correlationInfo.OperationId,
                        SubjectId = created.SubjectId,
                        SubjectDescriptive = created.SubjectDescriptive,
                        IsAdvanced = created.IsAdvanced,
                        RecordId = created.RecordId,
                        RecordDescriptive = created.RecordDescriptive,
                        NodeId = created.NodeId,
                        RequestingMonitor = _cluster.LocalNode.ID,
                        Result = eActionResult.Error.ToString(),
                        ErrorCode = created.errorCode,
                        ErrorMessage = created.errorMessage
                    };
                }
                else
                {
                    entry = new ActionRequestEntry
                    {
                        Id = created.Action.ActionId,
                        RequestId = correlationInfo.RequestId,
                        OperationId = correlationInfo.OperationId,
                        SubjectId = created.SubjectId,
                        SubjectDescriptive = created.SubjectDescriptive,
                        IsAdvanced = created.IsAdvanced,
                        RecordId = created.RecordId,
                        RecordDescriptive = created.RecordDescriptive,
                        NodeId = created.NodeId,
                        RequestingMonitor = _cluster.LocalNode.ID
                    };
                    // Location is the server or computer name the action targets, as resolved by
                    // GetActionLocation.
                    entry.Location = GetActionLocation(created.Action.sTargetAgent, created.NodeId);
                    entry.Result = created.Action.eResult.ToString();
                    // Timeouts above 24 hours become zero instead of 24 hours; e.g. 30 hours
                    // yields TimeSpan.Zero and 2 hours passes unchanged.
                    entry.Timeout = created.Action.Timeout > _maxActionTimeout ? default(TimeSpan) : created.Action.Timeout;
                }

                var executeRequest = new ExecuteActionRequest
                {
                    Action = created.Action,
                    Entry = entry,
                    NotificationOptions = request.RequestParams.NotificationParams
                };
                log.Debug($"CreateActionRequests operation_id={request.RequestParams.CorrelationInfo.OperationId} actionId={created.Action?.ActionId} node={created.NodeId} desc={created.RecordDescriptive} added");
                requests.Add(executeRequest);
            });

            // Subjects are checked only when the request lists them; otherwise no "not found"
            // entries are added.
            if (request.Subjects != null)
            {
                // Subject IDs already covered by at least one entry, with or without an action,
                // are excluded from the missing set.
                var missingSubjects = CreateMissingSubjectRequests(request, requests.Select(r => r.Entry.SubjectId).Distinct().ToHashSet());
                ProducerConsumerCollectionExtensions.AddFromEnumerable(requests, missingSubjects);
            }

            return requests.ToArray();
        }

        /// <summary>
        /// Creates an error request with code 1002 and the record-not-found description for each
        /// requested subject absent from subjectIds; these requests have no action.
        /// </summary>
        private ExecuteActionRequest[] CreateMissingSubjectRequests(CreateActionRequest request, HashSet<string> subjectIds)
        {
            var requests = new ConcurrentBag<ExecuteActionRequest>();
            Parallel.ForEach(request.Subjects, subject =>
            {
                if (subjectIds.Contains(subject.Id))
                {
                    return;
                }

                requests.Add(new ExecuteActionRequest
                {
                    Action = null,
                    Entry = new ActionRequestEntry
                    {
                        RequestId = request.RequestParams.CorrelationInfo.RequestId,
                        OperationId = request.RequestParams.CorrelationInfo.OperationId,
                        SubjectId = subject.Id,
                        NodeId = subject.NodeId,
                        ErrorMessage = ActionsAPIErrorCode.RecordNotFound.Description(),
                        RequestingMonitor = _cluster.LocalNode.ID,
                        Result = eActionResult.Error.ToString(),
                        ErrorCode = 1002
                    },
                    NotificationOptions = request.RequestParams.NotificationParams
                });
            });
            return requests.ToArray();
        }

        /// <summary>
        /// Returns the FQDN of the node's monitor when no specific agent is targeted, otherwise the
        /// NetBIOS name of the targeted computer from the folder tree.
        /// </summary>
        private string GetActionLocation(string targetAgent, string nodeId)
        {
            // An empty target or the all-zero GUID string both count as "no specific agent".
            if (string.IsNullOrEmpty(targetAgent) || Guid.Empty.ToString() == targetAgent)
            {
                // Falls back to an empty string when no listener or monitor config is available.
                return _monitorsConfigurationListener?.GetMonitorConfig(nodeId)?.ServrFQDN ?? "";
            }

            var computer = _paSystem.PublicConfig.FolderTree.GetItemByGuidAndType(targetAgent ?? string.Empty, eItemType.Computer) as cuComputerTreeItem;
            // Returns null when the target GUID is not a computer item in the folder tree.
            return computer?.NetBios;
        }

        private IRecordsDB GetActionsDB()
        {
            return _cluster.DBCatalog[ActionsDBName];
        }

        /// <summary>
        /// Starts each requested action on this node; the returned array has one response per
        /// request in input order, and errors are captured per request so one failure doesn't stop
        /// the rest.
        /// </summary>
        public ExecuteActionResponse[] StartActions(ExecuteActionRequest[] requests)
        {
            var responses = new List<ExecuteActionResponse>();
            foreach (var request in requests)
            {
                var response = new ExecuteActionResponse { ActionId = request.Action.ActionId };
                try
                {
                    // Validation errors thrown in this try block become the response's error
                    // message, and the request is then skipped.
                    if (string.IsNullOrEmpty(request.Action.sTargetAgent))
                    {
                        throw new ArgumentException("Missing target agent information.");
                    }

                    var instruction = InstructionFactory.GetInstructionByID(request.Action.InstructionId);
                    // Script-based instructions are downloaded first when not already downloaded
                    // and used; the call blocks on the download result, and any non-zero state
                    // fails this request.
                    if (instruction.IsSBA && !SBA.IsDownloadedAndUsed(request.Action.InstructionId))
                    {
                        if (_sbaDownloadManager.DownloadSba((SBAVersion)instruction.Tag).Result.State != 0)
                        {
                            throw new Exception("The selected script action is not available. Open the script using the SBA wizard, click \"OK\", navigate to the \"My Draft\" tab and then \"finalize\" the script");
                        }
                    }

                    // State is created before the action runs so status and message callbacks from
                    // the agent can find it by action ID.
                    var state = _executionStateCache.CreateIfNotExist(request);
                    // The idle limit comes from the instruction data; retention uses it when it
                    // chooses idle actions to abort.
                    state.MaxIdleTime = ((InstructionData)instruction.InstructionInfo).MaxIdleTime;
                    // Writes the initial entry to the Activity DB; this must precede execution
                    // because status updates write to the same entry.
                    state.CreateActionEntry(request.Entry, GetActionsDB());

                    var action = request.Action;
                    // Runs the audited action in the background, so StartActions returns before
                    // the action finishes and the response only reports that start succeeded.
                    Task.Run(async () =>
                    {
                        var audited = await _auditingManager.RunActionWithAudit(_agentsManager, action,
                            (statusAction, statusTime) => OnActionStatus(statusAction, statusTime, request.NotificationOptions),
                            messageAction => OnActionMessage(messageAction, request.NotificationOptions));

                        // When auditing fails, the action is forced to Done/Error and
                        // reported through the normal status path, so the notification endpoint
                        // still receives a result.
                        if (!audited)
                        {
                            action.eExecutionStatus = eActionState.Done;
                            action.eResult = eActionResult.Error;
                            action.sMessage = "The action has been canceled due to a failure in auditing the action.";
                            OnActionStatus(action, DateTime.UtcNow, request.NotificationOptions);
                        }
                        else if (action.eExecutionStatus == eActionState.Done)
                        {
                            // An action already done when the audited run returns is reported
                            // through the status path directly, since no later status callback is
                            // guaranteed.
                            OnActionStatus(action, DateTime.UtcNow, request.NotificationOptions);
                        }
                        else if (instruction.GetActionEventHandler()?.OnActionStarted(action) ?? false)
                        {
                            // Only when the handler reports the start as a message event is the
                            // message path invoked right away.
                            OnActionMessage(action, request.NotificationOptions);
                        }
                    });
                }
                catch (Exception e)
                {
                    log.Error("Error during start action.", e);
                    response.HasErrors = true;
                    response.ErrorMessage = e.Message;
                }
                responses.Add(response);
            }
            return responses.ToArray();
        }

        /// <summary>
        /// Handles agent status updates; only Done status updates persisted state and may trigger
        /// the single result notification, while other states are just logged.
        /// </summary>
        private void OnActionStatus(paAction action, DateTime statusTime, NotificationParams notificationParams)
        {
            try
            {
                log.Debug(string.Format("OnActionStatus started ActionId={0} Status={1} StatusTime={2} time={3} elapsedTime={4}",
                    action.ActionId, action.eExecutionStatus, statusTime.ToString("HH:mm:ss.fff"), DateTime.Now.ToString("HH:mm:ss.fff"), DateTime.Now.Ticks - statusTime.Ticks));

                // A missing state means the action was not started here or was already removed by
                // retention; the update is then dropped.
                var actionState = _executionStateCache.GetActionState(action.ActionId);
                if (actionState == null)
                {
                    log.Error("Action states null actionId=" + action.ActionId);
                    return;
                }

                if (action.eExecutionStatus == eActionState.Done)
                {
                    log.Debug("OnActionStatus dispatch ActionId=" + action.ActionId);
                    actionState.UpdateStatus(action, GetActionsDB(), statusTime);
                    // Records the completion time that retention can use to expire the entry.
                    actionState.ActionDoneAt = DateTime.UtcNow;

                    // The instruction handler may produce an output value to store with the
                    // completed entry; null when there is no handler.
                    var output = InstructionFactory.CreateFactory().GetInstruction(actionState.Action.InstructionId).GetActionEventHandler()?.WriteOutputParam(new UserOutputEventArgs { Action = actionState.Action });
                    // TryComplete gates the dispatch, so a result is sent only if completion
                    // succeeds, which keeps repeated Done updates from notifying again.
                    if (actionState.TryComplete(output, GetActionsDB()))
                    {
                        var entries = ToActionRequestEntries(actionState.ActionEntry);
                        var dispatchContext = _notificationDispatcher.DispatchActionResult(entries, notificationParams);
                        // Each failed dispatch attempt is recorded against the entry; the
                        // ActionDone event is reported with IsNotified false only once the
                        // dispatcher cancels.
                        dispatchContext.OnFailure((exception, url) =>
                        {
                            actionState.RecordNotificationError(exception, GetActionsDB());
                            var entry = entries.FirstOrDefault();
                            log.Error(string.Format("Failed to Dispatch result for request operation_id={0} counter= {1}  to url {2}", notificationParams.OperationId, actionState.ActionEntry.NotificationErrorCount, url), exception);
                            if (dispatchContext.Cancelled)
                            {
                                _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                                {
                                    EventName = "ActionDone",
                                    Message = "Action done",
                                    ActionResult = entry,
                                    IsNotified = false,
                                    NotificationUrl = url,
                                    NotificationDispatcherType = notificationParams.NotificationType
                                });
                            }
                        }).OnComplete((result, url) =>
                        {
                            if (!result)
                            {
                                log.Warn($"Failed to Dispatch result (bad returned code) for request operation_id={notificationParams.OperationId} url={url}");
                            }
                            // Stores whether the endpoint accepted the result, and reports
                            // ActionDone with the same flag.
                            actionState.NotificationSentSuccessfuly = result;
                            var entry = entries.FirstOrDefault();
                            _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                            {
                                EventName = "ActionDone",
                                Message = "Action done",
                                ActionResult = entry,
                                IsNotified = result,
                                NotificationUrl = url,
                                NotificationDispatcherType = notificationParams.NotificationType
                            });
                        });
                    }
                }

                log.Debug(string.Format("OnActionStatus ended ActionId={0} State={1} Result={2} StateStatus={3} StateResult={4}",
                    action.ActionId, action.eExecutionStatus, action.eResult, actionState.Action.eExecutionStatus, actionState.ActionEntry.ActionResult));
            }
            catch (Exception e)
            {
                log.Error(string.Format("OnActionStatus failed ActionId={0} State={1} Result={2} ", action?.ActionId, action?.eExecutionStatus, action?.eResult), e);
            }
        }

        /// <summary>
        /// Converts a stored action accessor to a single-element entry array for dispatch; the
        /// error message is filled only when the result is not Success.
        /// </summary>
        private ActionRequestEntry[] ToActionRequestEntries(ActionAccessor accessor)
        {
            return new[]
            {
                new ActionRequestEntry
                {
                    Id = accessor.Id,
                    UpdateTime = global::System.Extensions.ToUnixTime(accessor.UpdateTime),
                    OperationId = accessor.OperationId,
                    RequestId = accessor.RequestId,
                    SubjectId = accessor.SubjectId,
                    SubjectDescriptive = accessor.SubjectDescriptive,
                    IsAdvanced = accessor.IsAdvanced,
                    RecordId = accessor.RecordId,
                    Started = accessor.Started,
                    RecordDescriptive = accessor.RecordDescriptive,
                    NodeId = accessor.NodeId,
                    RequestingMonitor = accessor.RequestingMonitor,
                    Location = accessor.Location,
                    Result = accessor.ActionResult.ToString(),
                    ErrorMessage = accessor.ActionResult != eActionResult.Success ? accessor.Message : string.Empty,
                    Output = accessor.Output
                }
            };
        }

        /// <summary>
        /// Delivers one user message to several running actions of the same instruction; input
        /// parameters are parsed once and applied to each action, and the response array holds one
        /// entry per message.
        /// </summary>
        public ExecuteActionResponse[] SendMessages(CreateMessageRequest requests)
        {
            var responses = new List<ExecuteActionResponse>();
            // The instruction comes from the request parameters, not from each action; actions of
            // another instruction are rejected below with 1001.
            var instruction = InstructionFactory.GetInstructionByID(requests.RequestParams.InstructionId);
            var handler = instruction?.GetActionEventHandler();
            if (handler != null)
            {
                try
                {
                    // Builds the input arguments once, letting the handler process them with
                    // WriteMessageIn before any action is touched; a failure here fails every
                    // message with 1044.
                    var signature = handler.GetSignature(instruction.ID);
                    // Empty input JSON gives an empty parameter set, so no properties are changed
                    // on the actions.
                    var parameters = string.IsNullOrEmpty(requests.RequestParams.InParamJson)
                        ? new Dictionary<string, object>()
                        : JToken.Parse(requests.RequestParams.InParamJson).ToObject<Dictionary<string, object>>();
                    var propertyBag = handler.CreateDefaultActionPropertyBag();
                    var config = new ActionConfig(instruction.ID) { PropertyBag = propertyBag ?? new ActionPropertyBag() };
                    var inputArgs = new UserInputEventArgs { Signature = signature, Config = config, Parameters = parameters };
                    handler.WriteMessageIn(inputArgs);

                    foreach (var message in requests.Actions)
                    {
                        var response = new ExecuteActionResponse { ActionId = message.Id };
                        try
                        {
                            // Per-message checks in order: unknown action gives 1002, completed
                            // action 1047, different instruction 1001; the first that matches is
                            // reported and the message is skipped.
                            var state = _executionStateCache.GetActionState(message.Id);
                            if (state == null)
                            {
                                response.ErrorMessage = "Action " + message.Id + " not found";
                                response.HasErrors = true;
                                response.ErrorCode = 1002;
                                responses.Add(response);
                                continue;
                            }

                            if (state.Completed)
                            {
                                response.ErrorMessage = "Action " + message.Id + " completed";
                                response.HasErrors = true;
                                response.ErrorCode = 1047;
                                responses.Add(response);
                                continue;
                            }

                            if (state.Action.InstructionId != instruction.ID)
                            {
                                response.ErrorMessage = "Action " + message.Id + " invalid instruction id";
                                response.HasErrors = true;
                                response.ErrorCode = 1001;
                                responses.Add(response);
                                continue;
                            }

                            // Marks the action active so retention does not treat it as idle.
                            state.LastUpdateTime = DateTime.UtcNow;
                            ApplyParameters(state.Action, inputArgs);
                            handler.OnMessageReceived(state.Action);
                            responses.Add(response);
                        }
                        catch (Exception e)
                        {
                            log.Error("Error during send message.", e);
                            response.HasErrors = true;
                            response.ErrorCode = 1041;
                            response.ErrorMessage = "Error occurs on actionId=" + message.Id + " " + e;
                            responses.Add(response);
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error("Error during send message.", e);
                    // Builds a 1044 response for every message, including any that were already
                    // answered inside the loop, so such messages can appear twice.
                    requests.Actions.ForEach(message => responses.Add(new ExecuteActionResponse
                    {
                        ActionId = message.Id,
                        HasErrors = true,
                        ErrorMessage = "Error occurs on WriteMessageIn actions=" + message.Id + "  " + e.Message,
                        ErrorCode = 1044
                    }));
                }
            }
            else
            {
                log.Error("Error during send message.Handler not exist");
                // Without an instruction handler no message is processed, and every message gets
                // 1044.
                requests.Actions.ForEach(message => responses.Add(new ExecuteActionResponse
                {
                    ActionId = message.Id,
                    HasErrors = true,
                    ErrorMessage = "Error occurs on WriteMessageIn actions=" + message.Id + " no handler found",
                    ErrorCode = 1044
                }));
            }

            return responses.ToArray();
        }

        /// <summary>
        /// Copies every parsed input parameter onto the action as a property; existing properties
        /// with the same key are set again.
        /// </summary>
        private void ApplyParameters(paAction action, UserInputEventArgs inputArgs)
        {
            // Parameters is cast back to the dictionary type that SendMessages put there; other
            // types would throw here.
            foreach (var parameter in (Dictionary<string, object>)inputArgs.Parameters)
            {
                action.SetProperty(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// Sends an action's outgoing message to the notification endpoint; nothing is sent when
        /// the state is missing or the handler produces no message.
        /// </summary>
        private void OnActionMessage(paAction action, NotificationParams notificationParams)
        {
            try
            {
                var actionState = _executionStateCache.GetActionState(action.ActionId);
                if (actionState == null)
                {
                    log.Error("Action states null on send message actionId=" + action.ActionId);
                    return;
                }

                // Produces the outgoing message from the current action object, not from the
                // cached one, while the handler is looked up from the cached action's instruction.
                object messageOut = InstructionFactory.CreateFactory().GetInstruction(actionState.Action.InstructionId).GetActionEventHandler()?.WriteMessageOut(new UserOutputEventArgs { Action = action });
                if (messageOut == null)
                {
                    return;
                }

                var entries = ToActionRequestEntries(actionState.ActionEntry);
                // The message is attached to the single entry created from the stored accessor.
                entries[0].MessageOut = messageOut;
                var dispatchContext = _notificationDispatcher.DispatchActionMessage(entries, notificationParams);
                dispatchContext.OnFailure((exception, url) =>
                {
                    actionState.RecordNotificationError(exception, GetActionsDB());
                    var entry = entries.FirstOrDefault();
                    log.Error(string.Format("Failed to Dispatch message for request operation_id={0} counter= {1}  to url {2}", notificationParams.OperationId, actionState.ActionEntry.NotificationErrorCount, url), exception);
                    if (dispatchContext.Cancelled)
                    {
                        _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                        {
                            EventName = "MessageSent",
                            Message = "Message sent",
                            ActionResult = entry,
                            IsNotified = false,
                            NotificationUrl = url,
                            NotificationDispatcherType = notificationParams.NotificationType
                        });
                    }
                }).OnComplete((result, url) =>
                {
                    if (!result)
                    {
                        log.Warn($"Failed to Dispatch message (bad returned code) for request operation_id={notificationParams.OperationId} url={url}");
                    }
                    var entry = entries.FirstOrDefault();
                    _eventReportHelper.ReportActionStatus(new ReportActionStatusParameters
                    {
                        EventName = "MessageSent",
                        Message = "Message sent",
                        ActionResult = entry,
                        IsNotified = result,
                        NotificationUrl = url,
                        NotificationDispatcherType = notificationParams.NotificationType
                    });
                });
            }
            catch (Exception e)
            {
                log.Error("Error during send message actionId=" + action.ActionId, e);
            }
        }

        /// <summary>
        /// Creates one action for a record on this node, or a descriptor carrying the error code of
        /// the first check that fails: duplicate 1046, invalid entity 1047, validation code,
        /// credentials 1010, argument error 1045, other error 1044.
        /// </summary>
        public CreatedActionDescriptor CreateAtomicAction(paRecord record, ActionRequestContext context)
        {
            try
            {
                // The shared map records each record ID's hash; a second call for the same record,
                // or a context with no map, yields the duplicate descriptor.
                if (context.RedundantRecord == null || !context.RedundantRecord.TryAdd(record.RecordId.GetHashCode(), 1))
                {
                    return new CreatedActionDescriptor
                    {
                        Record = ToEntityInstanceId(record),
                        RecordDescriptive = record.Identity,
                        ErrorCode = 1046,
                        ErrorMessage = ActionsAPIErrorCode.Duplicate.Description()
                    };
                }

                var factory = InstructionFactory.CreateFactory();
                var instruction = factory.GetInstruction(context.InstructionId);
                var handler = instruction.GetActionEventHandler();
                // Handler-level validation runs only when the instruction has a handler; without
                // one the record proceeds to permission validation.
                if (handler != null && !handler.ValidateSingleAtomicRecord(record))
                {
                    return new CreatedActionDescriptor
                    {
                        Record = ToEntityInstanceId(record),
                        RecordDescriptive = record.Identity,
                        ErrorCode = 1047,
                        ErrorMessage = ActionsAPIErrorCode.InvalidEntity.Description()
                    };
                }

                // Any non-zero validation code is passed to the caller unchanged as the
                // descriptor's error code.
                var validation = _actionApiValidationHandler.Validate(instruction, record, context.User);
                if (validation.ErrorCode != 0)
                {
                    return new CreatedActionDescriptor
                    {
                        Record = ToEntityInstanceId(record),
                        RecordDescriptive = record.Identity,
                        ErrorCode = (int)validation.ErrorCode,
                        ErrorMessage = validation.ErrorMessage
                    };
                }

                // Credentials stay null when the request supplies none; supplied credentials that
                // cannot be resolved fail the record with 1010.
                IsxCredential credentials = null;
                if (context.Credentials != null)
                {
                    credentials = ResolveCredentials(context.Credentials);
                    if (credentials == null)
                    {
                        return new CreatedActionDescriptor
                        {
                            ErrorCode = 1010,
                            ErrorMessage = ActionsAPIErrorCode.FailedResolvingCredentialsFromCache.Description(),
                            Record = ToEntityInstanceId(record),
                            RecordDescriptive = record.Identity
                        };
                    }
                }

                // Defaults come from the handler when present; otherwise the config gets an empty
                // property bag.
                var propertyBag = handler?.CreateDefaultActionPropertyBag();
                var config = new ActionConfig(instruction.ID) { PropertyBag = propertyBag ?? new ActionPropertyBag() };
                if (handler != null)
                {
                    var signature = handler.GetSignature(instruction.ID);
                    // Empty input JSON means no parameters; malformed JSON throws a parse
                    // exception caught below as 1044.
                    var parameters = string.IsNullOrEmpty(context.InParamJson)
                        ? new Dictionary<string, object>()
                        : JToken.Parse(context.InParamJson).ToObject<Dictionary<string, object>>();
                    handler.WriteInputParam(new UserInputEventArgs
                    {
                        Signature = signature,
                        Config = config,
                        Parameters = parameters,
                        Record = record,
                        Credentials = credentials
                    });
                }

                // Captures the requesting user's identity so it is stored with the created action.
                var userScope = new UserScope
                {
                    UserId = context.User.Name,
                    UserUpn = context.User.GetUPN(),
                    UserEmail = context.User.GetEmail(),
                    Username = context.User.Username
                };
                var action = factory.CreateAction(config, (IActionEntity)record, userScope, context.Source, false, credentials);
                // A factory that returns no action makes this method return null, with no
                // descriptor.
                if (action == null)
                {
                    return null;
                }

                // The path joins the operation ID and action ID with a comma; with no correlation
                // info it starts with the comma.
                action.sPath = context.CorrelationInfo?.OperationId + "," + action.ActionId;
                return new CreatedActionDescriptor
                {
                    Action = action,
                    Record = ToEntityInstanceId(record),
                    RecordDescriptive = record.Identity
                };
            }
            catch (ArgumentException e)
            {
                // ArgumentException, including ArgumentNullException, maps to 1045; it must be
                // caught before the general Exception clause.
                return new CreatedActionDescriptor
                {
                    ErrorCode = 1045,
                    ErrorMessage = e.Message ?? "",
                    Record = ToEntityInstanceId(record),
                    RecordDescriptive = record.Identity
                };
            }
            catch (Exception e)
            {
                return new CreatedActionDescriptor
                {
                    ErrorCode = 1044,
                    ErrorMessage = e.Message ?? "",
                    Record = ToEntityInstanceId(record),
                    RecordDescriptive = record.Identity
                };
            }
        }

        /// <summary>
        /// Builds the record reference used in descriptors, stamped with the local node's ID, or
        /// null if there is no local node.
        /// </summary>
        private EntityInstanceId ToEntityInstanceId(paRecord record)
        {
            return new EntityInstanceId
            {
                Id = record.ID,
                TableName = record.EntityName,
                NodeId = _cluster.LocalNode?.ID
            };
        }

        /// <summary>
        /// Returns saved credentials from the key chain by key ID, or builds new ones from the
        /// supplied user, domain and password; null only when a saved key is not found.
        /// </summary>
        private IsxCredential ResolveCredentials(ActionCredentialsInfo credentialsInfo)
        {
            IsxCredential credentials;
            if (credentialsInfo.SavedCreds)
            {
                var keyChainItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(credentialsInfo.KeyId);
                if (keyChainItem == null)
                {
                    return null;
                }
                credentials = keyChainItem.Creds;
            }
            else
            {
                // Unsaved credentials are built from the request each time and are not cached.
                credentials = new sxCredentials();
                var password = new PasswordString(credentialsInfo.Cyper);
                credentials.UserName = credentialsInfo.User;
                credentials.UserDomain = credentialsInfo.Domain;
                credentials.SetPassword(password.GetSecureString());
            }
            return credentials;
        }

        /// <summary>
        /// Timer callback; the state argument is unused because retention works only on the shared
        /// cache.
        /// </summary>
        private void OnRetentionTimer(object state)
        {
            PerformRetention();
        }

        #endregion
    }
}
