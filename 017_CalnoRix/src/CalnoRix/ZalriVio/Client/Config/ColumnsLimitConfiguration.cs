/*
 * Holds per-column upper limits, keyed by entity type and column name, in a keyed configuration
 * collection that is handled as a collection but excluded from auditing. A newly constructed
 * instance has an empty collection. Only the Default property fills in the built-in limits, so
 * callers that want the seeded values must use Default rather than the constructor.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client.Config
{
    public class ColumnsLimitConfiguration
    {
        public ColumnsLimitConfiguration() 
        {
            this.Columns = new KeyedConfigurationCollection<ColumnLimitConfigElement>();
        }

        /// <summary>
        /// Each read builds a new instance, so changes made to one result never reach another.
        /// </summary>
        public static ColumnsLimitConfiguration Default
        {
            get
            {
                ColumnsLimitConfiguration newColumnsLimitConfiguration = new ColumnsLimitConfiguration();
                newColumnsLimitConfiguration.InitializeDefaultData();

                return newColumnsLimitConfiguration;
            }
        }

        /// <summary>
        /// Consists of:
        /// <list type="bullet">
        ///     <item>
        ///         <description>Entity Type</description>
        ///     </item>
        ///     <item>
        ///         <description>Column Name</description>
        ///     </item>
        ///     <item>
        ///         <description>Column Value Limit</description>
        ///     </item>
        /// </list>
        /// </summary>
        [ConfigElement(AuditName = "ColumnsUpperLimit", IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<ColumnLimitConfigElement> Columns { get; set; }

        private void InitializeDefaultData()
        {
            // The limit is written as 30 * 60, which gives 1800; SessionLatency below gets 5000.
            ColumnLimitConfigElement sessionLogonDurationColumn = new ColumnLimitConfigElement("Sessions", "LogonDuration", 30 * 60);
            // The same entity and column strings go to GetColumnLimitKey, so the collection key
            // matches the element's own fields.
            this.Columns.Add(ColumnLimitConfigElement.GetColumnLimitKey("Sessions", "LogonDuration"), sessionLogonDurationColumn);
            ColumnLimitConfigElement sessionSessionLatency = new ColumnLimitConfigElement("Sessions", "SessionLatency", 5000);
            this.Columns.Add(ColumnLimitConfigElement.GetColumnLimitKey("Sessions", "SessionLatency"), sessionSessionLatency);
        }
    }
}
