/*
 * Defines six serializable exception types for distinct failure conditions: a computer that is not
 * in a domain, missing .NET, an agent version mismatch, an aborted client open, a DNS resolution
 * failure and a computer in a different organization. Each type has the usual parameterless,
 * message, message-plus-inner and serialization constructors. Some types add data or build their
 * message: NotInDomainException carries a role number with a readable form, OldVersionException
 * carries the version found, and DifferentOrganizationException may append registration
 * instructions depending on the current user's organization.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using CalnoRix;
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio
{
    [Serializable]
    public class NotInDomainException : Exception
    {

        /// <summary>
        /// Only the int constructor sets this, so the other constructors leave it at 0, which
        /// sDomainRole reports as "Standalone Workstation".
        /// </summary>
        public int DomainRole { get; set; }

        public string sDomainRole
        {
            get
            {
                // Only roles 0 and 2 have text; any other value, for example 1, gives an empty
                // string.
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
        public NotInDomainException()
        { }

        public NotInDomainException(int iDomainRole)
        {
            DomainRole = iDomainRole;
        }

        public NotInDomainException(string message) : base(message) { }
        public NotInDomainException(string message, Exception inner) : base(message, inner) { }
        protected NotInDomainException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }


    [Serializable]
    public class NoDotNetException : Exception
    {

        public NoDotNetException()
        { }
        public NoDotNetException(string message) : base(message) { }
        public NoDotNetException(string message, Exception inner) : base(message, inner) { }
        protected NoDotNetException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class OldVersionException : Exception
    {
        /// <summary>
        /// Only the two constructors that take a Version set this; the others leave it null.
        /// </summary>
        public Version VersionFound { get; set; }

        public OldVersionException()
        { }
        public OldVersionException(string message) : base(message) { }
        public OldVersionException(string message, Exception inner) : base(message, inner) { }
        protected OldVersionException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
        /// <summary>
        /// The message puts the found version and Utils.Version on separate CRLF-terminated lines,
        /// so both values appear in the text shown to the user.
        /// </summary>
        public OldVersionException(Version oVersion) : base(string.Format("Agent version does not match this running version of ZalriVio.\r\nVersion found {0}\r\nRunning version {1}", oVersion, Utils.Version))
        {
            VersionFound = oVersion;
        }
        /// <summary>
        /// The caller's message is used unchanged here, with no version details added, though
        /// VersionFound is still recorded.
        /// </summary>
        public OldVersionException(string Message, Version oVersion) : base(Message)
        {
            VersionFound = oVersion;
        }
    }

    [Serializable]
    public class ClientOpenAbortedException : Exception
    {
        public ClientOpenAbortedException()
        { }
        public ClientOpenAbortedException(string message) : base(message) { }
        public ClientOpenAbortedException(string message, Exception inner) : base(message, inner) { }
        protected ClientOpenAbortedException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class DnsResolveException : Exception
    {
        public DnsResolveException()
        { }
        public DnsResolveException(string message) : base(message) { }
        public DnsResolveException(string message, Exception inner) : base(message, inner) { }
        protected DnsResolveException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
        /// <summary>
        /// The message is built by GetErrorWithIPs rather than passed straight to the base
        /// constructor.
        /// </summary>
        public DnsResolveException(string message, string serverName) : base(GetErrorWithIPs(message, serverName)) { }
        private static string GetErrorWithIPs(string message, string serverName)
        {
            StringBuilder sMsg = new StringBuilder();
            // AppendLine adds Environment.NewLine, so the resulting message always ends with a
            // line terminator.
            sMsg.AppendLine(message);
            return sMsg.ToString();
        }
    }

    [Serializable]
    public class DifferentOrganizationException : Exception
    {
        public DifferentOrganizationException()
        { }
        /// <summary>
        /// Both message constructors run the text through GetOrganizationMessage; the serialization
        /// constructor keeps the stored message as is.
        /// </summary>
        public DifferentOrganizationException(string message) : base(GetOrganizationMessage(message)) { }
        public DifferentOrganizationException(string message, Exception inner) : base(GetOrganizationMessage(message), inner) { }
        protected DifferentOrganizationException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }

        private static string GetOrganizationMessage(string msg)
        {
            // Any exception while reading paUserInfo.Current falls back to the plain message, so
            // building this exception cannot fail at this step.
            try
            {
                // When the current user's OrgId equals Guid.Empty, the registration instructions
                // are appended after a blank line; otherwise msg is returned unchanged.
                if (paUserInfo.Current.OrgId == Guid.Empty)
                {
                    return string.Format("{0}\r\n\r\nLooks like somebody in your environment has already started using ZalriVio and added this computer to a ZalriVio Organization.\r\nIn order to manage this computer, you will need to register with ZalriVio. Please click the file menu button in the left top corner,\r\nselect Register Now and follow the instructions to create your user account.", msg);
                }

                return msg;
            }
            catch (Exception)
            { return msg; }
        }
    }

}
