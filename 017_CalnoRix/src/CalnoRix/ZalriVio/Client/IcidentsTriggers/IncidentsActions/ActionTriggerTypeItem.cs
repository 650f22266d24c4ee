/*
 * Wraps an incident task type so it can be shown as a choice in a list, with ToString supplying
 * the label the user sees.
 */
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions
{
    public class ActionTriggerTypeItem
    {
        private eIncidentTaskType _actionType;

        public ActionTriggerTypeItem(eIncidentTaskType type)
        {
            ActionType = type;
            
        }

        public eIncidentTaskType ActionType { get { return _actionType; } set { _actionType = value; } }
        
        /// <summary>
        /// Maps each supported task type to its display label, and any type not listed in the
        /// switch yields an empty string. The string.Format calls take no arguments, so they return
        /// their text unchanged.
        /// </summary>
        public override string ToString()
        {
            switch (ActionType)
            {
                case eIncidentTaskType.Email:
                    return string.Format("Send an e-mail alert");
                case eIncidentTaskType.SendPushNotification:
                    return string.Format("Send a mobile push notification");
                case eIncidentTaskType.RecordSnapshot:
                    return string.Format("Record a snapshot");
                case eIncidentTaskType.DumpToDisk:
                    return string.Format("Dump view/s to disk");
                case eIncidentTaskType.EventLogEntry:
                    return "Record an event in the Application Log";
                case eIncidentTaskType.AudibleAlerts:
                    return "Play a sound alert in the console";
                case eIncidentTaskType.SendSMTP:
                    return "Send an e-mail alert using a local SMTP server";
                case eIncidentTaskType.RunAction:
	                return "Run an action";
                case eIncidentTaskType.WebHook:
	                return "Send a RESTful API request";
            }
            return string.Empty;
        }
    }
}
