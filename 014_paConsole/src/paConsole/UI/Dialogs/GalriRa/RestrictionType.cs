/*
 * Restriction kinds where None is 0 and so the default value.
 */
namespace paConsole.UI.Dialogs.GalriRa
{
    public enum RestrictionType
    {
        None,
        LimitRestriction,
        ScheduleRestriction
    }
}
