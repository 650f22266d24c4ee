// Stands in for System.Management's options, status codes and exception: what the library sets
// and reads. The options are kept but change nothing, as the repository has no timeouts or accounts.
using System;
using System.Security;

namespace System.Management
{
    public enum ManagementStatus
    {
        NotFound = -2147217406,
        AccessDenied = -2147217405,
        InvalidNamespace = -2147217394,
        InvalidClass = -2147217392,
        InitializationFailure = -2147217388,
        InvalidQuery = -2147217385,
        InvalidMethod = -2147217362,
        LocalCredentials = -2147217308,
    }

    public enum AuthenticationLevel { Default = 0, None = 1, Connect = 2, Call = 3, Packet = 4, PacketIntegrity = 5, PacketPrivacy = 6, Unchanged = -1 }

    public enum ImpersonationLevel { Default = 0, Anonymous = 1, Identify = 2, Impersonate = 3, Delegate = 4 }

    public class ManagementException : SystemException
    {
        internal ManagementException(ManagementStatus errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ManagementStatus ErrorCode { get; }
    }

    public abstract class ManagementOptions
    {
        public TimeSpan Timeout { get; set; } = TimeSpan.MaxValue;
    }

    public class ConnectionOptions : ManagementOptions
    {
        public string Username { get; set; }
        public SecureString SecurePassword { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public ImpersonationLevel Impersonation { get; set; }
    }

    public class EnumerationOptions : ManagementOptions
    {
        public bool Rewindable { get; set; } = true;
    }

    public class ObjectGetOptions : ManagementOptions
    {
    }

    public class InvokeMethodOptions : ManagementOptions
    {
    }

    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public virtual string QueryString { get; set; }
    }

    public class WqlObjectQuery : ObjectQuery
    {
        public WqlObjectQuery(string query) : base(query)
        {
        }
    }

    public class SelectQuery : WqlObjectQuery
    {
        public SelectQuery(string query) : base(query)
        {
        }
    }

    /// <summary>
    /// Converts a CIM datetime (yyyyMMddHHmmss.ffffff+UUU, the offset in minutes) to local time.
    /// </summary>
    public static class ManagementDateTimeConverter
    {
        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25)
                throw new ArgumentOutOfRangeException(nameof(dmtfDate));
            var utc = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
            var offset = int.Parse(dmtfDate.Substring(22)) * (dmtfDate[21] == '-' ? -1 : 1);
            return utc.AddMinutes(-offset).ToLocalTime();
        }
    }
}
