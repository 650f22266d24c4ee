/*
 * Decides whether stored packet descriptions should be kept or dropped. A packet is invalid when
 * it is older than the configured backup window, further ahead of now than the allowed future
 * window, or has no files to upload. An invalid packet gets a matching status and a counter
 * increment. PurgeData walks a snapshot of the collection and passes each invalid packet to
 * RemovePacket, which deletes the packet's folder and database document, reports the status with
 * both window settings to the Splunk logger, and counts the removal. The counters are 64-bit
 * fields read and written through Interlocked, so other threads see whole values.
 */
using System;
using System.Linq;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Database;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class PacketDescriptorValidator : IDataValidator<PacketDescription>
	{
        private long removedPacketsCount;
        private long expiredPacketsCount;
        private long futurePacketsCount;
        private long invalidPacketsCount;
        private static readonly ILog mLog = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.PacketDescriptorValidator");

        private readonly ICacheActivitySettings mActivitySettings;
        private readonly StreamingSplunkLogger mSplunkLogger = new StreamingSplunkLogger();
        private readonly ISecuredSystemIOOperator mIOoperator = new SecuredSystemIOOperator();
        public PacketDescriptorValidator(ICacheActivitySettings activitySettings)
        {
            mActivitySettings = activitySettings;
        }
        /// <summary>
        /// Counts every call to RemovePacket, including calls made outside PurgeData.
        /// </summary>
        public long RemovedPacketsCount
        {
            get { return Interlocked.Read(ref removedPacketsCount); }
            set { Interlocked.Exchange(ref removedPacketsCount, value); }
        }
        public long ExpiredPacketsCount
        {
            get { return Interlocked.Read(ref expiredPacketsCount); }
            set { var oldValue = Interlocked.Exchange(ref expiredPacketsCount, value); }
        }
        public long FuturePacketsCount
		{
			get { return Interlocked.Read(ref futurePacketsCount); }
            set { var oldValue = Interlocked.Exchange(ref futurePacketsCount, value); }
		}
        public long InvalidPacketsCount
		{
			get { return Interlocked.Read(ref invalidPacketsCount); }
            set { var oldValue = Interlocked.Exchange(ref invalidPacketsCount, value); }
		}
        public ICacheActivitySettings Settings { get { return mActivitySettings; } }
        /// <summary>
        /// Uses a strict comparison against UtcNow. With a 60-minute window, a packet stamped 90
        /// minutes ago is expired, but one stamped exactly 60 minutes ago is not.
        /// </summary>
        private bool IsExpired(PacketDescription packet)
		{
			if (DateTime.UtcNow - packet.TimeStamp > TimeSpan.FromMinutes((double) Settings.MaxPacketsBackupTimeInMinutes))
			{
                return true;
			}
            return false;
		}
        /// <summary>
        /// Mirror of IsExpired for timestamps ahead of now. With a 5-minute limit, a packet stamped
        /// 10 minutes ahead is future, and one stamped 3 minutes ahead passes.
        /// </summary>
        private bool IsFuture(PacketDescription packet)
        {
            if (packet.TimeStamp - DateTime.UtcNow > TimeSpan.FromMinutes((double)Settings.MaxPacketFutureTimeInMinutes))
			{
                return true;
			}
            return false;
        }

        #region IDataValidator<PacketDescription> Members

        /// <summary>
        /// The checks run in a fixed order and the first failure returns, so each invalid packet
        /// sets exactly one status and bumps exactly one counter. Even a packet that is both
        /// expired and empty counts only as expired. The call changes Status on the passed
        /// description, but only in memory; nothing here writes the change back to the collection.
        /// </summary>
        public bool IsValid(PacketDescription packetDescription)
		{
            mLog.Debug("ValidateData validating " + packetDescription.ID + " packet");

            if (IsExpired(packetDescription))
            {
                packetDescription.Status = PacketStatusEnum.Expired;
                ++ExpiredPacketsCount;
                mLog.Debug(string.Format("ValidateData packet {0} {1} is expired, removing it", packetDescription.ID, packetDescription.TimeStamp));
                return false;
            }
            if(IsFuture(packetDescription))
            {
                packetDescription.Status = PacketStatusEnum.Future;
                    ++FuturePacketsCount;
                    mLog.Debug(string.Format("ValidateData packet {0} {1} is future, removing it", packetDescription.ID, packetDescription.TimeStamp));
                    return false;
            }
            // Both a null list and an empty list count as no files.
            if (null == packetDescription.Files2Upload || packetDescription.Files2Upload.Count == 0)
            {
                packetDescription.Status = PacketStatusEnum.NoFiles;
                ++InvalidPacketsCount;
                mLog.Debug("ValidateData packet " + packetDescription.ID + " has no files left, removing it");
                return false;
            }


            mLog.Debug("ValidateData finished validating packets, " + packetDescription.ID + " is valid");

            return true;
		}
        /// <summary>
        /// Logs the collection size before and after the pass, so the difference equals the number
        /// of packets removed in this call.
        /// </summary>
        public void PurgeData(IDBCollection<PacketDescription> packetsIdb)
        {
            mLog.Debug(string.Format("ValidateData validating {0} packets", System.Linq.Enumerable.Count(packetsIdb)));
            // ToArray takes a snapshot so that deleting documents inside the loop does not disturb
            // the enumeration.
            foreach (var doc in packetsIdb.ToArray())
            {
                if (!IsValid(doc))
                {
                    RemovePacket(packetsIdb, doc);
                    mLog.Info(string.Format("RemovePacket packet ID={0} TimeStamp={1} TimeStamp={2} has removed", doc.ID, doc.TimeStamp, doc.TableName));
                }
            }
            mLog.Debug(string.Format("ValidateData finished validating packets, {0} packets remain in the storage", System.Linq.Enumerable.Count(packetsIdb)));
        }
        /// <summary>
        /// Does not check validity itself; callers decide which packet to drop. The report step
        /// reads the Status that IsValid set beforehand.
        /// </summary>
        public void RemovePacket(IDBCollection<PacketDescription> packetsIdb, PacketDescription packetDescription)
        {
            mLog.Debug("RemovePacket removing packet " + packetDescription.ID);
            // The folder is removed recursively, and only when it exists; a missing folder is
            // skipped silently.
            if (System.IO.Directory.Exists(packetDescription.FolderPath))
                mIOoperator.TryRemoveFolder(packetDescription.FolderPath, true);
            // Matches the stored document by packet ID.
            packetsIdb.TryDeleteOne(p => p.ID == packetDescription.ID, p => ((IDbDocument)p).ID);
            mSplunkLogger.ReportPackageStatus(packetDescription, Tuple.Create("packets_max_backup_time", (object)TimeSpan.FromMinutes((double)Settings.MaxPacketsBackupTimeInMinutes)), Tuple.Create("packets_max_future_time", (object)TimeSpan.FromMinutes((double)Settings.MaxPacketFutureTimeInMinutes)));
            mLog.Debug("RemovePacket removed packet " + packetDescription.ID);
            ++RemovedPacketsCount;
        }


        #endregion
    }
}
