using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for Hotfixes in the schema.
    /// </summary>
    public class Hotfix
    {
        /// <summary>
        /// Create a new Hotfix object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static Hotfix CreateHotfix(global::System.Guid ID, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Only Id and the two dates are required; every descriptive string may be null.
            Hotfix hotfix = new Hotfix();
            hotfix.Id = ID;
            hotfix.CreatedDate = createdDate;
            hotfix.ModifiedDate = modifiedDate;
            return hotfix;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public global::System.Guid Id { get; set; }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// There are no comments for Property Article in the schema.
        /// </summary>
        public string Article { get; set; }
        /// <summary>
        /// There are no comments for Property ArticleName in the schema.
        /// </summary>
        public string ArticleName { get; set; }
        /// <summary>
        /// There are no comments for Property FileName in the schema.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// There are no comments for Property FileFormat in the schema.
        /// </summary>
        public string FileFormat { get; set; }
        /// <summary>
        /// There are no comments for Property Version in the schema.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// There are no comments for Property ComponentName in the schema.
        /// </summary>
        public string ComponentName { get; set; }
        /// <summary>
        /// There are no comments for Property ComponentVersion in the schema.
        /// </summary>
        public string ComponentVersion { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// MachineHotfixLogs is null, not empty, when the relation was not loaded; it links each
        /// hotfix to the machines where it changed.
        /// </summary>
        public List<MachineHotfixLog> MachineHotfixLogs { get; set; }
    }
}
