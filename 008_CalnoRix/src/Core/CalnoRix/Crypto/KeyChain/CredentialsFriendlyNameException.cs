using System;
using System.Runtime.Serialization;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Thrown when trying to create or import a credential set with the same friendly name as any previously created/imported.
    /// </summary>
    [Serializable]
    public class CredentialsFriendlyNameException : Exception
    {
        /// <summary>
        /// Public static and not readonly, so any code can replace it; only the parameterless
        /// constructor reads it, and only at construction time.
        /// </summary>
        public static string DefaultMessage = "Another credential set with the same friendly name already exists.\r\n" +
                                              "Please choose another friendly name.";

        /// <summary>
        /// Set by no constructor here and not written by the serialization constructor, so it is
        /// null unless the thrower assigns it.
        /// </summary>
        public string DuplicatedName { get; set; }

        public CredentialsFriendlyNameException()
            : base(DefaultMessage)
        {
        }

        public CredentialsFriendlyNameException(string message)
            : base(message)
        {
        }

        public CredentialsFriendlyNameException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected CredentialsFriendlyNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
