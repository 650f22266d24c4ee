/*
 * Carries the same controller fields as a plain record, plus a string Key so the object can be
 * handled through IKeyedDef. All properties pass straight through to backing fields without
 * checks, and nothing here derives the key from the other values.
 */
using System;
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor.DataUnits
{
    public class InertControllerDefinition : IKeyedDef
    {
        public string Key
        {
            get => key;
            set => key = value;
        }

        /// <summary>
        /// Kept apart from Key: setting Uuid does not change Key, and setting Key does not change
        /// Uuid.
        /// </summary>
        public Guid Uuid
        {
            get => uuid;
            set => uuid = value;
        }

        public string DnsName
        {
            get => dnsName;
            set => dnsName = value;
        }

        public ControllerState State
        {
            get => stateValue;
            set => stateValue = value;
        }

        public string OsVersion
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

        /// <summary>
        /// Returns the stored Key unchanged, so it is null until Key is assigned, and two
        /// definitions with equal Key values return the same result here even if their Uuid values
        /// differ.
        /// </summary>
        public string FetchKey()
        {
            return Key;
        }

        private string key;

        private Guid uuid;
        private string dnsName;
        private ControllerState stateValue;
        private string osVersion;
        private int desktopsRegistered;
        private LicensingGraceState licensingGraceState;
        private DateTime? lastStartTime;
        private DateTime? lastActivityTime;
    }
}
