namespace CalnoRix.Servers
{
    /// <summary>
    /// The icons that a protocol shows for a server's availability (given to sxProtocolBase).
    /// </summary>
    public class sxAvailabilitysIconSet
    {
    }
}
