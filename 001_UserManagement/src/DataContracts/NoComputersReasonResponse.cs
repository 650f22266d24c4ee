using System.Runtime.Serialization;
using UserManagement.Computers;
using UserManagement.Common;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Response explaining why no computers are listed; only BaseResponse fields.
    /// </summary>
    [DataContract]
    public class NoComputersReasonResponse : BaseResponse
    {
        public NoComputersReasonResponse()
            : base()
        {

        }
    }
}
