/*
 * Two connectives, And and Or, for joining conditions in incident actions.
 */
namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions
{
    public enum eLogicalConnectives { And, Or };
}
