/*
 * Builds email subjects and bodies by filling placeholder values from failure data or script
 * output into a stored template, then sends them through a cloud HTTP sending service, a local
 * SMTP queue, or both. SendEmails and SendEmailsForFailure render the template through
 * CreateSubjectAndBodyFromTemplate, then hand the text to the cloud and SMTP senders. The cloud
 * senders share one lazily created HttpClient whose default headers (Jwt, Version, OrgId,
 * RequestId) stay on the client between requests. Before each post, the cached JWT is brought back
 * in line with the session's current token. Private-cloud sessions skip HTTP and pass a direct
 * request to the session provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Diagnostics;

using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;
using log4net;
using System.Threading.Tasks;
using System.Net.Http.Headers;

using CalnoRix.ZalriVio.BL;
using CalnoRix.ZalriVio.Client.Jwt;
using CalnoRix.ZalriVio.Incidents;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Store;
using PrivateCloudContracts = CalnoRix.ZalriVio.Client.Communication.PrivateCloudCommunication.Contracts;
using CalnoRix.Common.Logs;
using System.Net;
using System.Web;
using ZalriVio.Common.Service.OrganizationManager;
using System.Reflection;
using CalnoRix.Services;
using CalnoRix.Common.EmailTypes;
using CalnoRix.ZalriVio.Client.LocalSMTP;
using LibUserManagement.DataContracts.User;
using CalnoRix.Core.Parameters;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class EmailManager
    {
		/// <summary>
		/// One logger shared by all instances, named after the declaring type.
		/// </summary>
		private static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		/// Supplies the current session: JWT metadata, organization id and the private-cloud flag.
		/// </summary>
		private IZalriVioSessionProvider _sessionProvider = null;
		/// <summary>
		/// SMTP queue; both SMTP senders return early when it is null.
		/// </summary>
		private ILocalSMTPProvider _smtpManager = null;
		/// <summary>
		/// Created by Init or on the first cloud send; headers added to it persist across later
		/// posts.
		/// </summary>
		private HttpClient _client;
		/// <summary>
		/// Captured from the session in CreateClient; its JwtToken is overwritten when the session
		/// token changes.
		/// </summary>
		private JwtMeta _jwtMeta = null;
		/// <summary>
		/// Base placeholder map; each params dictionary starts as a copy, so per-call keys override
		/// these entries.
		/// </summary>
		private Dictionary<string, string> _valueToDecriptionMapping;
		


		private const string JWT = "Jwt";
		private const string ORG_ID = "OrgId";
		private const string VERSION = "Version";
		private const string REQUEST_ID = "RequestId";
		/// <summary>
		/// Cached after the first successful lookup so the session is not queried again.
		/// </summary>
		private string _organizationId = null;


        public EmailManager()
        {
		    _logger.Debug("EmailManager() CTOR");
            // The field initializer is null, so at construction this branch always fetches the
            // provider.
            if (_sessionProvider == null)
            {
                _sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
            }

			// Metadata mappings are loaded first, then counter mappings are merged into the same
			// dictionary.
			_valueToDecriptionMapping = AlertsFactory.BuildMetaDataTypeValueMapper();
			_valueToDecriptionMapping.AddMany(AlertsFactory.BuildCountersTypeValueMapper());
			
            if (_smtpManager == null)
            {
                _smtpManager = LocalSMTPManager.LocalSMTPProvider;
            }
        }
		
        /// <summary>
        /// Activity name attached to every EmailSendingFailure stats event.
        /// </summary>
        private string EmailManagerActivity => "EmailManagerActivity";
		




		/// <summary>
		/// Can be called repeatedly; a client is only built while none exists.
		/// </summary>
		public void Init()
		{
			_logger.Debug("EmailManager.Init() ==> ENTER");
			if (_client == null)
			{
				_client = CreateClient();
			}
			// A null client is only logged here; both cloud senders try CreateClient again before
			// giving up.
			if (_client == null)
			{
				_logger.Error("EmailManager.Init() ==>  could not create _client,  cloud mails might not be sent!");
			}
		}


		/// <summary>
		/// Returns null when the session's JWT URL is empty, and callers treat that as unable to
		/// send. The proxy comes from the web services controller for that URL. Passing true makes
		/// the client dispose the handler.
		/// </summary>
		private HttpClient CreateClient()
		{
			HttpClient client = null;
			_jwtMeta = _sessionProvider.CurrentSession.SessionContext.JWTMeta;
			if (!string.IsNullOrEmpty(_jwtMeta.Url))
			{
				_logger.Debug($"EmailManager.CreateClient() ==> jwtMeta.Url = {_jwtMeta.Url}");
				_jwtMeta = _sessionProvider.CurrentSession.SessionContext.JWTMeta;
				Uri serviceUri = new Uri(_jwtMeta.Url);
				WebProxy proxy = ((IWebServicesController)WebServicesController.Controller).GetProxy(serviceUri);
				client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true }, true);
				// The token is set once here; later token changes are applied by
				// ReassignClientHeaderWithSessionToken.
				client.DefaultRequestHeaders.Add(JWT, _jwtMeta.JwtToken);
				Version version = AppVersionInfo.Version;
				if (version != null)
				{
					client.DefaultRequestHeaders.Add(VERSION, version.ToString());
				}
			}
			// Runs even when no client was built, so the token state is logged in both cases.
			LogDefaultRequestHeaderTokenIfExists("EmailManager.CreateClient()");
			return client;
		}

		
		/// <summary>
		/// Generates a fresh request id for the cloud path. Cloud and SMTP are checked
		/// independently, so both can fire for one incident. Any exception is logged and swallowed.
		/// </summary>
		public void SendEmailsForFailure( Incident incident, SBAErrorData sbaErrorData, EmailRecipents recipients, string scriptText, bool doesScriptExist )
		{
			_logger.Debug($"SendEmailsForFailure ==> ENTER sbaErrorData.TargetName={sbaErrorData?.TargetName}");

            try
			{
				string  requestId = Guid.NewGuid().ToString();
				TemplateRenderer template;
				TemplateRenderer body;				
                CreateSubjectAndBodyForFailure(sbaErrorData, out template, out body, false);
                string message = body.Render();
				message = EmailUtils.UpdateMsgBodySpaces(message);
				string subject = template.Render();				

				if (recipients.hasCloudEmails)
				{
                    // When the script no longer exists, "DELETED_ACTION" takes the script name's
                    // place. On the cloud path this yields the attachment name
                    // "DELETED_ACTION.txt".
                    SendCloudEmailWithNoOutput(incident, subject, message, doesScriptExist ? sbaErrorData.ScriptAction : "DELETED_ACTION", scriptText, requestId);
                }
				
				if (recipients.hasSMTP)
				{
					SendSmtpEmailWithoutOutPut(incident, subject, message, doesScriptExist ? sbaErrorData.ScriptAction : "DELETED_ACTION", scriptText);
				}
				
				_logger.Debug($"SendEmailsForFailure ==> DONE  sbaErrorData.TargetName={sbaErrorData?.TargetName}");
			}
			catch (Exception ex)
			{
				_logger.Error($"function=SendEmailsForFailure errorMessage={ex.Message} stackTrace={ex.StackTrace} sbaErrorData.TargetName={sbaErrorData?.TargetName}");
			}

		}
		
        /// <summary>
        /// Copies the base mapping and overrides ten keys from sbaErrorData. A null sbaErrorData
        /// throws here, and SendEmailsForFailure catches it.
        /// </summary>
        private void CreateSubjectAndBodyForFailure(SBAErrorData sbaErrorData, out TemplateRenderer subject, out TemplateRenderer body, bool splitByNewline = false)
        {
			_logger.Debug($"CreateSubjectAndBodyForFailure ==> ENTER  sbaErrorData.TargetName={sbaErrorData?.TargetName}");
			
			var params2Values = new Dictionary<string, string>(_valueToDecriptionMapping)
            {
                ["$(lastmodifier)"] = sbaErrorData.LastModifiedBy,
                ["$(username)"] = sbaErrorData.Credentials,
                ["$(executingcomputerrole)"] = sbaErrorData.TargetType,
                ["$(compname)"] = sbaErrorData.TargetName,
                ["$(object)"] = sbaErrorData.Object,
                ["$(triggername)"] = sbaErrorData.Trigger,
                ["$(scriptname)"] = sbaErrorData.ScriptAction,
                ["$(resourcetype)"] = sbaErrorData.AssignedTo,
                ["$(executioncontext)"] = sbaErrorData.ExecutionContext,
                ["$(aaerrormsg)"] = sbaErrorData.Error
            };
			
			// The failure email always uses this fixed template, unlike script output, which
			// carries its own TemplateId.
			string templateIdToUse = "17155AFE-2F46-4775-B11B-EBC333279243";
			CreateSubjectAndBodyFromTemplate(templateIdToUse, params2Values, out subject, out body, splitByNewline);
		}
		#region     ====== SendCloudEmailWithNoOutput can be  used by calling SendEmailsForFailure() ===========
		/// <summary>
		/// Type is set to 2 and the script text is serialized into Paramaters as the attachment.
		/// Recipients are the FailureEmail member ids resolved to addresses, with empty entries
		/// dropped. Failures are logged, not rethrown.
		/// </summary>
		private void SendOnPremisesCloudEmailWithNoOutput( Incident incident, string subject, string message, string scriptName, string scriptText )
		{
			_logger.Debug($"SendOnPremisesCloudEmailWithNoOutput:  subject= [{subject}]");
			
			try
			{			
				string parameters = JsonConvert.SerializeObject( new AAFollowUpParams(subject.ToString(), message, scriptText, scriptName + ".txt"));
				List<string> emails = GetEmailAddressesByIDs(GetEMailsIds( incident.Trigger, eIncidentTaskType.FailureEmail)).Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries).ToList();
				
				ExpertActionAddedRequest emialReq = new ExpertActionAddedRequest
				{
					Type = 2,
					Emails = emails,
					Paramaters = parameters,
					Subject = subject,
					Message = message
				};

				_logger.Debug($"SendOnPremisesCloudEmailWithNoOutput   attempt to invoke   session.SendDirectEMail(req)");
				
				// The "as" cast yields null for any other provider type; the resulting exception
				// is caught below.
				PrivateCloudSessionProvider session = ServiceDirector.GetService<IZalriVioSessionProvider>() as PrivateCloudSessionProvider;
				session.SendDirectEMail(emialReq);
			}
			catch(Exception ex)
			{
				_logger.Error($"SendOnPremisesCloudEmailWithNoOutput FAILED:  {ex}");
			}
		}
		#endregion  ====== SendCloudEmailWithNoOutput =====


		#region     ==== SendCloudEmail =======

		/// <summary>
		/// Has no try/catch, so rendering or sending errors propagate to the caller. The cloud path
		/// gets the space-adjusted body, while the SMTP path gets the raw rendered body.
		/// </summary>
		public void SendEmails(SBAoutput output)
		{
			CreateSubjectAndBodyFromOutput(output, out TemplateRenderer template, out TemplateRenderer body, false);
			string subject = template.Render();
			string message = body.Render();
			string messageToSend = EmailUtils.UpdateMsgBodySpaces(message);
			if (output.ShouldSendCloud)
			{
				// Runs before SMTP and rewrites output's recipient fields in place. When it
				// reaches that point, SendSmtpEmail sees the filtered To and CC lists.
				SendCloudEmail(output, subject, messageToSend);
			}
			if (output.ShouldSendSmtp)
			{
				SendSmtpEmail(output, subject, message);
			}
		}
		
		/// <summary>
		/// Posts synchronously: LogHttpClientPostResult reads the task's Result, so this returns
		/// only after the service answers. A faulted task throws from that read.
		/// </summary>
		public void SendCloudEmail(SBAoutput output, string subject, string message)
		{
			_logger.Debug($"SendCloudEmail ==> ENTER   subject = {subject}");
			
			string requestId;
			{
				Guid tmp = Guid.NewGuid();
				requestId = tmp.ToString();
			}

			if (_client == null)
			{
				_logger.Error($"SendCloudEmail: _client == null,  ===> CreateClient();");
				_client = CreateClient();
			}
			if (_client == null)
			{
                string message_ = $"SendCloudEmail: Cannot  send email since  _client == null";
                _logger.Error(message_);
                StatsController.GetController()?.ReportEvent("EmailSendingFailure", EmailManagerActivity, $"{message_}, requestId={requestId}");
                return;
			}
			
			_logger.Debug($"SendCloudEmail: attempting to send mail.");

            // Emails holds member ids and becomes addresses. To and CC are reduced to organization
            // members.
            output.Emails = GetEmailAddressesByIDs(output.Emails);
            output.SmtpCC = GetAllowedEmailAddresses(output.SmtpCC);
            output.SmtpTo = GetAllowedEmailAddresses(output.SmtpTo);		
			
			
			string session_getsShared = null, clientHeaderToken = null;
			LogClientDefaultRequestHeaderToken( ref session_getsShared, ref clientHeaderToken );
			// Two checks: the session token against the cached token, and the session token
			// against the header. Example: session "B", cached "A", header "A" makes both true,
			// and the header is replaced with "B".
			bool isDifferentClientHeaderToken = (string.Compare(session_getsShared, _jwtMeta.JwtToken) != 0);
			bool isDifferentClientHeaderToken2 = (string.Compare(session_getsShared, clientHeaderToken) != 0);
			
			if (isDifferentClientHeaderToken2)
            {
                LogIsDifferentClientHeaderToken("SendCloudEmail", session_getsShared, clientHeaderToken);
            }
			
			if (isDifferentClientHeaderToken || isDifferentClientHeaderToken2)
			{
				ReassignClientHeaderWithSessionToken("SendCloudEmail", session_getsShared);
			}
            UpdateDefaultRequestHeaderOrgId();
			AddRequestIdToClientHeader(requestId);
			// The body is JSON-serialized but labeled text/html.
			StringContent contentO = new StringContent(JsonConvert.SerializeObject(new SendingServiceObject(output.Emails, subject, message, output.Attachment, output.AttachmentName)), Encoding.UTF8, "text/html");
			
            // The endpoint is the JWT metadata URL with "/v1/SendEmail" appended.
            Task<HttpResponseMessage> t = _client.PostAsync(_jwtMeta.Url + "/v1/SendEmail", contentO);
			LogHttpClientPostResult("SendCloudEmail", t, requestId);
		}


		/// <summary>
		/// Adds OrgId once, and later calls return at the first check. If the id cannot be
		/// resolved, the header is left out and the lookup is retried on the next send.
		/// </summary>
		private void UpdateDefaultRequestHeaderOrgId()
		{
			if (_client.DefaultRequestHeaders.Contains(ORG_ID))
			{
				return;
			}

			if (string.IsNullOrEmpty(_organizationId))
			{
				// The null-conditional chain leaves the id null when any part of the session is
				// missing.
				_organizationId = _sessionProvider.CurrentSession?.OrganizationContext?.Organization?.OrganizationId.ToString();
			}

			if (!string.IsNullOrEmpty(_organizationId))
			{
				_client.DefaultRequestHeaders.Add(ORG_ID, _organizationId);
			}
		}


		/// <summary>
		/// Returns the first Jwt header value. defaultToken is returned when headers is null or
		/// yields no values.
		/// </summary>
		private string GetDefaultRequestHeaderTokenOrNewString(HttpRequestHeaders headers, string defaultToken)
		{
			IEnumerable<string> tokens = headers?.GetValues(JWT);
			if (tokens != null)
			{
				foreach (var token in tokens)
				{
					return token;
				}
			}

			return defaultToken;
		}


		/// <summary>
		/// Private-cloud sessions are diverted before any HTTP work, and sendMailRequestId is not
		/// used on that path. Otherwise it follows SendCloudEmail, but takes recipients from
		/// FailureEmail trigger actions and attaches scriptText as scriptName + ".txt".
		/// </summary>
		public void SendCloudEmailWithNoOutput( Incident incident, string subject, string message, string scriptName, string scriptText, string sendMailRequestId)
		{
			_logger.Debug($"SendCloudEmailWithNoOutput ==> ENTER   subject = {subject}   isCOP = {_sessionProvider.CurrentSession.IsPrivateCloud}");
			
			if (_sessionProvider.CurrentSession.IsPrivateCloud)
			{
				SendOnPremisesCloudEmailWithNoOutput(incident, subject, message, scriptName, scriptText);
				return;
			}
			
			if (_client == null)
			{
				_logger.Error($"SendCloudEmailWithNoOutput: _client == null, attempting to create");
				_client = CreateClient();
			}
			
			if (_client == null)
			{
                string message_ = $"SendCloudEmailWithNoOutput: Cannot  send email since  _client == null";
                _logger.Error(message_);
                StatsController.GetController()?.ReportEvent("EmailSendingFailure", EmailManagerActivity, $"{message_}, requestId={sendMailRequestId}");
                return;
            }
			
			string session_getsShared = null, clientHeaderToken = null;
			LogClientDefaultRequestHeaderToken( ref session_getsShared, ref clientHeaderToken );
			
			bool isDifferentClientHeaderToken = (string.Compare(session_getsShared, _jwtMeta.JwtToken) != 0);
			bool isDifferentClientHeaderToken2 = (string.Compare(session_getsShared, clientHeaderToken) != 0);
			
			if (isDifferentClientHeaderToken2)
            {
                LogIsDifferentClientHeaderToken("SendCloudEmailWithNoOutput", session_getsShared, clientHeaderToken);
            }
			
			if (isDifferentClientHeaderToken || isDifferentClientHeaderToken2)
			{
				ReassignClientHeaderWithSessionToken("SendCloudEmailWithNoOutput", session_getsShared);
			}
			
			// Recipients come from the trigger's FailureEmail "EmailTo" ids, resolved to member
			// addresses.
			StringContent content = new StringContent(JsonConvert.SerializeObject(new SendingServiceObject(GetEmailAddressesByIDs(GetEMailsIds( incident.Trigger, eIncidentTaskType.FailureEmail)), subject, message, scriptText, scriptName + ".txt")), Encoding.UTF8, "text/html");

			UpdateDefaultRequestHeaderOrgId();
			AddRequestIdToClientHeader(sendMailRequestId);
			Task<HttpResponseMessage> t = _client.PostAsync(_jwtMeta.Url + "/v1/SendEmail", content);
			LogHttpClientPostResult("SendCloudEmailWithNoOutput", t, sendMailRequestId);
		}


		/// <summary>
		/// Replaces any previous RequestId so each post carries only its own id. An empty id leaves
		/// the earlier header in place.
		/// </summary>
		private void AddRequestIdToClientHeader(string requestId)
		{
			if (!string.IsNullOrEmpty(requestId))
			{
				if (_client.DefaultRequestHeaders.Contains(REQUEST_ID))
				{
					// Removal first is required, because Add on an existing header appends a
					// second value.
					bool removed = _client.DefaultRequestHeaders.Remove(REQUEST_ID);
				}

				_client.DefaultRequestHeaders.Add(REQUEST_ID, requestId);
			}
		}
		
		/// <summary>
		/// Blocks on t.Result to read the status. An OK reply with an empty token is still reported
		/// as a possible failure. Example: 401 sets "FAILED: Unauthorized(InvalidTokenError)",
		/// which is then wrapped into "Sending service returned status=Unauthorized, message=...,
		/// requestId=..." for the log and stats.
		/// </summary>
		private void LogHttpClientPostResult(string prefixToErrorMsg, Task<HttpResponseMessage> t, string requestId)
		{
			IStatsController statsController = StatsController.GetController();
			string _message = string.Empty;
			
			if (t != null)
			{
				switch (t.Result.StatusCode)
				{
					case HttpStatusCode.OK:
						if (!string.IsNullOrEmpty(this._jwtMeta.JwtToken))
						{
							_logger.Debug($"{prefixToErrorMsg} ==> OK");
						}
						else
						{
							_message = $"{prefixToErrorMsg} ==> MIGHT HAVE FAILED: the token is NULL OR EMPTY, requestId={requestId}";
							_logger.Error(_message);
							statsController?.ReportEvent("EmailSendingFailure", EmailManagerActivity, _message);
						}
						break;
					case HttpStatusCode.Unauthorized:
						_message = $"FAILED: Unauthorized(InvalidTokenError)";
						break;
					case HttpStatusCode.InternalServerError:
						_message = $"FAILED: InternalServerError";
						break;
					default:
						_message = $"Unknown issue: HttpStatusCode == {t.Result.StatusCode}";
						break;
				}

				// OK was handled inside the switch, so only non-OK statuses are reported here.
				if (t.Result.StatusCode != HttpStatusCode.OK)
				{
					_message = $"Sending service returned status={t.Result.StatusCode}, message={_message}, requestId={requestId}";
					_logger.Error($"{prefixToErrorMsg} ==> {_message}");
					statsController?.ReportEvent("EmailSendingFailure", EmailManagerActivity, _message);
				}
			}
			else
			{
				_message = $"Sending service didn't return result, message={prefixToErrorMsg} ==> t == NULL, , requestId={requestId}";
				_logger.Error($"LogHttpClientPostResult: {_message}");
				statsController?.ReportEvent("EmailSendingFailure", EmailManagerActivity, _message);
			}
		}
		
		/// <summary>
		/// Updates both the cached metadata and the header, so the next comparison sees them equal.
		/// </summary>
		private void ReassignClientHeaderWithSessionToken(string prefixToErrorMsg,  string session_getsShared)
		{
			_jwtMeta.JwtToken = session_getsShared;
			// Removed before adding, since Add would otherwise keep the old token as an extra
			// value.
			_client.DefaultRequestHeaders.Remove(JWT);
			_client.DefaultRequestHeaders.Add(JWT, _jwtMeta.JwtToken);
			_logger.Debug($"{prefixToErrorMsg} ===> _jwtMeta.JwtToken  reassigned to _client.DefaultRequestHeaders");
		}
		
		
		
		/// <summary>
		/// Only the prefix is logged; the two token arguments are not written out.
		/// </summary>
		private static void LogIsDifferentClientHeaderToken(string prefixToErrorMsg, string session_getsShared, string clientHeaderToken)
		{
		    _logger.Debug($"{prefixToErrorMsg} ===> isDifferentClientHeaderToken is DIFFERENT !");
		}

		/// <summary>
		/// Logs nothing. It fills both refs: the session's current token, and the client's Jwt
		/// header, which falls back to that same session token.
		/// </summary>
		private void  LogClientDefaultRequestHeaderToken( ref string session_getsShared, ref string clientHeaderToken )
		{
		    session_getsShared = _sessionProvider.CurrentSession.SessionContext.JWTMeta.JwtToken;
		    clientHeaderToken = GetDefaultRequestHeaderTokenOrNewString( _client.DefaultRequestHeaders, session_getsShared);
		}

		/// <summary>
		/// The catch covers a null _jwtMeta, as when the session had no JWT metadata.
		/// </summary>
		private void LogDefaultRequestHeaderTokenIfExists(string prefixInfoMessage)
		{
			try
			{
				if (!string.IsNullOrEmpty(_jwtMeta.JwtToken))
				{
					_logger.Debug($"{prefixInfoMessage} ==> _jwtMeta.JwtToken EXISTS");
				}
				else
				{
					_logger.Debug($"{prefixInfoMessage} ==> _jwtMeta.JwtToken == NULL OR EMPTY");
				}
			}
			catch
			{
				_logger.Debug($"{prefixInfoMessage} ==> _jwtMeta.JwtToken ==  UNDEFINED");
			}
		}
		


        /// <summary>
        /// Starts a refresh of the organization member cache that the id and address lookups below
        /// rely on.
        /// </summary>
        public void RefreshMembersCache()
		{
			_logger.Debug($"EmailManager: OganizationManager.BeginRefreshCache()");
			OrganizationManagerAdapter.OrganizationManager.BeginRefreshCache();
		}
		#endregion  ==================================================================





		/// <summary>
		/// Maps semicolon-separated member ids to mail addresses, drops unknown ids and leaves a
		/// trailing semicolon. Example: "u1;;u2" with u2 unknown gives "&lt;mail of u1&gt;;". Null
		/// input gives an empty string.
		/// </summary>
		public string GetEmailAddressesByIDs(string emails)
		{
			if (emails == null)
			{
				return string.Empty;
			}
			string[] ids = emails.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();
			foreach (var id in ids)
			{
				UserMonitorInfo user = OrganizationManagerAdapter.OrganizationManager.GetMemberById(id);
				if (user != null)
				{
					sb.Append(user.Mail + ";");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Keeps only addresses that belong to organization members, in their original order, each
		/// followed by ';'. Null input gives an empty string.
		/// </summary>
		public string GetAllowedEmailAddresses(string emails)
		{
			if (emails == null)
			{
				return string.Empty;
			}
			_logger.Debug($"GetAllowedEmailAddresses ==> ENTER evaluating the following email addresses: {emails}");
			
			string[] addresses = emails.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();
			foreach (var addr in addresses)
			{
				if (OrganizationManagerAdapter.OrganizationManager.IsOrganizationMemberEmailAddress(addr))
				{
					sb.Append(addr + ";");
				}
			}
			
			string allowedAddresses = sb.ToString();
			_logger.Debug($"GetAllowedEmailAddresses ==> allowed email addresses: {allowedAddresses}");
			return allowedAddresses;
		}




		/// <summary>
		/// Only queues the action; delivery happens in the SMTP provider. To and CC are taken as
		/// they are on output at this point.
		/// </summary>
		public void SendSmtpEmail(SBAoutput output, string subject, string message)
		{
			_logger.Debug($"SendSmtpEmail ==> ENTER");
			if (_smtpManager == null)
			{
				_logger.Error($"SendSmtpEmail: Cannot  send email since  _smtpManager == null");
				return;
			}
			
			_logger.Debug($"SendSmtpEmail: attempting to send mail (QueueSendTask)");
			AASmtpAction action = new AASmtpAction(null, null){To = output.SmtpTo, CC = output.SmtpCC, Subject = subject, Message = message, Attachment = output.Attachment, AttachmentName = output.AttachmentName};
			_smtpManager.QueueSendTask(action);
		}


		public void SendSmtpEmailWithoutOutPut(Incident incident, string subject, string message, string scriptName, string scriptText)
		{
			_logger.Debug($"SendSmtpEmailWithoutOutPut ==> ENTER subject={subject} Begins.");
			if (_smtpManager == null)
			{
				_logger.Error($"SendSmtpEmailWithoutOutPut: Cannot  send email since  _smtpManager == null");
				return;
			}
			
			_logger.Debug($"SendSmtpEmailWithoutOutPut: attempting to send mail (QueueSendTask)");

			// Uses TriggerEmail actions' "To" values as they stand, without resolving them through
			// GetEmailAddressesByIDs.
			string request_smtpTo = GetEMailsIds(incident.Trigger, eIncidentTaskType.TriggerEmail);

			IncidentSMTPAction action = new AASmtpAction(null, null);

		    action.To = request_smtpTo;
		    action.CC = string.Empty;
		    action.Subject = subject;
		    action.Message = message;
			
		    // Unlike the cloud path, the attachment name gets no ".txt" suffix.
		    action.Attachment = scriptText;
		    action.AttachmentName = scriptName;

			_smtpManager.QueueSendTask(action);
			_logger.Debug($"SendSmtpEmailWithoutOutPut ==> DONE subject={subject}");			
		}





		/// <summary>
		/// Looks up the template by id and builds renderers for subject and body. Placeholders are
		/// replaced using params2Values.
		/// </summary>
		private void CreateSubjectAndBodyFromTemplate(string templateId, Dictionary<string, string> params2Values, out TemplateRenderer subject, out TemplateRenderer body, bool splitByNewline = false)
		{
			TemplateModel template = AlertsFactory.Current.ConsoleEngine.EmailTemplateManager.GetTemplateById(templateId);
			subject = new TemplateRenderer(template.Subject);
			
			// Splits on the literal two-character sequence backslash-n, not on real newlines, then
			// rejoins with AppendLine. Example: "a\nb" becomes "a", newline, "b", newline. Every
			// caller in this class passes false.
			string bodyWithLineBreaks = splitByNewline
              ? template.Body.Split(new[] { @"\n" }, StringSplitOptions.None)
                  .Aggregate(new StringBuilder(), (acc, line) => acc.AppendLine(line))
                  .ToString()
              : template.Body;

			
			body = new TemplateRenderer(bodyWithLineBreaks);
			
			subject.UpdateVariablesInTemplate(params2Values, false/*WithNull*/);
			
			body.UpdateVariablesInTemplate(params2Values, false/*WithNull*/);
			
			// Only non-default templates get a trailing tab and space appended to the body.
			if (!template.IsDefault)
			{
				body.Append("\t ");
			}
		}
		
		
		


		/// <summary>
		/// Copies the base mapping and adds output values, with each timestamp given in both local
		/// time and UTC.
		/// </summary>
		public void CreateSubjectAndBodyFromOutput(SBAoutput output, out TemplateRenderer subject, out TemplateRenderer body, bool splitByNewline = false)
		{
			var params2Values = new Dictionary<string, string>(_valueToDecriptionMapping)
			{
				["$(scriptstarttimestamp)"] = output.StartTime.ToString(),
				["$(scriptstartutctimestamp)"] = output.StartTime.ToUniversalTime().ToString(),
				["$(scriptendtimestamp)"] = output.EndTime.ToString(),
				["$(scriptendutctimestamp)"] = output.EndTime.ToUniversalTime().ToString(),
				["$(scriptname)"] = output.ScriptAction,
				["$(lastmodifier)"] = output.LastModified,
				["$(executioncontext)"] = output.ExecutionContext,
				["$(executingcomputerrole)"] = output.AssignedTo,
				["$(username)"] = output.Credentials,
				["$(exitcode)"] = output.ExitCode,
				["$(triggername)"] = output.TriggerNameForTitle,
				["$(object)"] = output.ObjectName,
				["$(timezone)"] = TimeZone.CurrentTimeZone.StandardName,
				["$(compname)"] = output.TargetName,
				["$(resourcetype)"] = output.TargetType,
				["$(fullmessage)"] = output.Message,
				["$(exitcodeorstatus)"] = output.ExitCodeOrStatus,
				["$(scriptstatus)"] = output.ScriptStatus
			};
			
			CreateSubjectAndBodyFromTemplate(output.TemplateId, params2Values, out subject, out body, splitByNewline);
		}


		



		/// <summary>
		/// Collects recipient values from trigger actions whose type matches targetEmailType.
		/// FailureEmail reads "EmailTo"; any other type reads "To". A null trigger throws on
		/// TriggerActions.
		/// </summary>
		private string GetEMailsIds(IncidentTrigger trigger, eIncidentTaskType targetEmailType)
		{
			_logger.Debug($"GetEMailsIds ENTER trigger.Description={trigger?.Description}   targetEmailType= {targetEmailType}");
			List<string> emails = new List<string>();
			foreach (var triggerAction in trigger.TriggerActions)
			{
				if (triggerAction.TriggerActionType == (int)targetEmailType)
				{
					string tagert = targetEmailType == eIncidentTaskType.FailureEmail ? "EmailTo" : "To";
					TriggerActionProperty prop;
					if (triggerAction.Properties.TryGetValue(tagert, out prop))
					{
						emails.Add(prop.Value);
					}
				}
			}

			// Removes duplicates, so two actions both naming "u1" give "u1;".
			emails = emails.Distinct().ToList();
			
			StringBuilder sb = new StringBuilder();
			foreach (var email in emails)
			{
				sb.Append(email + ";");
			}

			return sb.ToString();
		}
	}
}
