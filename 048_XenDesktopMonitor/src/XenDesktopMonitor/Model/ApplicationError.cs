using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ApplicationErrors in the schema.
    /// </summary>
    public class ApplicationError
    {
        /// <summary>
        /// Create a new ApplicationError object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="sessionKey">Initial value of the SessionKey property.</param>
        /// <param name="errorReportedDate">Initial value of the ErrorReportedDate property.</param>
        public static ApplicationError CreateApplicationError(long ID, global::System.Guid sessionKey, global::System.DateTimeOffset errorReportedDate)
        {
            // SessionKey is a required Guid while MachineId is nullable, so an error always names
            // a session but may lack a machine.
            ApplicationError applicationError = new ApplicationError();
            applicationError.Id = ID;
            applicationError.SessionKey = sessionKey;
            // ErrorReportedDate is required; the text fields may be null.
            applicationError.ErrorReportedDate = errorReportedDate;
            return applicationError;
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
        /// There are no comments for Property ErrorReportedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ErrorReportedDate { get; set; }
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
