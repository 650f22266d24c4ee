using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    /// <summary>
    /// One audit entry of a configuration change: the activity, the object it touched and the
    /// changed values.
    /// </summary>
    public class UpdateAuditDetails
    {
        public UpdateAuditDetails(string activity, string objectFolderPath, string objectGuid, string objectName, Dictionary<string, object> details)
        {
            Activity = activity;
            ObjectFolderPath = objectFolderPath;
            ObjectGuid = objectGuid;
            ObjectName = objectName;
            Details = details;
        }

        public string Activity { get; }

        public string ObjectFolderPath { get; }

        public string ObjectGuid { get; }

        public string ObjectName { get; }

        public string ObjectType { get; set; }

        public object Details { get; }
    }
}
