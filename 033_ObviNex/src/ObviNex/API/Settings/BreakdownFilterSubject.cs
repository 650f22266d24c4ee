/*
 * Names what a breakdown filter applies to; zero means unknown.
 */
namespace ObviNex.API.Settings
{
    public enum BreakdownFilterSubject
    {
        Unknown = 0,

        DeliveryGroups
    }
}
