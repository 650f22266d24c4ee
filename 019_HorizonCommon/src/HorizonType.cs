/*
 * Names the kinds of record modelled; HorizonSession reports Session.
 */
namespace HorizonCommon
{
    public enum HorizonType
    {
        Computer,
        ConnectionServer,
        Pod,
        Pool,
        Session,
        Application,
        Farm,
        Uag,
        UagNic
    }
}
