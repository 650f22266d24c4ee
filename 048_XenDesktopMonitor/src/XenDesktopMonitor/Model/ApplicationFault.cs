using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ApplicationFaults in the schema.
    /// </summary>
    public class ApplicationFault
    {
        /// <summary>
        /// Create a new ApplicationFault object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="sessionKey">Initial value of the SessionKey property.</param>
        /// <param name="faultReportedDate">Initial value of the FaultReportedDate property.</param>
        public static ApplicationFault CreateApplicationFault(long ID, global::System.Guid sessionKey, global::System.DateTimeOffset faultReportedDate)
        {
            // Same shape as ApplicationError, with FaultReportedDate in place of
            // ErrorReportedDate; SessionKey is required.
            ApplicationFault applicationFault = new ApplicationFault();
            applicationFault.Id = ID;
            applicationFault.SessionKey = sessionKey;
            applicationFault.FaultReportedDate = faultReportedDate;
            return applicationFault;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property FaultingApplicationPath in the schema.
        /// </summary>
        public string FaultingApplicationPath { get; set; }
        /// <summary>
        /// There are no comments for Property ProcessName in the schema.
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// There are no comments for Property SessionKey in the schema.
        /// </summary>
        public global::System.Guid SessionKey { get; set; }
        /// <summary>
        /// There are no comments for Property Version in the schema.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// There are no comments for Property FaultReportedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset FaultReportedDate { get; set; }
        /// <summary>
        /// There are no comments for Property BrowserNames in the schema.
        /// </summary>
        public string BrowserNames { get; set; }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId { get; set; }
        /// <summary>
        /// Session and Machine are null unless expanded.
        /// </summary>
        public Session Session { get; set; }
        public Machine Machine { get; set; }
    }
}
