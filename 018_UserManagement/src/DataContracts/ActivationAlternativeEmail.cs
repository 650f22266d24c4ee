/*
 * Holds a new email address, a resend flag and a password as a data contract; because the class
 * carries DataContract, only the three properties marked DataMember are serialized, not their
 * private backing fields.
 */
#region Using
using cuAttributes;
using System.Runtime.Serialization;

#endregion

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ActivationAlternativeEmail
    {
        [DataMember()]
        [EmailAttribute()]
        public string NewEmail
        {
            get
            {
                return _newEmail;
            }
            set
            {
                _newEmail = value;
            }
        }
        private string _newEmail;

        [DataMember()]
        public bool ResendLink
        {
            get
            {
                return _resendLink;
            }
            set
            {
                _resendLink = value;
            }
        }
        private bool _resendLink;

        [DataMember()]
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }
        private string _password;
    }
}
