/*
 * Maps an Instruction onto a flat record of named properties and describes the matching table
 * columns for the records database. The constructor hands the base accessor the table label and
 * the instruction's ID, then fills the inherited record data through the static FromInstruction.
 * FromInstruction can also be called on any other record data. CreateTableSchema needs no instance
 * and returns a builder whose column names come from the same property-name constants.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Instructions;
    using CalnoRix.ZalriVio.Schema;

    public class InstructionsAccessor : BaseAccessor
    {
        /// <summary>
        /// The base constructor runs before this body, so the base accessor already holds the table
        /// label, ID and records database when the properties are copied in.
        /// </summary>
        public InstructionsAccessor(Instruction i, IRecordsDB recordsDb)
            : base("Instructions", i.ID, recordsDb)
        {
            FromInstruction(this.data, i);
        }

        /// <summary>
        /// Every value except AllowedEntityTypes comes from i.InstructionInfo. AllowedEntityTypes
        /// is read from the instruction itself and stored as its ToString text, matching the schema
        /// column that is declared without a type.
        /// </summary>
        public static void FromInstruction(ZalriVioRecordData data, Instruction i)
        {
            data.AddOrUpdateProperty(PropRegDisplayName, i.InstructionInfo.RegDisplayName);
            // The raw AllowedEntities value is cast to eEntityType so the stored value has the
            // enum type the schema declares for this column; AtomicEntity below gets the same
            // cast.
            data.AddOrUpdateProperty(PropAllowedEntities, (eEntityType)i.InstructionInfo.AllowedEntities);
            data.AddOrUpdateProperty(PropAllowedEntityTypes, i.AllowedEntityTypes.ToString());
            data.AddOrUpdateProperty(PropAtomicEntity, (eEntityType)i.InstructionInfo.AtomicEntity);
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
            data.AddOrUpdateProperty(PropSecurityActionType, i.InstructionInfo.SecurityActionType);
        }

        /// <summary>
        /// The column types given here are the ones the table declares, so they must agree with the
        /// values FromInstruction stores. The typed columns are listed in a different order than
        /// FromInstruction writes them.
        /// </summary>
        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder builder = new ZalriVioTableBuilder();

            builder.TableName = TableName;
            // ObjectGuid is the only column given the SchemaRole.Key role in this schema.
            builder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key)
                   .AppendField(PropRegDisplayName)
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

            return builder;
        }
    }
}
