/*
 * Represents one upload package described by its descriptor. Once its writers are finalized, the
 * descriptor lists each written file with its size, hash and table. The package's own monitor,
 * through CreateCriticalSection, serializes work on it. ShouldClose and IsClosed are set only by
 * MarkForClose and FinalizeWriters.
 */
using System;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using Uploader = CalnoRix.ZalriVio.Uploader;
using System.IO;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ZalriVioPackage
    {
        private IHistoricalReportingFactory _factory;
        private bool _shouldClose;
        private bool _isClosed;
        private ZalriVioPackageChain _chain;

        public ZalriVioPackage(ZalriVioPackageDescriptor desc, IHistoricalReportingFactory factory, ZalriVioPackageChain chain = null)
        {
            _factory = factory;
            _chain = chain;
            Descriptor = desc;
        }

        public Guid Id => Descriptor.Id;
        #region Properties

        public ZalriVioPackageDescriptor Descriptor { get; private set; }
        public ZalriVioPackageChain Chain => _chain;
        public bool ShouldClose
        {
            get { return _shouldClose; }
            private set { _shouldClose = value; }
        }
        public bool IsClosed
        {
            get { return _isClosed; }
            private set { _isClosed = value; }
        }
        #endregion

        /// <summary>
        /// The returned lock holds this package's monitor until disposed.
        /// </summary>
        public InstanceLock CreateCriticalSection() => new InstanceLock(this);

        /// <summary>
        /// The writer list is copied before the provider is disposed so that each writer's alias,
        /// table and DataSize can still be read afterward. TotalBytes is the sum of the writers'
        /// DataSize; for example, writers of 100 and 250 bytes give 350.
        /// </summary>
        internal void FinalizeWriters(IWritersProvider writersProvider)
        {
            var writers = writersProvider.RecordsByTitle.Values.ToArray();

            try
            {
                writersProvider.Dispose();
                Descriptor.FilesForUpload = new InputFileForUploadCollection();
                Descriptor.TotalBytes = 0;
                foreach (var writer in writers)
                {
                    Descriptor.FilesForUpload.Add(new InputFileForUpload()
                    {
                        Alias = writer.Alias,
                        Hash = PackageStorage.CalcHMAC(ToFileInfo(writer.Alias), Descriptor, Descriptor.ActivityKind == ActivityTypes.Packets),
                        TotalBytes = writer.DataSize,
                        TicketId = Descriptor.Id,
                        TableName = writer.TableName
                    });
                    Descriptor.TotalBytes += writer.DataSize;
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file from ToFileInfo is passed on to the caller, and the package is
                // still marked closed by the finally block.
                throw;
            }
            finally
            {
                IsClosed = true;
            }
        }

        /// <summary>
        /// Resolves the alias against the descriptor's local folder and throws
        /// FileNotFoundException when that file does not exist.
        /// </summary>
        private FileInfo ToFileInfo(string alias)
        {
            var path = Path.Combine(Descriptor.LocalPath, alias);
            if (File.Exists(path))
            {
                return new FileInfo(path);
            }
            throw new FileNotFoundException();
        }

        /// <summary>
        /// Only sets the flag; nothing here closes the package.
        /// </summary>
        internal void MarkForClose()
        {
            ShouldClose = true;
        }
    }

}
