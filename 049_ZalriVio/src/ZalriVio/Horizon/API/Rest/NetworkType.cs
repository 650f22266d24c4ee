/*
 * Three network kinds: standard, opaque, and a virtual port group kind.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum NetworkType
    {
        STANDARD_NETWORK,
        OPAQUE_NETWORK,
        DISTRUBUTED_VIRTUAL_PORT_GROUP,
    }
}
