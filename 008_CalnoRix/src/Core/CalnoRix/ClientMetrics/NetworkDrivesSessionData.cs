/*
 * Describes one mapped network drive in a user session: owner, drive letter, session, server, path
 * and capacity figures. Each property passes straight through to its private field with no checks.
 * BuildUniqueId derives a key from letter, session and server, and ToString formats the drive for
 * logs.
 */
using System.Text;

namespace CalnoRix.Core.CalnoRix.ClientMetrics
{
    public class NetworkDrivesSessionData
    {
        private string USERNAME;
        private string DOMAIN;
        private string DRIVELETTER;
        private int SESSIONID;
        private string FILESYSTEMLOCATION;
        private long TOTALCAPACITY;
        private long FREECAPACITY;
        /// <summary>
        /// Stored as supplied; it is never worked out from FreeCapacity and TotalCapacity, so the
        /// three values may disagree.
        /// </summary>
        private double FREECAPACITYPERCENTAGE;
        private string UNIQUEDRIVENAME;
        private string SERVERNAME;

        public NetworkDrivesSessionData()
        {
        }

        public string UserName
        {
            get { return USERNAME; }
            set { USERNAME = value; }
        }

        public string Domain
        {
            get { return DOMAIN; }
            set { DOMAIN = value; }
        }

        public string DriveLetter
        {
            get { return DRIVELETTER; }
            set { DRIVELETTER = value; }
        }

        public int SessionId
        {
            get { return SESSIONID; }
            set { SESSIONID = value; }
        }

        public string FileSystemLocation
        {
            get { return FILESYSTEMLOCATION; }
            set { FILESYSTEMLOCATION = value; }
        }

        public long TotalCapacity
        {
            get { return TOTALCAPACITY; }
            set { TOTALCAPACITY = value; }
        }

        public long FreeCapacity
        {
            get { return FREECAPACITY; }
            set { FREECAPACITY = value; }
        }

        public double FreeCapacityPercentage
        {
            get { return FREECAPACITYPERCENTAGE; }
            set { FREECAPACITYPERCENTAGE = value; }
        }

        public string UniqueDriveName
        {
            get { return UNIQUEDRIVENAME; }
            set { UNIQUEDRIVENAME = value; }
        }
        public string ServerName
        {
            get { return SERVERNAME; }
            set { SERVERNAME = value; }
        }

        /// <summary>
        /// Returns the key and does not assign UniqueDriveName; the caller decides whether to store
        /// it there. A null argument throws NullReferenceException.
        /// </summary>
        public static string BuildUniqueId(NetworkDrivesSessionData NetworkDrives)
        {
            // DriveLetter "Z:", SessionId 2 and ServerName "srv01" give "Z:_2_srv01"; a null
            // letter or server leaves that segment empty.
            return string.Format("{0}_{1}_{2}",
                NetworkDrives.DriveLetter,
                NetworkDrives.SessionId,
                NetworkDrives.ServerName);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // The printed label reads "UniqueDriverName", so searches of the output must use that
            // text.
            sb.AppendLine("UniqueDriverName: " + UniqueDriveName);
            sb.AppendLine("DriveLetter: " + DriveLetter);
            sb.AppendLine(string.Format("SessionId: {0}", SessionId));
            sb.AppendLine("ServerName: " + ServerName);
            sb.AppendLine("FileSystemLocation: " + FileSystemLocation);
            // Capacities print as raw long values; no unit conversion is applied.
            sb.AppendLine(string.Format("TotalCapacity: {0}", TotalCapacity));
            sb.AppendLine(string.Format("FreeCapacity: {0}", FreeCapacity));
            sb.AppendLine(string.Format("FreeCapacityPercentage: {0}", FreeCapacityPercentage));

            return sb.ToString();
        }
    }
}
