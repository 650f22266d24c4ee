/*
 * Two enums, each numbered from zero in declaration order, so reordering members changes their
 * integer values.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public enum NetworkType 
    {
        STANDARD_NETWORK,

        OPAQUE_NETWORK,

        DISTRUBUTED_VIRTUAL_PORT_GROUP
    };

    public enum Renderer3D
    {
        AUTOMATIC,

        DISABLED,

        HARDWARE,

        MANAGE_BY_VSPHERE_CLIENT,

        SOFTWARE
    };
}
