using System;

namespace CalnoRix.Security
{
    /// <summary>
    /// Credentials that could not be validated. DomainNotFountError marks a failure because the
    /// domain could not be found (what local users produce); LocalUserCredentials marks
    /// credentials of a local user, which cannot be validated against a domain.
    /// </summary>
    public class CredentialValidationException : Exception
    {
        public CredentialValidationException(string message)
            : base(message)
        {
        }

        public bool DomainNotFountError { get; set; }

        public bool LocalUserCredentials { get; set; }
    }
}
