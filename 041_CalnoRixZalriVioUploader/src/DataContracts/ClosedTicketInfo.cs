using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    /// <summary>
    /// One upload ticket that the uploader service has closed.
    /// </summary>
    [DataContract]
    public class ClosedTicketInfo
    {
    }
}
