/*
 * Builds one packet description per table in an interval summary. Each description is named from
 * the summary's timestamp and the table name, and gets its own folder under the configured root
 * and optional subfolder. The table's records and that folder are handed to the file splitter, and
 * the list it returns becomes the packet's files to upload. Every description starts in the
 * Created status and carries the summary's timestamp and schema version.
 */
using System.Collections.Generic;
using System.IO;
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class PacketDescriptionBuilder
    {
        /// <summary>
        /// Kept as a string and parsed into a Guid separately for each packet.
        /// </summary>
        private readonly string mOrgId;
        private readonly string mRootDir;
        private readonly string mSubFolder;
        private readonly IFileSplitter mFileSplitter;
        private static readonly ILog mLog = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.PacketDescriptionBuilder");


        public PacketDescriptionBuilder(string orgId, string rootDir, string subFolder, IFileSplitter fileSplitter)
        {
            mOrgId = orgId;
            mRootDir = rootDir;
            mSubFolder = subFolder;
            mFileSplitter = fileSplitter;
        }

        /// <summary>
        /// Returns an empty list when the summary has no tables; the result order follows the
        /// enumeration order of RecordsSummariesByTable.
        /// </summary>
        public IList<PacketDescription> CreatePacketDescriptions(SchemaIntervalSummary summary, System.Guid monitorId)
        {
            var descriptions = new List<PacketDescription>();

            foreach (var tables in summary.RecordsSummariesByTable)  
            {
                if (mLog.IsDebugEnabled)
                    mLog.Debug($"CreatePacketDescriptions-TimeStamp={summary.TimeStamp} Table={tables.Key} RecordsCount={tables.Value.Count}");

                // The timestamp is formatted as fourteen digits (year, month, day, hour, minute,
                // second), then an underscore and the table name. Two tables in one summary
                // therefore never share a name, but the same table at the same second always
                // yields the same name and folder.
                var packetName = $"{summary.TimeStamp:yyyyMMddHHmmss}_{tables.Key}";
                var packetFolderPath = GetFileFolder(packetName);
                var description = new PacketDescription
                {
                    ID = packetName,
                    TableName = tables.Key,
                    FolderPath = packetFolderPath,
                    OrgId = new System.Guid(mOrgId),
                    MonitorId = monitorId.ToString(),
                    Status = PacketStatusEnum.Created,
                    TimeStamp = summary.TimeStamp,
                    SchemaVersion = summary.SchemaVersion
                };

                description.Files2Upload = mFileSplitter.Split(packetFolderPath, tables);

                if (mLog.IsDebugEnabled)
                    mLog.Debug($"CreatePacketDescriptions-TimeStamp={summary.TimeStamp} Table={tables.Key} RecordsCount={tables.Value.Count} NumberOfFiles={description.Files2Upload.Count}");

                descriptions.Add(description);
            }

            return descriptions;
        }

        /// <summary>
        /// Expands %VAR% references in the root, treats a null subfolder as empty (Path.Combine
        /// skips empty segments), and appends the packet name as the last segment.
        /// </summary>
        private string GetFileFolder(string fileName)
        {
            var path = Path.Combine(System.Environment.ExpandEnvironmentVariables(mRootDir) ?? "", null == mSubFolder ? "" : mSubFolder, fileName);
            return path;
        }
    }
}
