/*
 * Builds the options for URI-based action notifications. The endpoint comes from the parameters,
 * or from the session's services map when none is given. The JWT comes from the current session,
 * and the operation, site and message type complete the options. The session provider is taken
 * from ServiceDirector on first use and then kept.
 */
using System;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.SystemMetadata;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class NotificationsOptionsBuilder: INotificationOptionsBuilder<UriNotificationParams>
    {
        /// <summary>
        /// Only the provider is cached. CurrentSession is read again on each call.
        /// </summary>
        Lazy<IZalriVioSessionProvider> _sessionProvider;

        public NotificationsOptionsBuilder()
        {
            // Important: session provider MUST be a Lazy to keep session uptodate
            _sessionProvider = new Lazy<IZalriVioSessionProvider>(() => ServiceDirector.TryGetService<IZalriVioSessionProvider>());
        }

        public string GetNotificationUrl(UriNotificationParams parameters)
        {
            string endpoint = parameters.NotificationUri;
            // A null or empty NotificationUri falls back to the session. If that key is missing,
            // TryGetValue sets the endpoint to null and null is returned.
            if (string.IsNullOrEmpty(endpoint))
            {
                // Get from session by default
                _sessionProvider.Value.CurrentSession.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("ActionApiNotificationService", out endpoint);
            }

            return endpoint;
        }

        public ActionApiNotificatonData CreateNotificationOptions(UriNotificationParams parameters, NotificationMessageTypes notificationType)
        {
            // The JWT is read at build time, so options built after a renewal use whatever session
            // the provider holds then.
            return new ActionApiNotificatonData
            {
                NotificationUrl = GetNotificationUrl(parameters),
                JwtToken = _sessionProvider.Value.CurrentSession.Jwt,
                OperationId = parameters.OperationId, 
                SiteId = parameters.SiteId, 
                MessageType = notificationType.ToString()
            };
        }

        public void RenewNotificationOptions(UriNotificationParams parameters)
        {
            // The parameters are unused. The renewal logs in again with the current session
            // through the session provider.
            _sessionProvider.Value.SimulateLogin(_sessionProvider.Value.CurrentSession);
        }
    }

}
