/*
 * Holds one controller's reported details as a plain mutable record: identity, DNS name, state, OS
 * version, registered desktop count, licensing grace state and two optional timestamps. Every
 * property reads and writes its own backing field with no checks, so each value is exactly what
 * was last assigned.
 */
using System;

namespace XenDesktopAccessor.DataUnits
{
    public class ControllerData
    {
        public Guid UUID
        {
            get => uuid;
            set => uuid = value;
        }

        public string DNSName
        {
            get => dnsName;
            set => dnsName = value;
        }

        public ControllerState State
        {
            get => state;
            set => state = value;
        }

        public string OSVersion
        {
            get => osVersion;
            set => osVersion = value;
        }

        public int DesktopsRegistered
        {
            get => desktopsRegistered;
            set => desktopsRegistered = value;
        }

        public LicensingGraceState LicensingGraceState
        {
            get => licensingGraceState;
            set => licensingGraceState = value;
        }

        /// <summary>
        /// Nullable, so a controller with no recorded start time can carry null rather than a
        /// placeholder DateTime; the same holds for LastActivityTime.
        /// </summary>
        public DateTime? LastStartTime
        {
            get => lastStartTime;
            set => lastStartTime = value;
        }

        public DateTime? LastActivityTime
        {
            get => lastActivityTime;
            set => lastActivityTime = value;
        }

        private Guid uuid;
        private string dnsName;

        private ControllerState state;
        private string osVersion;

        private int desktopsRegistered;
        private LicensingGraceState licensingGraceState;

        private DateTime? lastStartTime;
        private DateTime? lastActivityTime;
    }
}
