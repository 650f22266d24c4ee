using System.Runtime.Serialization;
using UserManagement.Common;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Response to a password change; carries only the BaseResponse fields.
    /// </summary>
    [DataContract]
    public partial class ChangePasswordResponse : BaseResponse
    {
        public ChangePasswordResponse():base()
        {
        }
    }
}
