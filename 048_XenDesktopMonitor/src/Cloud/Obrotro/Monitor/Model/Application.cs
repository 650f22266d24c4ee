/*
 * Models a published application record with its settings, timestamps, linked groups and
 * instances, and a set of count and ID-list fields. The static factory fills only the non-nullable
 * columns. Strings, lists and counts keep their defaults until they are assigned. Equality covers
 * just the scalar record fields. The snapshot members decide inclusion by LifecycleState, use Id
 * as the key and take the later of the two timestamps as the update date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class Application : IEquatable<Application>, WelteRel.API.ISnapshotEntity<string>
    {
        public Application() { }

        /// <summary>
        /// Sets only the fields that cannot be null. Name, Path, the related lists and every count
        /// stay null or zero until something assigns them.
        /// </summary>
        public static Application CreateApplication(Guid ID, int applicationType, bool enabled, int lifecycleState, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Application application = new Application();
            application.Id = ID;
            application.ApplicationType = applicationType;
            application.Enabled = enabled;
            application.LifecycleState = lifecycleState;
            application.CreatedDate = createdDate;
            application.ModifiedDate = modifiedDate;
            return application;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public int ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public string AdminFolder { get; set; }

        public int LifecycleState { get; set; }

        public string Path { get; set; }

        public string BrowserName { get; set; }

        public System.DateTimeOffset CreatedDate { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public List<DesktopGroup> DesktopGroups { get; set; }

        public List<ApplicationInstance> ApplicationInstances { get; set; }

        public List<ProbeRuleApplication> ProbeRuleApplications { get; set; }

        public List<ProbeLog> ProbeLogs { get; set; }

        /// <summary>
        /// The factory does not set these count, average and ID-list properties, and Equals ignores
        /// them, so two applications whose counts differ still compare equal.
        /// </summary>
        public int ActiveSessionsCount { get; set; }

        public int DisconnectedSessionsCount { get; set; }

        public int SessionCount { get; set; }

        public int RunningOnComputerCount { get; set; }

        public int InstanceCount { get; set; }

        public int UserCount { get; set; }

        public double? AvgLogonDuration { get; set; }

        public List<string> SessionIds { get; set; }

        public List<string> RunningOnComputerIds { get; set; }

        public List<string> DeliveryGroupWithInstancesIds { get; set; }

        /// <summary>
        /// Returns the IDs of the linked desktop groups as strings, or an empty sequence when the
        /// list is null. The Select is deferred: the list is read only when the result is
        /// enumerated, so later changes to DesktopGroups show up in it.
        /// </summary>
        public IEnumerable<string> GetConfiguredDeliveryGroups()
        {
            if (DesktopGroups == null)
                return new string[0];

            return DesktopGroups.Select(dg => dg.Id.ToString());
        }

        public bool Equals(Application application)
        {
            return Id == application.Id &&
                   Name == application.Name &&
                   PublishedName == application.PublishedName &&
                   ApplicationType == application.ApplicationType &&
                   Enabled == application.Enabled &&
                   AdminFolder == application.AdminFolder &&
                   LifecycleState == application.LifecycleState &&
                   Path == application.Path &&
                   BrowserName == application.BrowserName &&
                   CreatedDate == application.CreatedDate &&
                   ModifiedDate == application.ModifiedDate;
        }

        /// <summary>
        /// Like the counts above, these two values and DeliveryGroups are left out of Equals and
        /// are not set by the factory.
        /// </summary>
        public int PublishedOnComputerCount { get; set; }

        public int PublishedOnAvaiableComputerCount { get; set; }

        public List<ObviNex.API.Model.DeliveryGroup> DeliveryGroups { get; set; }

        /// <summary>
        /// True only while LifecycleState is 0. Any other value excludes the application.
        /// </summary>
        public bool SatisfySnapshotCriteria
        {
            get
            {
                return LifecycleState == 0;
            }
        }

        /// <summary>
        /// Takes the later of the two timestamps. For example, created at 09:00 and modified at
        /// 11:30 gives 11:30. DateTimeOffset compares instants, so values with different offsets
        /// are ordered correctly. The result is never null despite the nullable type.
        /// </summary>
        public DateTimeOffset? LastUpdateDate
        {
            get
            {
                return new[]
                {
                    CreatedDate,
                    ModifiedDate,
                }.Max();
            }
        }

        public string GetKey()
        {
            return Id.ToString();
        }
    }
}
