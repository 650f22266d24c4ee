/*
 * Exposes cluster action operations to PowerShell callers through one shared WCF service instance.
 * Both execution entry points build the same action request from the caller's input, the caller's
 * identity and optional DPAPI-protected credentials. One then hands the request to the cluster
 * action provider for a status reply, and the other runs it through a handler and awaits the
 * result. The listing calls reuse web handlers and narrow the returned JSON items by the optional
 * filters in the request. Every reply goes back as a JSON string, and the cluster and its action
 * provider are captured once at construction and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Server;
using FolderTreeSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using CalnoRix.Services;

namespace ZalriVio.PowerShell.ActionsApi
{
    /// <summary>
    /// With a single instance and multiple concurrency, one object serves all calls in parallel, so
    /// the members rely only on the readonly fields set in the constructor.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ActionsManagePsService : SecuredBasePowerShellService<IActionsManageService>, IActionsManageService
    {
        private readonly IClusterActionProvider _clusterActionProvider;
        private readonly MonitorCluster _monitoredCluster;

        public ActionsManagePsService(MonitorCluster cluster)
        {
            // When cluster is null, both fields stay null.
            if (cluster != null)
            {
                _monitoredCluster = cluster;
                // The provider is resolved from the cluster controller once and reused by every
                // call.
                _clusterActionProvider = _monitoredCluster.Controller.FindComponent<IClusterActionProvider>();
            }
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.ACTIONS_MANAGE_SERVICE_URI);

        /// <summary>
        /// Returns as soon as the provider hands back its execution status, serialized to JSON,
        /// without awaiting the action's outcome.
        /// </summary>
        public string ExecuteActionAsync(RunActionsDataRequest req)
        {
            var actionRequest = CreatCreateActionRequest(req);
            var response = _clusterActionProvider.ExecuteActionAsync(actionRequest);
            return SerializeAsyncExecutionStatus(response);
        }

        private string SerializeAsyncExecutionStatus(AsyncExecuteActionStatus rsp)
        {
            return JsonConvert.SerializeObject(rsp);
        }

        private CreateActionRequest CreatCreateActionRequest(RunActionsDataRequest req)
        {
            // A missing or empty operation id gets a fresh GUID. The same value fills the
            // operation id, the request id and the notification operation id, so all three
            // correlate one run.
            var operationId = string.IsNullOrEmpty(req.OperationId) ? Guid.NewGuid().ToString() : req.OperationId;
            // Identity comes from the calling principal, not from the request body.
            var user = PrincipleContext.FromUpnAndEmail(GetCallerUpn(), GetCallerUserEmail());
            // Username falls back to the principal's email when its name is null, and InParamJson
            // stays null without user input. Subjects holds one entity id per record id, and each
            // one is tagged with the request's table.
            return new CreateActionRequest
            {
                RequestParams = new ActionRequestContext
                {
                    CorrelationInfo = new ActionRequestCorrelationInfo
                    {
                        OperationId = operationId,
                        RequestId = operationId,
                        Username = user.Name ?? user.Email
                    },
                    NotificationParams = new ClusterNotificationParams
                    {
                        OperationId = operationId,
                        NodeID = _monitoredCluster.LocalNode.ID
                    },
                    InParamJson = req.UserInput?.ToString(),
                    TargetTable = req.Table,
                    InstructionId = req.Inst,
                    User = user,
                    Source = "PowerShell",
                    Credentials = GetCredentials(req.Credentials)
                },
                Subjects = req.Records.Select(c => new EntityInstanceId
                {
                    Id = c,
                    TableName = req.Table
                }).ToArray()
            };
        }

        private ActionCredentialsInfo GetCredentials(CredentialsInfo credsInfo)
        {
            // A request without credentials yields null credentials info, not an empty object.
            if (credsInfo == null) return null;

            return new ActionCredentialsInfo
            {
                User = credsInfo.user,
                Cyper = GetUnprotectedCred(credsInfo),
                Domain = credsInfo.domain,
                SavedCreds = credsInfo.saved,
                KeyId = credsInfo.keyId
            };
        }

        /// <summary>
        /// Decodes the Base64 cipher, unprotects it with DPAPI in machine scope, and reads the
        /// bytes as UTF-16 before passing them through PasswordString. A null cypher gives an empty
        /// string. Bad Base64 or a failed unprotect throws, and nothing here catches it.
        /// </summary>
        private static string GetUnprotectedCred(CredentialsInfo credsInfo)
        {
            if (credsInfo.cypher == null) return string.Empty;
            var bytes = Convert.FromBase64String(credsInfo.cypher);
            var unencryptedBytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.LocalMachine);
            var password = PasswordString.Create(Encoding.Unicode.GetString(unencryptedBytes))?.ToString();
            return password;
        }

        /// <summary>
        /// Unlike ExecuteActionAsync, this builds a new handler on each call and awaits the
        /// action's result.
        /// </summary>
        public async Task<string> ExecuteAction(RunActionsDataRequest req)
        {
            var handler = new RunActionPsHandler(_monitoredCluster, _clusterActionProvider);
            var actionRequest = CreatCreateActionRequest(req);
            return await handler.RunAction(actionRequest);
        }

        public string GetActionSignature(string actionId)
        {
            // The lookup is static and does not touch the monitored cluster.
            var signature = GetActionSignatureWebHandler.GetSignature(actionId);
            return signature.ToString();
        }

        public string GetAvailableActions(ListActionsDataRequest request)
        {

            var handler = new ListAllActionsWebHandler(_monitoredCluster);

            // An empty JSON request asks the handler for every action. The cast throws if "items"
            // is not an array.
            var items = (JArray)handler.HandleRequest("{}")["items"];
            var list = items.ToList();

            // The filters combine with AND. Category and Title match case-insensitive substrings,
            // so "net" matches "Network", while Id and Table need an exact, case-sensitive match.
            if (!string.IsNullOrEmpty(request.Category))
            {
                list = list.Where(_ => _["Category"].ToString().IndexOf(request.Category, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();
            }

            if (!string.IsNullOrEmpty(request.Action))
            {
                list = list.Where(_ => _["Title"].ToString().IndexOf(request.Action, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();
            }

            if (!string.IsNullOrEmpty(request.Id))
            {
                list = list.Where(_ => _["Id"].ToString() == request.Id).ToList();
            }

            if (!string.IsNullOrEmpty(request.Table))
            {
                list = list.Where(_ => _["Table"].ToString() == request.Table).ToList();
            }

            if (request.IsSba.HasValue)
            {
                // Applied only when IsSba has a value, and it compares against each item's IsSBA
                // read as a bool.
                list = list.Where(_ => _["IsSBA"].ToObject<bool>() == request.IsSba.Value).ToList();
            }

            return JsonConvert.SerializeObject(list);

        }


        public string GetSavedCredentials(string userName, string domain, string site)
        {
            try
            {
                // The credential and site services come from the service directory on every call
                // rather than being cached.
                var credentialsProvider = ServiceDirector.GetService<ISharedCredentialsComponent>();
                var siteProvider = ServiceDirector.GetService<IClusterSitesComponent>();
                var handler = new ListActionCredentialsWebHandler(_monitoredCluster, credentialsProvider, siteProvider);

                // Wraps the caller's identity as a user principal in the same header shape the web
                // handler expects.
                var request = new UserAuthJsonRequest()
                {
                    headers = new JsonResquestHeaders()
                    {
                        user = new UserAuthorization()
                        {
                            type = PrincipleContext.PrincipleTypeUser,
                            upn = GetCallerUpn(),
                            email = GetCallerUserEmail()
                        }
                    }
                };
                var response = handler.HandleRequest(JsonConvert.SerializeObject(request));
                // Re-serializing and deserializing the items turns them into typed CredentialsData
                // for filtering.
                var dataString = JsonConvert.SerializeObject(response["items"]);
                if (string.IsNullOrEmpty(dataString))
                {
                    return JsonConvert.SerializeObject(new ErrorReport<string>("No credentials found"));
                }

                var data = JsonConvert.DeserializeObject<List<CredentialsData>>(dataString);
                if (data == null)
                {
                    return JsonConvert.SerializeObject(new ErrorReport<string>("Failed to get credentials"));
                }

                // Site must match exactly, ignoring case, while user name and domain match
                // case-insensitive substrings. All the given filters must hold.
                if (!string.IsNullOrEmpty(site))
                {
                    data = data.FindAll(c => c.SiteName.Equals(site, StringComparison.InvariantCultureIgnoreCase));
                }
                if (!string.IsNullOrEmpty(userName))
                {
                    data = data.FindAll(c => c.UserName.IndexOf(userName, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
                if (!string.IsNullOrEmpty(domain))
                {
                    data = data.FindAll(c => c.UserDomain.IndexOf(domain, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
                return JsonConvert.SerializeObject(data);
            }
            catch (Exception e)
            {
                // Any exception becomes a JSON error report carrying its message, so the caller
                // gets a string instead of a fault.
                return JsonConvert.SerializeObject(new ErrorReport<string>($"Failed to get credentials, Exception = {e.Message}"));
            }
        }
        /// <summary>
        /// Does no checks of its own; a reply only shows that the service host answers.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }


    }
}
