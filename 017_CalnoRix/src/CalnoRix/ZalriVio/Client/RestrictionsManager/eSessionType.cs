/*
 * Session kinds; UserSession is the zero default.
 */
namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    public enum eSessionType
    {
        UserSession,
        SystemSession
    }
}
