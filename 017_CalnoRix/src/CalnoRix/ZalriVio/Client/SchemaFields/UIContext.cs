/*
 * UI contexts where schema fields appear; ColumnSelection is zero.
 */
namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public enum UIContext
    {
        ColumnSelection,
        ScriptBasedActions,
        FilterEditor
    }
}
