using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Read-only view over one process record; every property reads a named field of the wrapped
    /// record.
    /// </summary>
    public class paProcessRecordData : RecordData
    {
        #region Ctor.

        public paProcessRecordData(paProcessRecord record)
            : base(record)
        {
        }

        #endregion

        #region Properties

        public string sName
        {
            get { return GetStringProperty("sName"); }
        }

        public int iPID
        {
            get { return GetPropertyValue<Int32>("iPID"); }
        }

        public int iSessionID
        {
            get { return GetPropertyValue<Int32>("iSessionID"); }
        }

        public string sServerName
        {
            get { return GetStringProperty("sServerName"); }
        }

        /// <summary>
        /// The account the process runs as, "DOMAIN\user".
        /// </summary>
        public string sAccount
        {
            get { return GetStringProperty("sAccount"); }
        }

        public string sAccountSid
        {
            get { return GetStringProperty("sAccountSid"); }
        }

        /// <summary>
        /// The user part of the account (all of it when it names no domain).
        /// </summary>
        public string sUserName
        {
            get
            {
                var account = sAccount ?? string.Empty;
                var separator = account.IndexOf('\\');
                return separator < 0 ? account : account.Substring(separator + 1);
            }
        }

        /// <summary>
        /// The domain part of the account; empty when it names no domain.
        /// </summary>
        public string sUserDomain
        {
            get
            {
                var account = sAccount ?? string.Empty;
                var separator = account.IndexOf('\\');
                return separator < 0 ? string.Empty : account.Substring(0, separator);
            }
        }

        public string sEXEName
        {
            get { return GetStringProperty("sEXEName"); }
        }

        public string sEXEVersion
        {
            get { return GetStringProperty("sEXEVersion"); }
        }

        public string sProductName
        {
            get { return GetStringProperty("sEXEProductName"); }
        }

        public string sProductVersion
        {
            get { return GetStringProperty("sEXEProductVersion"); }
        }

        public string sManufacturerName
        {
            get { return GetStringProperty("sEXECompany"); }
        }

        public string sCommandLine
        {
            get { return GetStringProperty("sCommandLine"); }
        }

        public int iExitCode
        {
            get { return GetPropertyValue<Int32>("iExitCode"); }
        }

        /// <summary>
        /// A process has exited once its exit time is set.
        /// </summary>
        public bool bExited
        {
            get { return !string.IsNullOrEmpty(GetStringProperty("dtExitTime")); }
        }

        public float CPU_Usage
        {
            get { return GetCounterValue("CPU_Usage"); }
        }

        public float PageFaultPerSec
        {
            get { return GetCounterValue("PageFaultPerSec"); }
        }

        public float PrivateUsage
        {
            get { return GetCounterValue("PrivateUsage"); }
        }

        public float WorkingSetSize
        {
            get { return GetCounterValue("WorkingSetSize"); }
        }

        public float IOReadOperationsPerSec
        {
            get { return GetCounterValue("IOReadOperationsPerSec"); }
        }

        public float IOWriteOperationsPerSec
        {
            get { return GetCounterValue("IOWriteOperationsPerSec"); }
        }

        #endregion
    }
}
