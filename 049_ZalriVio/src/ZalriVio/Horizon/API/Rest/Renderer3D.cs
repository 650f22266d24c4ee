/*
 * 3D rendering modes: automatic, disabled, hardware, software, or managed by the vSphere client.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum Renderer3D
    {
        AUTOMATIC,
        DISABLED,
        HARDWARE,
        MANAGE_BY_VSPHERE_CLIENT,
        SOFTWARE,
    }
}
