using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// Typed view over one row of the "Actions" table of the activity store: an action of the
    /// actions API, from its request to its result and the notices sent about it.
    /// </summary>
    public class ActionAccessor : BaseAccessor
    {
        public const string TableName = "Actions";

        public const string PropOperationId = "OperationId";
        public const string PropRequestId = "RequestId";
        public const string PropUpdateTime = "UpdateTime";
        public const string PropSubjectId = "SubjectId";
        public const string PropSubjectDescriptive = "SubjectDescriptive";
        public const string PropIsAdvanced = "IsAdvanced";
        public const string PropRecordId = "RecordId";
        public const string PropStarted = "Started";
        public const string PropRecordDescriptive = "RecordDescriptive";
        public const string PropNodeId = "NodeObjectGuid";
        public const string PropRequestingMonitor = "RequestingMonitor";
        public const string PropInvokeError = "InvokeError";
        public const string PropLocation = "Location";
        public const string PropActionResult = "ActionResult";
        public const string PropActionStatus = "ActionStatus";
        public const string PropMessage = "Message";
        public const string PropSource = "Source";
        public const string PropOutput = "Output";
        public const string PropNotificationError = "NotificationError";
        public const string PropNotificationErrorCount = "NotificationErrorCount";

        public ActionAccessor(paRecord record) : base(record) { }

        public ActionAccessor(string id, IRecordsDB recordsDb) : base(TableName, id, recordsDb) { }

        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = TableName
            };
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);
            tableBuilder.AppendField(PropOperationId)
                .AppendField(PropRequestId)
                .AppendField(PropUpdateTime, typeof(DateTime))
                .AppendField(PropSubjectId)
                .AppendField(PropSubjectDescriptive)
                .AppendField(PropIsAdvanced, typeof(bool))
                .AppendField(PropRecordId)
                .AppendField(PropStarted, typeof(bool))
                .AppendField(PropRecordDescriptive)
                .AppendField(PropNodeId)
                .AppendField(PropRequestingMonitor)
                .AppendField(PropInvokeError)
                .AppendField(PropLocation)
                .AppendField(PropActionResult, typeof(eActionResult))
                .AppendField(PropActionStatus, typeof(eActionState))
                .AppendField(PropMessage)
                .AppendField(PropSource)
                .AppendField(PropOutput)
                .AppendField(PropNotificationError)
                .AppendField(PropNotificationErrorCount, typeof(int));
            return tableBuilder;
        }

        public string OperationId { get => Get<string>(PropOperationId); set => Set(PropOperationId, value); }

        public string RequestId { get => Get<string>(PropRequestId); set => Set(PropRequestId, value); }

        public DateTime UpdateTime { get => Get<DateTime>(PropUpdateTime); set => Set(PropUpdateTime, value); }

        public string SubjectId { get => Get<string>(PropSubjectId); set => Set(PropSubjectId, value); }

        public string SubjectDescriptive { get => Get<string>(PropSubjectDescriptive); set => Set(PropSubjectDescriptive, value); }

        public bool IsAdvanced { get => Get<bool>(PropIsAdvanced); set => Set(PropIsAdvanced, value); }

        public string RecordId { get => Get<string>(PropRecordId); set => Set(PropRecordId, value); }

        public bool Started { get => Get<bool>(PropStarted); set => Set(PropStarted, value); }

        public string RecordDescriptive { get => Get<string>(PropRecordDescriptive); set => Set(PropRecordDescriptive, value); }

        public string NodeId { get => Get<string>(PropNodeId); set => Set(PropNodeId, value); }

        public string RequestingMonitor { get => Get<string>(PropRequestingMonitor); set => Set(PropRequestingMonitor, value); }

        public string InvokeError { get => Get<string>(PropInvokeError); set => Set(PropInvokeError, value); }

        public string Location { get => Get<string>(PropLocation); set => Set(PropLocation, value); }

        public eActionResult ActionResult { get => Get<eActionResult>(PropActionResult); set => Set(PropActionResult, value); }

        public eActionState ActionStatus { get => Get<eActionState>(PropActionStatus); set => Set(PropActionStatus, value); }

        public string Message { get => Get<string>(PropMessage); set => Set(PropMessage, value); }

        public string Source { get => Get<string>(PropSource); set => Set(PropSource, value); }

        public IActionOutputResult Output { get => Get<IActionOutputResult>(PropOutput); set => Set(PropOutput, value); }

        public string NotificationError { get => Get<string>(PropNotificationError); set => Set(PropNotificationError, value); }

        public int NotificationErrorCount { get => Get<int>(PropNotificationErrorCount); set => Set(PropNotificationErrorCount, value); }

        private T Get<T>(string prop)
        {
            return record.Properties[prop].GetProeprtyData<T>();
        }

        private void Set(string prop, object value)
        {
            data.AddOrUpdateProperty(prop, value);
        }
    }
}
