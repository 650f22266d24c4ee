/*
 * Exposes a single WCF service instance that turns client requests into traversals of an entity
 * graph built over the local records database. CreateAction resolves subjects, either from the
 * request or from a single-node query, and filters them. It then validates each subject against
 * the requested instruction and runs one traversal per possible path to the instruction's target
 * table, collecting created action descriptors or errors per subject. QueryRelations runs the same
 * fan-out with a query handler that gathers record data instead. Traverse resumes a traversal
 * described by a remote descriptor, and Validate dumps the graph's shape as JSON.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using global::ZalriVio.ClusterMonitor.Shared.Interfaces;
    using Newtonsoft.Json.Linq;
    using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Records.Associations;
    using CalnoRix.ZalriVio.Client.Records.Folders;
    using CalnoRix.ZalriVio.Client.Records.Graph;
    using CalnoRix.ZalriVio.Instructions;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.Services;
    using CalnoRix.Common;

    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class GraphConnectorService : IGraphConnectorService
    {
        /// <summary>
        /// Category logger shared by all instances; CreateAction progress and per-path errors are
        /// written here keyed by the request's operation id.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ClusterMonitor.GraphConnector");
        private IClusterController _controller;
        private IRepositoryTree _tree;
        private CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionProvider _actionProvider;
        private readonly ClusterQueryProvider _queryProvider;

        /// <summary>
        /// Resolved once in the constructor and consulted before any path traversal, so a subject
        /// rejected here never reaches the graph.
        /// </summary>
        private IActionApiValidationHandler _subjectValidationHandler;

        /// <summary>
        /// Built once at construction and then shared by every call. The service attribute makes
        /// one instance serve all requests concurrently, so every operation reads this same graph.
        /// </summary>
        private EntityGraph _graph;

        public GraphConnectorService(IClusterController controller, IRepositoryTree tree, CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionProvider actionProvider, ClusterQueryProvider queryProvider)
        {
            _controller = controller;
            this._tree = tree;
            this._actionProvider = actionProvider;
            this._queryProvider = queryProvider;
            // The graph is assembled from the controller, the "Main" entry of the cluster's
            // database catalog, the association manager component, the repository tree and the
            // action provider. Record lookups throughout the service go through the RecordsDB set
            // here.
            this._graph = new CalnoRix.ZalriVio.Client.Records.Graph.GraphBuilder()
            {
                Controller = this._controller,
                RecordsDB = this._controller.Cluster.DBCatalog["Main"],
                AssociationManager = this._controller.FindComponent<IAssociationNodeManager>(),
                RepositoryTree = this._tree,
                ActionProvider = this._actionProvider
            }.Build();

            // The factory lookup uses a null-conditional call, so the handler is whatever the
            // service director returns at construction time.
            this._subjectValidationHandler = ServiceDirector.TryGetService<IActionApiValidationHandlerFactory>()?.GetSubjectValidationHandler();
        }

        public CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.CreatedActionResponse CreateAction(CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.CreateActionRequest request)
        {
            var response = new CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.CreatedActionResponse()
            {
                ActionsPerSubject = new List<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.SubjectActionList>()
            };

            // Computed from the request's original Subjects before any QueryParams replacement
            // below. The folder check therefore reflects what the caller sent, not what the query
            // returns.
            var traverseQueryAllowed = this.ValidateQueryParams(request);
            // Read once per request so every subject in this call is filtered against the same
            // role state.
            var isFolderAggregation = this.IsCurrentNodeInFolderAggregationMode();

            log.Debug($"CreateAction operation_id={request.RequestParams.CorrelationInfo.OperationId} started");

            // if query selector has been specified, we force the subjects to target this selection
            if (request.QueryParams != null)
            {
                // The query runs against the local node only. Its dataset, not the caller's list,
                // becomes the subject set.
                var queryResult = this._queryProvider.QuerySingleNode(_controller.Cluster.LocalNode.ID, request.QueryParams);
                request.Subjects = queryResult.Dataset?.Select(record => new EntityInstanceId() { Id = record.RecordId, TableName = record.TableName }).ToArray();

                // A null or empty dataset ends the request early. If the query reported failure,
                // the response carries one error entry with the query's message; otherwise
                // ActionsPerSubject stays empty.
                if (request.Subjects == null || request.Subjects.Length == 0)
                {
                    if (!queryResult.Response.Success)
                        response.ActionsPerSubject = new List<SubjectActionList> { new SubjectActionList() { HasError = true, Errors = new List<string> { queryResult.Response.Error } } };

                    return response;
                }
            }

            // Each subject is looked up by table and id first, and ToArray materializes those
            // lookups before filtering. Records that are not found come through as null and are
            // dropped by FilterSingleRecord.
            var subjects = request.Subjects
                .Select(item => Tuple.Create(item, _graph.RecordsDB.GetRecord(item.TableName, item.Id)))
                .ToArray()
                .Where(item => this.FilterSingleRecord(item.Item2, traverseQueryAllowed, isFolderAggregation))
                .Select(item => item.Item2).ToList();

            var requestContext = request.RequestParams;
            // A fresh, empty dictionary is set on every call. The same instance is then carried
            // into every subject's and every path's traversal of this request through the shared
            // request context.
            requestContext.RedundantRecord = new ConcurrentDictionary<int, byte>();

            // The instruction id chosen by the caller decides the target: the action provider maps
            // the instruction to its atomic table, and that table's graph node is the destination
            // of every path below.
            var theInstruction = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetInstruction(requestContext.InstructionId);
            requestContext.TargetTable = this._actionProvider.GetAtomicTable(theInstruction);

            var targetNode = this._graph.GetNode(requestContext.TargetTable);

            // Subjects are processed one after another. Parallelism happens only inside each
            // subject, across its paths.
            foreach (var subject in subjects)
            {
                var subjectActions = this.CreateActionPerSingleSubject(subject, theInstruction, targetNode, requestContext);
                response.ActionsPerSubject.Add(subjectActions);
            }

            return response;
        }

        /// <summary>
        /// Filter single record item
        /// </summary>
        /// <returns>true if record  can included in action traversal, false otherwise</returns>
        private bool FilterSingleRecord(paRecord item, bool traverseQueryAllowed, bool isFolderAggregation)
        {
            try
            {
                if (item == null)
                    return false;

                if (!traverseQueryAllowed)
                    return true;

                if (item is IVolatileFolder vfld)
                    return !vfld.IsStubRecord;

                if (item is IExtensionConnectionRecord connection)
                    return this._tree.GetTreeFilter().IsExtensionConnectionAssigned(connection);

                return isFolderAggregation;
            }
            catch
            {
                return false;
            }
        }

        private bool IsCurrentNodeInFolderAggregationMode()
        {
            try
            {
                // The active role mask is cast to eRole and tested for the FolderAggregation flag.
                // A failure anywhere in the role lookup counts as "not aggregating".
                eRole mask = (eRole)this._controller.RoleManager.GetRoleActivator().GetActiveRoleMask();
                return mask.HasFlag(eRole.FolderAggregation);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the requested subjects are folders
        /// </summary>
        private bool ValidateQueryParams(CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.CreateActionRequest request)
        {
            // Only the first subject is examined. For example, subjects [Folders, Devices] give
            // true, while [Devices, Folders] or an empty array give false.
            var firstSubject = request.Subjects.FirstOrDefault();
            var tableName = firstSubject?.TableName;

            // We allow only traverse query where subjects are Folders types.
            return (tableName == "Folders");
        }

        /// <summary>
        /// Builds the result for one subject in three stages: validation, which can short-circuit
        /// with a single descriptor and no paths; path enumeration with parallel action creation;
        /// and a fallback descriptor when nothing was created.
        /// </summary>
        private CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.SubjectActionList CreateActionPerSingleSubject(paRecord subject, Instruction theInstruction, EntityNode targetNode, ActionRequestContext requestContext)
        {
            var subjectActions = new CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.SubjectActionList()
            {
                Subject = new EntityInstanceId()
                {
                    Id = subject.ID,
                    TableName = subject.EntityName,
                    NodeId = this._controller.Cluster.LocalNode.ID,
                },
                SubjectDescriptive = subject.Identity
            };

            var actionDescriptor = CreateActionForValidationFailure(requestContext, subject, theInstruction, subjectActions);
            if (actionDescriptor != null)
            {
                // The subject cannot contain the execution at all
                subjectActions.CreatedActions = new List<CreatedActionDescriptor>() { actionDescriptor };
                return subjectActions;
            }

            var possiblePaths = BuildPossiblePaths(subject, targetNode);

            // Path strings are recorded before traversal, so they appear in the response even when
            // every path later fails.
            subjectActions.Paths = possiblePaths.Select(item => item.ToString()).ToList();

            subjectActions.CreatedActions = this.CreateActionInternal(subject, requestContext, possiblePaths, out var errors, out var anyError);
            subjectActions.Errors = errors;
            // HasError reflects only exceptions thrown by path traversals. A subject with zero
            // possible paths gets no errors and falls through to the EmptyAction fallback.
            subjectActions.HasError = errors.Any();

            if (!subjectActions.CreatedActions.Any())
                subjectActions.CreatedActions = CreateActionsIfNotExist(subjectActions, anyError);

            return subjectActions;
        }

        /// <summary>
        /// Builds a list of possible paths for a subject node, given a target node.
        /// This is NOT the same as a GetPossiblePaths(currentNode) operation, it is GetPossiblePaths(targetNode).
        /// </summary>
        private List<TraversalPath> BuildPossiblePaths(paRecord subject, EntityNode targetNode)
        {
            // The search starts at the subject's own table node and asks for routes that reach the
            // target node.
            var possiblePaths = _graph.GetNode(subject.EntityName).GetPossiblePaths(targetNode);

            return possiblePaths;
        }

        /// <summary>
        /// Create default actions results for subject with no created actions
        /// </summary>
        private IEnumerable<CreatedActionDescriptor> CreateActionsIfNotExist(SubjectActionList subjectActions, bool anyError)
        {
            // The anyError argument comes from CreateActionInternal's anySuccess flag, so it is
            // true when at least one path completed without throwing. ErrorOnCreate is returned
            // only when errors exist and no path succeeded. Every other empty outcome is reported
            // as EmptyAction. For example, 2 paths that both throw give ErrorOnCreate, while 1
            // throwing and 1 returning nothing gives EmptyAction.
            if (subjectActions.HasError)
            {
                if (!anyError)
                    return new List<CreatedActionDescriptor>()
                    {
                        new CreatedActionDescriptor()
                            {
                                Record = subjectActions.Subject,
                                RecordDescriptive = subjectActions.SubjectDescriptive,
                                ErrorCode = (int)ActionsAPIErrorCode.ErrorOnCreate,
                                ErrorMessage = ActionsAPIErrorCode.ErrorOnCreate.GetDescription()
                            }
                    };
            }

            return new List<CreatedActionDescriptor>()
                    {
                        new CreatedActionDescriptor()
                        {
                            Record = subjectActions.Subject,
                            RecordDescriptive = subjectActions.SubjectDescriptive,
                            ErrorCode = (int)ActionsAPIErrorCode.EmptyAction,
                            ErrorMessage = ActionsAPIErrorCode.EmptyAction.GetDescription()
                        }
                    };
        }

        /// <summary>
        /// Create action failure result for subject that not pass validation
        /// </summary>
        private CreatedActionDescriptor CreateActionForValidationFailure(ActionRequestContext requestContext, paRecord subject, Instruction action, SubjectActionList subjectActions)
        {
            // Validation depends on the instruction, the subject record and the requesting user.
            // Any error code other than None blocks the subject entirely.
            var validationResult = _subjectValidationHandler.Validate(action, subject, requestContext.User);

            if (validationResult.ErrorCode != ActionsAPIErrorCode.None)
            {
                var errorMessage = $"Requested action is not allowed on the subject {subject.Identity} .";

                log.Debug($"CreateAction operation_id={requestContext.CorrelationInfo.OperationId} message={errorMessage}");

                // The descriptor keeps the handler's specific error code but replaces its message
                // with a generic text that names the subject's identity.
                return new CreatedActionDescriptor()
                {
                    Record = subjectActions.Subject,
                    RecordDescriptive = subjectActions.SubjectDescriptive,
                    ErrorCode = (int)validationResult.ErrorCode,
                    ErrorMessage = errorMessage
                };
            }

            return null;
        }



        /// <summary>
        /// Given a subject and action generate all Execute action for further validation
        /// </summary>
        private IEnumerable<CreatedActionDescriptor> CreateActionInternal(paRecord subject, ActionRequestContext request, List<TraversalPath> possiblePaths, out List<string> errorList, out bool anyError)
        {
            // One task is started per possible path and Task.WaitAll blocks until all of them
            // finish. Results go into a ConcurrentBag, so their order does not follow path order.
            // Each task catches its own exceptions, so one failing path does not cancel the others
            // or make WaitAll throw.
            var actionsResult = new ConcurrentBag<CreatedActionDescriptor>();
            var anySuccess = false;
            var errors = new List<string>();

            Task.WaitAll(possiblePaths.Select(item =>
            {
                return Task.Run(async () =>
                {
                    try
                    {
                        var createdActions = await this.CreateActionForSinglePath(request, subject, item);
                        // Set only after the awaited traversal returns without throwing. A path
                        // that yields an empty list still counts as a success.
                        anySuccess = true;

                        createdActions.ForEach(actionItem =>
                        {
                            if (actionItem != null)
                                actionsResult.Add(actionItem);
                        });

                        log.Debug($"CreateAction succeed operation_id={request.CorrelationInfo.OperationId} subject={subject.ID}");
                    }
                    catch (AggregateException exception)
                    {
                        // An AggregateException is unwrapped so each inner exception becomes its
                        // own error string for the same path.
                        exception.InnerExceptions.ForEach(exc => errors.Add(BuildErrorString(subject, item, exc)));
                    }
                    catch (Exception exception)
                    {
                        errors.Add(BuildErrorString(subject, item, exception));
                    }
                });
            }).ToArray());

            errorList = errors;
            // The out value named anyError receives anySuccess. CreateActionsIfNotExist relies on
            // this to tell "all paths threw" from "some path ran".
            anyError = anySuccess;

            if (errorList.Any())
            {
                log.Error($"CreateAction failed operation_id={request.CorrelationInfo.OperationId} subject={subject.ID} errors={string.Join(", ", errorList)}");
            }

            return actionsResult;
        }

        /// <summary>
        /// Build error message (modify this for more client errors)
        /// </summary>
        private string BuildErrorString(paRecord subject, TraversalPath path, Exception e)
        {
            // The table field is filled from EntityType, while subject lookups elsewhere use
            // EntityName. The node id is always the local node, since traversal starts here.
            return string.Format(
                "subject_id={0} subject_table={1} subject_node={2} traverse_node={3} exception_message={4} stacktrace={5}",
                subject.ID, subject.EntityType, _controller.Cluster.LocalNode.ID, path, e.Message, e.StackTrace);
        }

        public RelationQueryResult QueryRelations(RelationQueryRequest request)
        {
            var result = new RelationQueryResult();

            // An unknown subject returns a default result: no data, no errors and no paths.
            var subject = this._graph.RecordsDB.GetRecord(request.Subject.TableName, request.Subject.Id);
            if (subject == null)
                return result;

            var errorList = new List<Exception>();

            var accumulator = new ConcurrentBag<ZalriVioRecordData>();

            var sourceNode = this._graph.GetNode(subject.EntityName);
            var targetNode = this._graph.GetNode(request.TargetTable);
            // A direction equal to All asks for every path. Any other value is cast to
            // TraverseDirection and restricts path enumeration to that direction.
            var possiblePaths = request.Direction == (int)TraverseDirection.All ? sourceNode.GetPossiblePaths(targetNode) : sourceNode.GetPossiblePaths(targetNode, (TraverseDirection)request.Direction);

            // This uses the same fan-out as CreateActionInternal: one task per path, errors caught
            // inside each task and results merged into a concurrent bag.
            Task.WaitAll(possiblePaths.Select(item =>
            {
                return Task.Run(async () =>
                {
                    try
                    {
                        var createdActions = await this.TraverseQuery(request, subject, item);
                        createdActions.ForEach(actionItem => accumulator.Add(actionItem));
                    }
                    catch (AggregateException exception)
                    {
                        errorList.AddRange(exception.InnerExceptions);
                    }
                    catch (Exception exception)
                    {
                        errorList.Add(exception);
                    }
                });
            }).ToArray());

            result.HasError = errorList.Count > 0;
            result.Data = accumulator.ToList();
            // Success depends only on whether any record data came back, so a result can have both
            // Success and HasError set when some paths failed and others returned data.
            result.Success = result.Data.Count > 0;
            // Each exception is flattened to its message and stack trace separated by CRLF.
            result.Errors = errorList.Select(item => item.Message + "\r\n" + item.StackTrace).ToList();
            result.Paths = possiblePaths.Select(item => item.ToString()).ToList();

            return result;
        }

        private async Task<List<ZalriVioRecordData>> TraverseQuery(RelationQueryRequest request, paRecord subject, TraversalPath path)
        {
            // Traversal starts at path index 0 on the subject itself. The path's nodes are copied
            // to an array so the traversal can index into them.
            var context = new TraversalContext()
            {
                Current = subject,
                TargetNode = _graph.GetNode(request.TargetTable),
                AllowRecursion = request.AllowRecursion,
                Direction = path.Direction,
                Path = path.GetNodes().ToArray(),
                PathIndex = 0,
                OperationType = TraverseOperation.Query
            };

            // The query handler is given only the requested Fields.
            var handler = new QueryOperationHandler()
            {
                Fields = request.Fields
            };

            return await _graph.GetNode(subject.EntityName).TraverseAsync(context, handler);
        }

        /// <summary>
        /// Reconstructs a traversal from a serialized descriptor. The current record is looked up
        /// by table and id, table names are resolved to graph nodes, and the position in the path
        /// resumes at the descriptor's PathIndex.
        /// </summary>
        public TraversalResult Traverse(TraversalContextDescriptor contextDesc)
        {
            var result = new TraversalResult();

            var context = new TraversalContext();
            var currentRecord = contextDesc.Current;
            context.Current = _graph.RecordsDB.GetRecord(currentRecord.TableName, currentRecord.Id);
            context.TargetNode = _graph.GetNode(contextDesc.TargetTableName);
            context.PreviousNode = contextDesc.PreviousTableName;
            context.AllowRecursion = contextDesc.AllowRecursion;
            context.Direction = (TraverseDirection)contextDesc.Direction;
            context.OperationType = (TraverseOperation)contextDesc.OperationType;
            context.OriginData = contextDesc.OriginData;
            context.PathIndex = contextDesc.PathIndex;

            if (contextDesc.Path != null)
            {
                // Each table name in the path is mapped to its graph node. When the descriptor has
                // no path, context.Path keeps its default value.
                context.Path = contextDesc.Path.Select(item => this._graph.GetNode(item)).ToArray();
            }

            var node = _graph.GetNode(context.Current);
            // The serializer is picked by operation type, so query and action-creation traversals
            // decode their OperationData differently.
            var serializer = this._graph.GetOperationSerializer(context.OperationType);

            // The call blocks until ConnectAndRun finishes filling the result. Because Wait is
            // used, exceptions from the serializer reach the caller wrapped in an
            // AggregateException.
            Task.Run(async () =>
            {
                await serializer.ConnectAndRun(node, context, new MemoryStream(contextDesc.OperationData), result);
            }).Wait();

            return result;
        }

        /// <summary>
        /// Produces a JSON snapshot of the graph: one object per node with its table, entity type,
        /// descriptive ancestors and descendants, and the target table names of its upward,
        /// downward and sideways hops.
        /// </summary>
        public JObject Validate()
        {
            var nodes = this._graph.GetNodes();

            return (JObject)JToken.FromObject(new { nodes = nodes.Select(item => new
                {
                    tableName = item.TableName,
                    tableType = item.Entity.ToString(),
                    ancestors = item.GetDescriptiveAncestors(),
                    descendants = item.GetDescriptiveDescendants(),
                    upwards = item.Upwards.Select(hop => hop.Target).OrderBy(node => node.TableName).Select(node => node.TableName).ToList(),
                    downwards = item.Downwards.Select(hop => hop.Target).OrderBy(node => node.TableName).Select(node => node.TableName).ToList(),
                    sideways = item.Sideways.Select(hop => hop.Target).OrderBy(node => node.TableName).Select(node => node.TableName).ToList()
                }).ToList() }
            );
        }

        /// <summary>
        /// Mirrors TraverseQuery but runs an ActionCreation traversal toward the request's target
        /// table. The transformer receives the full request context, including the shared
        /// RedundantRecord dictionary, plus the action provider.
        /// </summary>
        private async Task<List<CreatedActionDescriptor>> CreateActionForSinglePath(ActionRequestContext requestContext, paRecord subject, TraversalPath path)
        {
            var context = new TraversalContext()
            {
                Current = subject,
                TargetNode = _graph.GetNode(requestContext.TargetTable),
                AllowRecursion = requestContext.AllowRecursion,
                Direction = path.Direction,
                Path = path.GetNodes().ToArray(),
                PathIndex = 0,
                OperationType = TraverseOperation.ActionCreation
            };

            var handler = new Records.Graph.GraphActionsTransformer()
            {
                RequestContext = requestContext,
                Provider = _actionProvider
            };

            // Traversal starts at the subject's own node, matching where BuildPossiblePaths began
            // its path search.
            return await _graph.GetNode(subject.EntityName).TraverseAsync(context, handler);
        }
    }
}
