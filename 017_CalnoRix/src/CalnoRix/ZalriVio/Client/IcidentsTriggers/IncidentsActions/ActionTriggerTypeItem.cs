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
        /// Gives the text shown for each action type; a type not listed here gets an empty string,
        /// so a new task type needs its own case.
        /// </summary>
        public override string ToString()
        {
            switch (ActionType)
            {
                case eIncidentTaskType.Email:
                    return string.Format("Send an e-mail alert");
                case eIncidentTaskType.CloudNotification:
                    return string.Format("Send a mobile push notification");
                case eIncidentTaskType.RecordSnapshot:
                    return string.Format("Record a snapshot");
                case eIncidentTaskType.DumpViewsToDisk:
                    return string.Format("Dump view/s to disk");
                case eIncidentTaskType.SendEventToWindowsEventLog:
                    return "Record an event in the Application Log";
                case eIncidentTaskType.PlaySoundInBrowser:
                    return "Play a sound alert in the console";
                case eIncidentTaskType.EmailViaLocalSMTP:
                    return "Send an e-mail alert using a local SMTP server";
                case eIncidentTaskType.ExternalAction:
	                return "Run an action";
                case eIncidentTaskType.InvokeRestApiAction:
	                return "Send a RESTful API request";
            }
            return string.Empty;
        }
    }
}
