/*
 * Plain serializable request and response messages for checking LDAP credentials and for
 * translating a user principal name into domain and account details. An LDAP login handler can
 * build a failed response with FailWith, and the caller then turns any failure into an exception
 * with EnsureSuccess. A name translation response has no success flag of its own: its success is
 * derived from ErrorCode being zero, and FromError builds the failed form with matching text.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Security;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership
{
    [DataContract]
    public class LDAPLoginRequest
    {
        [DataMember]
        public string RequestId { get; set; }
        [DataMember]
        public string DomainDnsName { get; set; }
        [DataMember]
        public string DomainNetbiosName { get; set; }
        [DataMember]
        public string User { get; set; }
        [DataMember]
        public PasswordString Password { get; set; }
    }

    [DataContract]
    public class LDAPLoginResponse
    {
        [DataMember]
        public bool Valid { get; set; }
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public string Error { get; set; }
        [DataMember]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Sets the code and message and clears Success, but leaves Valid alone. It returns the
        /// same instance, so a handler can finish with a single return statement.
        /// </summary>
        public LDAPLoginResponse FailWith(ValidateCredentialsErrorCode code, string message)
        {
            this.ErrorCode = (int)code;
            this.Error = message;
            this.Success = false;
            return this;
        }

        /// <summary>
        /// Does nothing when Success is true; otherwise it always throws.
        /// </summary>
        public void EnsureSuccess()
        {
            if(!this.Success)
            {
                // A nonzero code that is a defined ValidateCredentialsErrorCode value raises the
                // typed exception. A zero or undefined code falls through to a plain Exception.
                // For example, Success false with ErrorCode 0 and Error null throws with the
                // fallback text.
                if(this.ErrorCode != default(int) && Enum.IsDefined(typeof(ValidateCredentialsErrorCode), ErrorCode))
                    throw new ValidateCredentialsException((ValidateCredentialsErrorCode)ErrorCode, this.Error);
                    
                throw new Exception(this.Error ?? "Unknown failure to perform LDAP login");
            }
        }
    }

    [DataContract]
    public class TranslateNameRequest
    {
        [DataMember]
        public string RequestId { get; set; }
        /// <summary>
        /// User principle name to be translated.
        /// </summary>
        [DataMember]
        public string Upn { get; set; }
    }

    [DataContract]
    public class TranslateNameResponse
    {
        public const int ERROR_BAD_FORMAT = 1;

        public TranslateNameResponse()
        {
        }

        /// <summary>
        /// This is not a DataMember, so the receiver recomputes it from the deserialized ErrorCode.
        /// A code of 0 means success.
        /// </summary>
        public bool Success
        {
            get
            {
                return ErrorCode == default(int);
            }
        }

        /// <summary>
        /// Error code.
        /// </summary>
        [DataMember]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Error text describing this failure.
        /// </summary>
        [DataMember]
        public string ErrorText { get; set; }

        [DataMember]
        public UserPrincipleInfo[] Principles { set; get; }

        /// <summary>
        /// Principles is left null on a failed response.
        /// </summary>
        public static TranslateNameResponse FromError(int code)
        {
            return new TranslateNameResponse
            {
                ErrorCode = code,
                ErrorText = EvalErrorText(code)
            };
        }

        /// <summary>
        /// Only ERROR_BAD_FORMAT (1) has specific text; any other code gets the fallback string.
        /// </summary>
        private static string EvalErrorText(int code)
        {
            switch(code)
            {
                case ERROR_BAD_FORMAT:
                    return "Bad upn format";
            }
            return "Uknown";
        }
    }

    [DataContract]
    public class UserPrincipleInfo
    {
        [DataMember]
        public string Upn { get; set; }
        [DataMember]
        public string DomainDNS { get; set; }
        [DataMember]
        public string DomainNetbios { get; set; }
        [DataMember]
        public string SamAccountName { get; set; }
        [DataMember]
        public string SiteId { get; set; }
    }
}
