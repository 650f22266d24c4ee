/*
 * Add outcomes where OK is 0, NullInstance 1 and DuplicateName 2.
 */
namespace paConsole.UI.IncidentTriggers.Templates
{
    public enum TemplateAddREsults
    {
        OK,
        NullInstance,
        DuplicateName
    }
}
