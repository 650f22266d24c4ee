/*
 * Exposes cluster actions and saved credentials to PowerShell callers and returns every result as
 * a JSON string. The constructor captures the cluster and its action provider, and the execute and
 * query methods read both. Both execute paths build their request through CreateActionRequest.
 * That method stamps the caller's identity, an operation id and the local node id onto the
 * request, and it decrypts any supplied credential cipher. The listing methods fetch a full set
 * from a web handler and then narrow it in memory by each filter that is not empty.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.ActionsApi
{
    /// <summary>
    /// Executes ZalriVio Actions from PowerShell.
    /// Extends SecuredBasePowerShellService for ZalriVio auth.
    /// </summary>
    public partial class ActionsManagePsService : SecuredBasePowerShellService<IActionsManageService>
    {

        public ActionsManagePsService(MonitorCluster cluster)
        {

            // A null cluster leaves both _monitorCluster and _actionProvider at their defaults,
            // and the methods below dereference them.
            if (cluster != null)
            {
                _monitorCluster = cluster;
                // The provider is looked up once from the controller's components and reused by
                // both execute methods.
                _actionProvider = _monitorCluster.Controller.FindComponent<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionProvider>();
            }
        }


        protected override Uri ServiceHostAddress
        {
            // A new Uri is built from the same constant on each read.
            get { return new Uri(Consts.ACTIONS_MANAGE_SERVICE_URI); }
        }


        // Execute the action
        public string ExecuteActionAsync(RunActionsDataRequest req)
        {
            var actionReq = CreateActionRequest(req);
            // The provider returns a status object at once, and that object is serialized for the
            // caller.
            var asyncExecuteStatus = _actionProvider.ExecuteActionAsync(actionReq, null);
            return AsyncExecuteActionStatusToString(asyncExecuteStatus);
        }

        private string AsyncExecuteActionStatusToString(AsyncExecuteActionStatus asyncExecuteStatus)
        {
            return JsonConvert.SerializeObject(asyncExecuteStatus);
        }

        private CreateActionRequest CreateActionRequest(RunActionsDataRequest psActionRequest)
        {
            // A missing or empty OperationId gets a fresh GUID, so a request with OperationId ""
            // still carries one id, shared by the correlation info and the notification params.
            string operationId = string.IsNullOrEmpty(psActionRequest.OperationId) ? Guid.NewGuid().ToString() : psActionRequest.OperationId;
            // The principal comes from the authenticated caller's UPN and email, not from anything
            // in the request body. Username falls back to the principal's email when Name is null.
            var principle = PrincipleContext.FromUpnAndEmail(GetCallerUpn(), GetCallerUserEmail(), null);
            // Every record id in Records becomes a subject paired with the single request Table,
            // so three ids produce three subjects in that table.
            var request = new CreateActionRequest
            {
                RequestParams = new ActionRequestContext
                {
                    CorrelationInfo = new ActionRequestCorrelationInfo
                    {
                        OperationId = operationId,
                        RequestId = operationId,
                        Username = principle.Name ?? principle.Email
                    },
                    NotificationParams = new ClusterNotificationParams
                    {
                        OperationId = operationId,
                        NodeID = _monitorCluster.LocalNode.ID
                    },
                    InParamJson = psActionRequest.UserInput?.ToString(),
                    TargetTable = psActionRequest.Table,
                    InstructionId = psActionRequest.Inst,
                    User = principle,
                    Source = "PowerShell",
                    Credentials = CreateCredentialsInfo(psActionRequest.Credentials)
                },
                Subjects = psActionRequest.Records.Select(i => new EntityInstanceId { Id = i, TableName = psActionRequest.Table }).ToArray(),
            };
            return request;
        }
        private ActionCredentialsInfo CreateCredentialsInfo(CredentialsInfo psCreds)
        {
            // No credentials in the request leaves Credentials null on the action request.
            if (psCreds is null)
                return null;

            return new ActionCredentialsInfo
            {
                User = psCreds.user,
                Cyper = GetCypher(psCreds),
                Domain = psCreds.domain,
                SavedCreds = psCreds.saved,
                KeyId = psCreds.keyId
            };
        }

        private static string GetCypher(CredentialsInfo psCreds)
        {
            // A missing cipher becomes an empty string rather than a decryption attempt.
            if (psCreds.cypher is null)
                return string.Empty;
            
            // The cipher is Base64 text protected with DPAPI at LocalMachine scope, so it can only
            // be unprotected on the machine that protected it. The result is decoded as UTF-16 and
            // wrapped in a PasswordString.
            var decrypted = PasswordString.Create(Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(psCreds.cypher), null, DataProtectionScope.LocalMachine)));
            return decrypted?.ToString();
        }

        public async Task<string> ExecuteAction(RunActionsDataRequest req)
        {
            // Unlike ExecuteActionAsync, this awaits the handler's run of the action and returns
            // its response text.
            var response = await new RunActionPsHandler(_monitorCluster, _actionProvider).RunAction(CreateActionRequest(req));
            return response;
        }

        // Gets the signature for an action id
        public string GetActionSignature(string actionId)
        {
            // Returns the signature as text.
            return GetActionSignatureWebHandler.GetSignature(actionId).ToString();
        }

        /// <summary>
        /// query the local actions registry. returns a list of json objects
        /// returns all actions if all arguments are null.
        /// if a combination of arguments is passed will return the actions that match all. 
        /// </summary>
        public string GetAvailableActions(ListActionsDataRequest request)
        {
            // The handler is given an empty JSON object, so it lists every action, and all
            // filtering happens below.
            var actionsInfo = new ListActionsWebHandler(_monitorCluster).HandleRequest("{}");

            JArray actionsArr = (JArray)actionsInfo["items"];

            var filtered = actionsArr.ToList();

            // Each filter narrows the previous result, so the filters combine as AND. Category and
            // Title use a case-insensitive substring match, so "net" keeps "Network".
            if (!string.IsNullOrEmpty(request.Category))
            {
                filtered = filtered.Where(jToken => jToken["Category"].ToString().IndexOf(request.Category, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();
            }

            if (!string.IsNullOrEmpty(request.Action))
            {
                filtered = filtered.Where(jToken => jToken["Title"].ToString().IndexOf(request.Action, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();
            }

            if (!string.IsNullOrEmpty(request.Id))
            {
                // Id and Table need an exact, case-sensitive match.
                filtered = filtered.Where(jToken => jToken["Id"].ToString() == request.Id).ToList();
            }

            if (!string.IsNullOrEmpty(request.Table))
            {
                filtered = filtered.Where(jToken => jToken["Table"].ToString() == request.Table).ToList();
            }

            if (request.IsSba != null)
            {
                // Runs only when IsSba is set, and compares it with each item's IsSBA flag read as
                // a bool.
                filtered = filtered.Where(jToken => jToken["IsSBA"].ToObject<bool>() == request.IsSba).ToList();
            }

            // When no filter matches, an empty JSON array is returned.
            return JsonConvert.SerializeObject(filtered?.ToList());
        }

        /// <summary>
        /// query the local datastore for saved credentials. 
        /// returns a list of json objects
        /// returns all saved credentials if all arguments are null.
        /// if a combination of arguments is passed will return the saved credentials that match all. 
        /// </summary>
        public string GetSavedCredentials(string userName, string domain, string site)
        {
            try
            {
                var sharedCreds = ServiceDirector.GetService<ISharedCredentialsComponent>();
                var siteComponent = ServiceDirector.GetService<IClusterSitesComponent>();
                // The handler is given the caller's UPN and email in the request headers, which
                // determines which credentials it lists.
                var credentialsHandler = new ListActionCredentialsWebHandler(_monitorCluster, sharedCreds, siteComponent);
                string listPreIdsRequest = JsonConvert.SerializeObject(new UserAuthJsonRequest
                {
                    headers = new JsonResquestHeaders
                    {
                        user = new UserAuthorization
                        {
                            type = 0,
                            upn = GetCallerUpn(),
                            email = GetCallerUserEmail()
                        }
                    }
                });

                var response = credentialsHandler.HandleRequest(listPreIdsRequest);
                // The items token is re-serialized so it can be read back into typed
                // CredentialsData objects.
                var credsJsonAsString = JsonConvert.SerializeObject(response["items"]);
                if (string.IsNullOrEmpty(credsJsonAsString))
                {
                    // On this path and on the other failure paths, a serialized Result with a
                    // message is returned instead of a list.
                    var result = new Result<string>("No credentials found");
                    return JsonConvert.SerializeObject(result);
                }
                var creds = JsonConvert.DeserializeObject<List<CredentialsData>>(credsJsonAsString);
                if (creds is null)
                {
                    var result = new Result<string>("Failed to get credentials");
                    return JsonConvert.SerializeObject(result);
                }
                // A site filter needs the whole name to match, ignoring case. User name and domain
                // filters match a case-insensitive substring. All set filters must hold together.
                if (!string.IsNullOrEmpty(site))
                {
                    creds = creds.FindAll(c => c.SiteName.Equals(site, StringComparison.InvariantCultureIgnoreCase));
                }

                if (!string.IsNullOrEmpty(userName))
                {
                    creds = creds.FindAll(c => c.UserName.IndexOf(userName, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }

                if (!string.IsNullOrEmpty(domain))
                {
                    creds = creds.FindAll(c => c.UserDomain.IndexOf(domain, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }

                return JsonConvert.SerializeObject(creds);
            }
            catch (Exception ex)
            {
                var result = new Result<string>("Failed to get credentials, Exception = " + ex.Message);
                return JsonConvert.SerializeObject(result);
            }
        }

        public bool IsAlive()
        {
            // Returns true whenever the call reaches the service at all.
            return true;
        }
    }
}
