/*
 * Extends the activity info with uploader fields and a set of string constants: activity names,
 * message-property keys and fault reasons. IsLogAppenderKey accepts any key equal to one of these
 * constants. As a result, values stored with SetData under such a key are copied into the log
 * context by ActivityLogger.Log.
 */
using System.Reflection;


namespace CalnoRix.Core.WebServices.Logger
{
    public class UploaderActivityLoggerInfo : ActivityLoggerInfo
    {
        string _ticket_id;
        /// <summary>
        /// A non-nullable enum, so it is always logged, even at its default value when never set.
        /// </summary>
        eChainType _chain_type;
        string _monitor_id;
        public string ticket_id { get { return _ticket_id; } set { _ticket_id = value; } }
        public eChainType chain_type { get { return _chain_type; } set { _chain_type = value; } }
        public string monitor_id { get { return _monitor_id; } set { _monitor_id = value; } }

        /// <summary>
        /// Being public string constants, these names are also accepted as message-property keys by
        /// IsLogAppenderKey.
        /// </summary>
        public const string Const_CreateTicket = "Create Ticket";
        public const string Const_CreateOrgTicket = "Create Org Ticket";
        public const string Const_UploadFile = "Upload File";
        public const string Const_CloseTicket = "Close Ticket";
        public const string Const_PerformOrgOperation = "Perform Org Operation";
        public const string Const_GetNodeTickets = "Get Node Tickets";
        public const string Const_ResumeOrgTicket = "Resume Org Ticket";
        public const string Const_ResumeUploader = "Resume Uploader";
        public const string Const_FailedUploadFragment = "Failed Upload Fragment";

        /// <summary>
        /// Keys that callers can pass to SetData. Some match property names, for example ticket_id,
        /// so a message value under that key replaces the property's value in the logged context.
        /// </summary>
        public const string Const_TicketId = "ticket_id";
        public const string Const_ChainId = "chain_id";
        public const string Const_TotalBytes = "total_bytes";
        public const string Const_Region = "region";
        public const string Const_TicketOrderNumber = "ticket_order_number";
        public const string Const_TicketStartTime = "ticket_start_time";
        public const string Const_TicketEndTime = "ticket_end_time";
        public const string Const_NumberOfFiles = "number_of_files";
        public const string Const_ETLTriggerRaised = "etl_trigger_raised";
        public const string Const_FileName = "file_name";
        public const string Const_S3Path = "s3_path";
        public const string Const_FileSize = "file_size";
        public const string Const_NumberOfTickets = "number_of_tickets";
        public const string Const_NumberOfMonitors = "number_of_monitors";
        public const string Const_NumberOfMonitorsConnectedToCluster = "number_of_monitors_connected_to_cluster";
        public const string Const_NumberOfMonitorsInTicket = "number_of_monitors_in_ticket";
        public const string Const_NumberOfTicketsBeingUploaded = "number_of_tickets_being_uploaded";
        public const string Const_WaitTime = "wait_time";
        public const string Const_IsPartialData = "is_partial_data";
        public const string Const_Established = "established";
        public const string Const_GapFromPrevChain = "gap_from_prev_chain";
        public const string Const_ChainFaultReason = "chain_fault_reason";

        /// <summary>
        /// These reason strings are public string constants too, so IsLogAppenderKey accepts them
        /// as keys as well. For example, a message property named Operational would be copied into
        /// the log.
        /// </summary>
        public const string DB_version_mistmach = "DB version mismatch";
        public const string Session_token = "Session token";
        public const string Master_possession = "Master_ship possession";
        public const string Time_skew = "Time_skew";
        public const string Ticket_old = "Ticket too old";
        public const string Ticket_exist = "Ticket already created";
        public const string Ticket_not_exist = "Ticket does not exist";
        public const string Ticket_timeframe = "Validate Time_frame (monitor ticket)";
        public const string Order_mismatch = "Ticket-chain order mismatch";
        public const string Snapshot_missing = "Missing snapshot data on first chain ticket";
        public const string Chain_Closed = "Chain already closed";
        public const string Chain_corrupted = "Chain corrupted";
        public const string Total_bytes_mistmach = "Total bytes vs Received bytes";
        public const string Operational = "Operational";


        /// <summary>
        /// Rebuilds the constant list by reflection on each call and compares with case-sensitive
        /// string equality. The type is fixed, so constants declared only in a further subclass are
        /// not matched. Example: "total_bytes" matches Const_TotalBytes and returns true, while
        /// "Total_Bytes" returns false.
        /// </summary>
        public override bool IsLogAppenderKey(string key)
        {
            foreach (string k in typeof(UploaderActivityLoggerInfo).GetAllPublicConstantValues<string>())
            {
                if (k == key)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
