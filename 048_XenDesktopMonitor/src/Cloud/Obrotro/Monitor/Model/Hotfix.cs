/*
 * Describes one hotfix by name, article, file, version and component details, with created and
 * modified timestamps. It also links to the per-machine log rows that refer to it.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;

    public class Hotfix
    {
        public Hotfix()
        {
        }
        /// <summary>
        /// Only the identifier and the two dates are set here. Every string property and
        /// MachineHotfixLogs start as null, so a hotfix built this way has no name or version until
        /// they are assigned.
        /// </summary>
        public static Hotfix CreateHotfix(System.Guid ID, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Hotfix hotfix = new Hotfix();
            hotfix.Id = ID;
            hotfix.CreatedDate = createdDate;
            hotfix.ModifiedDate = modifiedDate;
            return hotfix;
        }
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string Article { get; set; }
        public string ArticleName { get; set; }
        public string FileName { get; set; }
        public string FileFormat { get; set; }
        public string Version { get; set; }
        public string ComponentName { get; set; }
        public string ComponentVersion { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public List<MachineHotfixLog> MachineHotfixLogs { get; set; }
    }
}
