using CalnoRix.ZalriVio;

namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns an entity type (a record type, given as the enum or its number) into its name, for
    /// the audit log and the triggers table.
    /// </summary>
    public class EntityTypeTranslator : EnumValTranslator<eEntityType>, IEntityTypeTranslator
    {
        public EntityTypeTranslator(object configuration) : base(configuration)
        {
        }

        public string GetVal(eEntityType entityType)
        {
            return (string)GetVal((object)entityType);
        }
    }
}
