/*
 * Stores the metadata of an instruction as a record in the "Instructions" table. The constructor
 * opens the record under the instruction's ID through BaseAccessor, then FromInstruction copies
 * the instruction's metadata into the inherited data. CreateTableSchema separately lays out the
 * table's columns, starting with a hidden ObjectGuid key. Both methods share the Prop constants,
 * so renaming a constant changes the column name and the stored property key together. The schema
 * lists more columns than FromInstruction fills: EventHandlerName, InParamCount, OutParamCount,
 * outProps and HasCreds get no value in this class.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class InstructionsAccessor : BaseAccessor
    {
        /// <summary>
        /// Used both as the schema's table name and as the table passed to the base constructor.
        /// The stored records and the schema line up only while both go through this one constant.
        /// </summary>
        public const string TableName = "Instructions";

        #region Properties names

        /// <summary>
        /// FromInstruction and CreateTableSchema in this class never reference PropID; the
        /// instruction's ID reaches the record through the base constructor instead.
        /// </summary>
        public const string PropID = "ID";
        public const string PropRegDisplayName = "RegDisplayName";
        public const string PropAllowedEntities = "AllowedEntities";
        public const string PropAllowedEntityTypes = "AllowedEntityTypes";
        public const string PropAtomicEntity = "AtomicEntity";
        public const string PropExecutionContext = "ExecutionContext";
        public const string PropEncrypteData = "EncrypteData";
        public const string PropTitle = "Title";
        public const string PropDescription = "Description";
        public const string PropDefaultTimeoutInSec = "DefaultTimeoutInSec";
        public const string PropBrowsable = "Browsable";
        public const string PropCategory = "Category";
        public const string PropSecurityCategory = "SecurityCategory";
        public const string PropIsAuditable = "IsAuditable";
        public const string PropIsEvaluatable = "IsEvaluatable";
        public const string PropIsPersistentConnection = "IsPersistentConnection";
        public const string PropIsSBA = "IsSBA";
        public const string PropRunAllRecordsInOneAction = "RunAllRecordsInOneAction";
        public const string PropMaxSelectedRows = "MaxSelectedRows";
        public const string PropIsShouldAudit = "IsShouldAudit";
        public const string PropAuditingActionName = "AuditingActionName";
        public const string PropSecurityActionType = "SecurityActionType";
        public const string PropAEHName = "EventHandlerName";
        public const string PropInParamCount = "InParamCount";
        public const string PropOutParamCount = "OutParamCount";
        public const string PropHasCreds = "HasCreds";

        #endregion

        /// <summary>
        /// Copies 21 values in order, all but one read from i.InstructionInfo. Every write goes
        /// through AddOrUpdateProperty on the data object the caller supplies, so the method builds
        /// no record of its own. If i or i.InstructionInfo is null, the first property read throws
        /// NullReferenceException.
        /// </summary>
        public static void FromInstruction(ZalriVioRecordData data, Instruction i)
        {
            data.AddOrUpdateProperty(PropRegDisplayName, i.InstructionInfo.RegDisplayName);
            data.AddOrUpdateProperty(PropAllowedEntities, i.InstructionInfo.AllowedEntities);
            // AllowedEntityTypes is the one value taken from the instruction itself rather than
            // from InstructionInfo, and it is stored as ToString() text. Its schema column is
            // appended with only a name, while AllowedEntities and AtomicEntity are passed as they
            // are and typed eEntityType in the schema.
            data.AddOrUpdateProperty(PropAllowedEntityTypes, i.AllowedEntityTypes.ToString());
            data.AddOrUpdateProperty(PropAtomicEntity, i.InstructionInfo.AtomicEntity);
            data.AddOrUpdateProperty(PropExecutionContext, i.InstructionInfo.ExecutionContext);
            data.AddOrUpdateProperty(PropEncrypteData, i.InstructionInfo.EncrypteData);
            data.AddOrUpdateProperty(PropTitle, i.InstructionInfo.Title);
            data.AddOrUpdateProperty(PropDescription, i.InstructionInfo.Description);
            data.AddOrUpdateProperty(PropDefaultTimeoutInSec, i.InstructionInfo.DefaultTimeoutInSec);
            data.AddOrUpdateProperty(PropBrowsable, i.InstructionInfo.Browsable);
            data.AddOrUpdateProperty(PropCategory, i.InstructionInfo.Category);
            data.AddOrUpdateProperty(PropSecurityCategory, i.InstructionInfo.SecurityCategory);
            data.AddOrUpdateProperty(PropIsAuditable, i.InstructionInfo.IsAuditable);
            data.AddOrUpdateProperty(PropIsEvaluatable, i.InstructionInfo.IsEvaluatable);
            data.AddOrUpdateProperty(PropIsPersistentConnection, i.InstructionInfo.IsPersistentConnection);
            data.AddOrUpdateProperty(PropIsSBA, i.InstructionInfo.IsSBA);
            data.AddOrUpdateProperty(PropRunAllRecordsInOneAction, i.InstructionInfo.RunAllRecordsInOneAction);
            data.AddOrUpdateProperty(PropMaxSelectedRows, i.InstructionInfo.MaxSelectedRows);
            data.AddOrUpdateProperty(PropIsShouldAudit, i.InstructionInfo.IsShouldAudit);
            data.AddOrUpdateProperty(PropAuditingActionName, i.InstructionInfo.AuditingActionName);
            // SecurityActionType is written last here, but in CreateTableSchema its column sits
            // right after SecurityCategory. Column order and write order are independent.
            data.AddOrUpdateProperty(PropSecurityActionType, i.InstructionInfo.SecurityActionType);
        }

        /// <summary>
        /// Returns the builder itself rather than a finished table, and the columns appear in the
        /// order of the AppendField calls. Some calls give a CLR type (bool, int, the enums) and
        /// others give only a name.
        /// </summary>
        public static ZalriVioTableBuilder CreateTableSchema()
        {
            // The object initializer sets TableName before any field is appended, so every column
            // belongs to the Instructions table.
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = TableName
            };
            // Column for Record KEY name on DB (This is an hidden column)
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);

            // Append all the columns of the table
            tableBuilder.AppendField(PropRegDisplayName)
                .AppendField(PropAllowedEntities, typeof(eEntityType))
                .AppendField(PropAllowedEntityTypes)
                .AppendField(PropAtomicEntity, typeof(eEntityType))
                .AppendField(PropExecutionContext, typeof(eActionExecutionContext))
                .AppendField(PropEncrypteData, typeof(bool))
                .AppendField(PropTitle)
                .AppendField(PropDescription)
                .AppendField(PropDefaultTimeoutInSec, typeof(int))
                .AppendField(PropBrowsable, typeof(bool))
                .AppendField(PropCategory)
                .AppendField(PropSecurityCategory)
                .AppendField(PropSecurityActionType, typeof(SecurityActionType))
                .AppendField(PropIsAuditable, typeof(bool))
                .AppendField(PropIsEvaluatable, typeof(bool))
                .AppendField(PropIsPersistentConnection, typeof(bool))
                .AppendField(PropIsSBA, typeof(bool))
                .AppendField(PropRunAllRecordsInOneAction, typeof(bool))
                .AppendField(PropMaxSelectedRows, typeof(int))
                .AppendField(PropIsShouldAudit, typeof(bool))
                .AppendField(PropAuditingActionName)
                .AppendField(PropAEHName)
                .AppendField(PropInParamCount, typeof(int))
                .AppendField(PropOutParamCount, typeof(int))
                .AppendField("outProps", typeof(string))
                .AppendField(PropHasCreds, typeof(bool));

            return tableBuilder;
        }

        /// <summary>
        /// C# runs the base constructor before this body, so the base has already set data up for
        /// the Instructions table and i.ID when FromInstruction runs. A null i throws
        /// NullReferenceException while the base arguments are evaluated.
        /// </summary>
        public InstructionsAccessor(Instruction i, IRecordsDB recordsDb) : base(TableName, i.ID, recordsDb)
        {
            // Fills only the 21 instruction properties. The remaining schema columns are left
            // unset by this constructor.
            FromInstruction(data, i);
        }
    }
}
