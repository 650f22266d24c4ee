/*
 * Turns a run-action request and its instruction into a CreateActionRequest, wrapped in a
 * ConvertRequestResult. ConvertRequest builds the subjects, the query, the node ids and the
 * request context, which holds the user, correlation and notification details, from the request
 * and its headers. When the instruction has an action event handler and the request carries user
 * input, the input is stored as JSON. If the handler's signature also names a credentials
 * parameter, that entry is mapped through GetActionCreds. A failure while mapping credentials
 * returns a result holding only CredsKeyNotFound.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Records.Graph;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
	public class ActionRequestConverter : IRequestConverter<RunActionRequest, CreateActionRequest>
	{
		/// <summary>
		/// Built with the preset resolver and two null arguments, and called only when the request
		/// carries a query.
		/// </summary>
		protected readonly QueryJsonConverter _jsonQueryConvertor;
		private readonly ICredentialExtractor _credentialsExtractor;
		private readonly string _localNodeSiteId;
		private readonly IIndependentSitesHelper _independentSitesHelper;

		public ActionRequestConverter(IPresetResolver presetResolver, ICredentialExtractor credentialsExtractor, string localNodeSiteId, IIndependentSitesHelper independentSitesHelper)
		{
			this._jsonQueryConvertor = new QueryJsonConverter(presetResolver, null, null);
			// Only the credentials extractor is checked for null; a null sites helper just makes
			// GetSiteId return an empty string.
			this._credentialsExtractor = credentialsExtractor ?? throw new ArgumentNullException(nameof(credentialsExtractor));
			this._localNodeSiteId = localNodeSiteId;
			this._independentSitesHelper = independentSitesHelper;
		}

		public ConvertRequestResult<CreateActionRequest> ConvertRequest(RunActionRequest req, Instruction inst) 
		{
			// Distinct drops repeated record ids, and every subject gets the first node id or
			// null; for example, records [a, a, b] with NodeIds [n1, n2] give subjects a and b,
			// both on n1.
			CreateActionRequest createReq = new CreateActionRequest()
			{
				Subjects = req.records?.Distinct().Select(id => new EntityInstanceId()
					{TableName = req.table, Id = id, NodeId = req.NodeIds?.FirstOrDefault()}).ToArray(),
				QueryParams = req.query != null ? _jsonQueryConvertor.Map(req) : null,
				NodeIds = req.NodeIds,
				RequestParams = new ActionRequestContext()
				{
					AllowRecursion = req.allowRecursion,
					InstructionId = req.inst,

					User = PrincipleContext.FromRequestHeaders(req.headers),
					CorrelationInfo = new ActionRequestCorrelationInfo()
					{
                        RequestId = req.headers.requestId,
						OperationId = req.operationId,
                        Username = req.headers.username,
					},
					NotificationParams = new UriNotificationParams()
					{
						NotificationUri = req.notificationCallback,
						OperationId = req.operationId,
						SiteId = GetSiteId()
					},
					ForceExecution = req.forceExecution,
					Source = "Solve"
				},
			};

			// Without an event handler or user input, InParamJson and Credentials stay unset.
			var eventHandler = inst.GetActionEventHandler();
			if (eventHandler != null 
			    && req.userInput != null)
			{
				var userInput = Newtonsoft.Json.Linq.JToken.FromObject(req.userInput);

				var crendParamInfo = eventHandler.GetSignature(req.inst).Crednetials;
				if (crendParamInfo != null)
				{
					// A missing credentials key yields null, which GetActionCreds passes through
					// as null credentials.
					CredentialDescriptor creds = userInput[crendParamInfo.Name]?.ToObject<CredentialDescriptor>();
                    try
                    {
                        createReq.RequestParams.Credentials = GetActionCreds(creds);
                    }
                    catch
					{
                        // Any exception from building the credentials ends the conversion with
                        // this error code and no ActionRequest.
                        return new ConvertRequestResult<CreateActionRequest> { ErrorCode = ActionsAPIErrorCode.CredsKeyNotFound };
                    }
                }

				// Set whether or not a credentials parameter was found.
				createReq.RequestParams.InParamJson = userInput.ToString();
			}

			return new ConvertRequestResult<CreateActionRequest> { ActionRequest = createReq, InstructionName = inst.Title };
		}

		private string GetSiteId()
		{
			// Returns the local node's site id only when a helper exists and reports independent
			// site mode.
			return _independentSitesHelper?.IsIndependentSiteMode == true ? _localNodeSiteId : string.Empty;
		}

		private ActionCredentialsInfo GetActionCreds(CredentialDescriptor clientCredentailDescriptor)
		{
			if (clientCredentailDescriptor == null)
				return null;

			var credsInfo = new ActionCredentialsInfo();
			// Saved credentials carry only their KeyId; otherwise the password string, domain and
			// user are copied instead.
			credsInfo.SavedCreds = clientCredentailDescriptor.saved;
			if (clientCredentailDescriptor.saved)
				credsInfo.KeyId = clientCredentailDescriptor.keyId;
			else 
			{
				var pass = _credentialsExtractor.GetPasswordString(clientCredentailDescriptor);
				credsInfo.Cyper = pass.ToString();
				credsInfo.Domain = clientCredentailDescriptor.domain;
				credsInfo.User = clientCredentailDescriptor.user;
			}

			return credsInfo;
		}
	}
}
