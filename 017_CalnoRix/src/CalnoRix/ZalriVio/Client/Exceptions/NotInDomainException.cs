using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Exceptions
{
    /// <summary>
    /// Carries the numeric domain role so a caller can say why the machine counts as outside a
    /// domain.
    /// </summary>
    [Serializable]
    public class NotInDomainException : Exception
    {
        /// <summary>
        /// NotInDomainException constructor
        /// </summary>
        public NotInDomainException()
            : base()
        {
        }

        /// <summary>
        /// NotInDomainException constructor
        /// </summary>
        /// <param name="iDomainRole"></param>
        public NotInDomainException(int iDomainRole)
            : base()
        {
            // Only the role-taking constructor sets DomainRole; the others leave it at 0, which
            // sDomainRole reads as a standalone workstation.
            DomainRole = iDomainRole;
        }

        /// <summary>
        /// NotInDomainException constructor
        /// </summary>
        /// <param name="message"></param>
        public NotInDomainException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// NotInDomainException constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public NotInDomainException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// NotInDomainException constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NotInDomainException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// DomainRole
        /// </summary>
        public int DomainRole { get; set; }

        /// <summary>
        /// sDomainRole
        /// </summary>
        public string sDomainRole
        {
            get
            {
                // Only roles 0 and 2 have a label; any other role, including 1 and 3, yields an
                // empty string.
                switch (DomainRole)
                {
                    case 0:
                        return "Standalone Workstation";
                    case 2:
                        return "Standalone Server";
                    default:
                        return "";
                }

            }
        }
    }
}
