/*
 * Reply to the no-computers reason request; it adds no members, so it carries only what
 * BaseResponse defines.
 */
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class NoComputersReasonResponse : BaseResponse
    {
        #region CTOR
        public NoComputersReasonResponse() : base()
        {
        }
        #endregion
    }
}
