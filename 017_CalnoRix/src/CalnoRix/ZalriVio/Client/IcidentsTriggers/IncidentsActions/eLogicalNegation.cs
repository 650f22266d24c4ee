/*
 * Two-valued enum, Is and IsNot, for stating a condition positively or negatively.
 */
namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions
{
    public enum eLogicalNegation { Is, IsNot };
}
