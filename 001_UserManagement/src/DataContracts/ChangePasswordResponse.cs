using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Response to a password change: the constructor of the class whose data contract and
    /// members are declared in the other part.
    /// </summary>
    public partial class ChangePasswordResponse : BaseResponse
    {
        public ChangePasswordResponse():base()
        {
        }
    }
}
