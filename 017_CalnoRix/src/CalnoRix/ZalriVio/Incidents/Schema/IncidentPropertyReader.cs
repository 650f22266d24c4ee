/*
 * Readers that each turn one incident data row into a display value for a property. Every reader
 * returns null when the row or its table is missing, and most also return null when the property's
 * column is absent. Some map stored Guid ids to names through the engine's public configuration or
 * a common-trigger component. Others wrap stored second counts in TimeSpan-based objects. The
 * general reader runs value-type properties through the console schema parser.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
    using System;
    using CalnoRix.ZalriVio.Plugin;
    using static CalnoRix.ZalriVio.Utils;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Incidents;
    using CalnoRix.ZalriVio.Client;

    //-------------------------------------------------------------------------
    public class IncidentComputerNamePropertyReader : IIncidentPropertyReader
    {
        private paConsoleEngine m_engine;

        public IncidentComputerNamePropertyReader(paConsoleEngine engine)
        {
            m_engine = engine;
        }

        #region IIncidentPropertyReader specific implementation

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null)
                return null;

            // The ComputerId column is read as text and parsed as a Guid, so an empty or malformed
            // value throws FormatException before any lookup.
            string sComputerName = GetComputerNameFromGuid(new Guid(Convert.ToString(e.IncidentDataRow["ComputerId"])), m_engine);
            if (string.IsNullOrEmpty(sComputerName))
            {
                // Only these two incident types fall back to the decrypted NotManagedComputerName
                // column. For other types a missing name is returned as it is.
                if (e.IncidentType == eIncidentType.AdvancedTrigger || e.IncidentType == eIncidentType.TitaniumIntegration)
                {
                    sComputerName = IncidentEncryptedPropertyReader.DecryptProperty(Convert.ToString(e.IncidentDataRow["NotManagedComputerName"]));
                }
            }
            return sComputerName;
        }

        #endregion

        public static string GetComputerNameFromGuid(Guid objId, paConsoleEngine engine)
        {
            cuComputerTreeItem item;
            // Keys are matched against Guid.ToString() output, the lowercase hyphenated form.
            if (engine.PublicConfiguration.PublicConfig.FolderTree.Computers.TryGetValue(objId.ToString(), out item))
                return item.sName;
            return null;
        }
    }

    public class IncidentTimeSpanPropertyReader : IIncidentPropertyReader
    {
        public IncidentTimeSpanPropertyReader()
        {
        }

        #region IIncidentPropertyReader Members

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null ||
                !e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;

            // The column holds whole seconds, so 3725 becomes 1 hour, 2 minutes and 5 seconds. A
            // DBNull value makes Convert.ToInt32 throw.
            int total = Convert.ToInt32(e.IncidentDataRow[e.Property.Name]);
            return new TimeSpan(0, 0, total);
        }

        #endregion
    }

    public partial class IncidentFolderNamePropertyReader : IIncidentPropertyReader
    {
        private paConsoleEngine m_engine;

        public IncidentFolderNamePropertyReader(paConsoleEngine engine)
        {
            m_engine = engine;
        }

        #region IIncidentPropertyReader specific implementation

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null)
                return null;

            // FolderId is parsed as a Guid the same way as the computer id, and an unknown folder
            // gives null.
            return GetFolderNameFromFolderId(new Guid(Convert.ToString(e.IncidentDataRow["FolderId"])), m_engine);
        }
        #endregion

        public static string GetFolderNameFromFolderId(Guid folderId, paConsoleEngine engine)
        {
            cuFolderTreeItem item;
            if (engine.PublicConfiguration.PublicConfig.FolderTree.Folders.TryGetValue(folderId.ToString(), out item))
                return item.sName;
            return null;
        }
    }

    public class IncidentPropertyReader : IIncidentPropertyReader
    {
        public IncidentPropertyReader()
        {
        }

        #region IIncidentPropertyReader Members

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null ||
                !e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;

            object oData = e.IncidentDataRow[e.Property.Name];
            // Only properties whose source type is Value go through the schema parser. Every other
            // property returns the raw column value unchanged.
            if (e.Property.SourceType == eSourcePropertyType.Value)
            {
                // The row's own TableName column picks the schema table, and rows from "VMs" are
                // parsed with the "Computers" schema.
                string tableName = Convert.ToString(e.IncidentDataRow["TableName"]);
                if (tableName == "VMs")
                    tableName = "Computers";

                object oResult = ConsoleSchemaFactory.ParseIncidentProperty(tableName, e.Property.Name, oData);
                string sStringResult = oResult as string;
                if (sStringResult != null)
                {
                    // Only &lt; and &gt; are turned back; other entities stay as they are.
                    sStringResult = sStringResult.Replace("&lt;", "<");
                    sStringResult = sStringResult.Replace("&gt;", ">");
                    oResult = sStringResult;
                }
                return oResult;
            }

            return oData;
        }
        #endregion
    }

    public class IncidentSessionsCountGroupPropertyReader : IIncidentPropertyReader
    {
        public IncidentSessionsCountGroupPropertyReader()
        {
        }

        #region IIncidentPropertyReader Members

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null ||
                !e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;

            // The stored integer is wrapped in a SessionsCountGroupObject, and a DBNull value
            // makes Convert.ToInt32 throw.
            return new SessionsCountGroupObject(Convert.ToInt32(e.IncidentDataRow[e.Property.Name]));
        }

        #endregion
    }

    public class IncidentTriggerNamePropertyReader : IIncidentPropertyReader
    {
        private readonly CalnoRix.ZalriVio.Client.paConsoleEngine m_engine;

        private readonly CalnoRix.ZalriVio.CoreComponents.CommonConfig.ICommonIncidentTriggersComponent m_commonIncidentTriggersComponent;

        public IncidentTriggerNamePropertyReader(
            paConsoleEngine engine,
            CalnoRix.ZalriVio.CoreComponents.CommonConfig.ICommonIncidentTriggersComponent commonIncidentTriggersComponent)
        {
            m_engine = engine;

            // The engine is stored without a check, but the common-triggers component is required
            // because it is the final lookup.
            if (commonIncidentTriggersComponent == null)
                throw new ArgumentNullException(nameof(commonIncidentTriggersComponent));

            m_commonIncidentTriggersComponent = commonIncidentTriggersComponent;
        }

        #region IIncidentPropertyReader specific implementation

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null)
                return null;

            // TriggerId must parse as a Guid, or this throws before any configuration is searched.
            var triggerId = new Guid(Convert.ToString(e.IncidentDataRow["TriggerId"]));

            // The lookup order decides the name. The standard incidents configuration wins and
            // returns its name even if that is empty. The custom configuration counts only when
            // its name is non-empty. The common triggers are tried last, and no match anywhere
            // gives null.
            if (m_engine.PublicConfiguration.PublicConfig.IncidentsConfiguration != null)
            {
                IncidentTriggerConfig triggerConfig;
                if (m_engine.PublicConfiguration.PublicConfig.IncidentsConfiguration.Triggers.TryGetValue(triggerId.ToString(),
                                                                                                           out triggerConfig))
                    return triggerConfig.TriggerName;
            }

            if (m_engine.PublicConfiguration.PublicConfig.IncidentsCustomConfiguration != null)
            {
                IncidentTriggerConfig triggerConfig;
                if (m_engine.PublicConfiguration.PublicConfig.IncidentsCustomConfiguration.Triggers.TryGetValue(
                    triggerId.ToString(), out triggerConfig))
                {
                    var triggerName = triggerConfig.TriggerName;

                    if (!string.IsNullOrEmpty(triggerName))
                    {
                        return triggerName;
                    }
                }
            }

            if (m_commonIncidentTriggersComponent.CommonTriggers.TryGetValue(triggerId.ToString(), out var commonTrigger))
                return commonTrigger.TriggerName;

            return null;
        }
        #endregion
    }

    public class UptimePropertyReader : IIncidentPropertyReader
    {
        public UptimePropertyReader()
        {
        }

        #region IIncidentPropertyReader Members

        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null || e.IncidentDataRow.Table == null ||
                !e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;
            // The stored uptime may be fractional, and the int cast drops the fraction, so 90.9
            // becomes 90 seconds.
            double dUptime = Convert.ToDouble(e.IncidentDataRow[e.Property.Name]);
            return new UptimeObject(new TimeSpan(0, 0, (int)dUptime));
        }

        #endregion
    }
}
