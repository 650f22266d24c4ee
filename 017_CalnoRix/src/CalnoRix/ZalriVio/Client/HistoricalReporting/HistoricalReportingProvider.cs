/*
 * Two file outputs for historical reporting. TableInstantWriter writes comma-separated rows to a
 * file as they are appended, with a header row built from the first update. LocalFileUplodaer
 * copies an upload request's stream into a target folder while impersonating the primary directory
 * connection's credentials. It reports failures through a callback and returns false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.FSData.Setting;
using CalnoRix.FSData.Setting.Lib;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.ListOfValues;
using CalnoRix.ZalriVio.Client.HistoricalReporting.FSDataBackup;
using System.IO;
using System.Reflection;
using CalnoRix.ZalriVio.AmazonServices;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.Lib.Components.Callback;
using System.Security.Principal;
using Calnorix.Contracts;
using CalnoRix.ZalriVio.Client.HistoricalReporting.ValueConverters;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.SessionProviders;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;


namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class TableInstantWriter : TableWriter
    {


        private FileStream m_fs;
        private StreamWriter m_sw;


        public TableInstantWriter(string path,IHistoricalReportingFactory hrFactory)    
            :base(path)
        {
            // OpenOrCreate does not truncate, so an existing file is written from offset 0 over
            // its current content.
            m_fs = new FileStream(path, FileMode.OpenOrCreate);
            m_sw = new StreamWriter(m_fs);
            

        }

        List<InputColumnMap> m_inputMap = new List<InputColumnMap>();

        /// <summary>
        /// Each close and dispose step has its own try/catch, so a failure in one step does not
        /// skip the ones after it.
        /// </summary>
        public override void Dispose()
        {
            try { base.Dispose(); }
            catch{}
            try { m_sw.Close(); }
            catch { }
            try { m_fs.Close(); }
            catch { }

            try { m_sw.Dispose(); }
            catch { }
            try { m_fs.Dispose(); }
            catch { }
        }



        /// <summary>
        /// Flushes the writer and then the file stream, and returns the file's length in bytes.
        /// </summary>
        public override long Flush(bool writeToDisk)
        {
            m_sw.Flush();
            m_fs.Flush();
            return m_sw.BaseStream.Length;
        }


        public override void Append(UpdateEntryBase update)
        {
            
            // The inherited count is 0 only before the first row, so the header is written once,
            // from the first update's table columns sorted by Order.
            if (count == 0)
            {
                m_inputMap.AddRange(update.Table.DBColumns.Values);

                m_inputMap.Sort(delegate(InputColumnMap c1, InputColumnMap c2) { return c1.Order.CompareTo(c2.Order); });
                StringBuilder sHeader = new StringBuilder();
                foreach(var columns in m_inputMap )
                {
                    sHeader.Append(columns.DBField).Append(',');
                }
                // Drops the trailing comma, e.g. "A,B," becomes "A,B".
                if (sHeader.Length > 0)
                    sHeader.Length--;
                m_sw.WriteLine(sHeader.ToString());
            }
            int last = (update.ItemsArray.Length - 1);
            // Items are written in ItemsArray order with commas between them and no quoting. A
            // null item writes nothing.
            for (int i = 0; i < update.ItemsArray.Length; i++)
            {
                
                m_sw.Write(update.ItemsArray[i]);
                if (i < last)
                    m_sw.Write(',');
            }
            m_sw.WriteLine();
            count++;
            
        }
        
    }


    public class LocalFileUplodaer : IFileUploader
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool m_abort;
        private Action<Exception, string, bool> m_reportErrorCallback;
        private object m_syncRoot = new object();
        private const string UPLOAD_PATH_IS_INACCESSIBLE_MSG = "An error occurred while trying to upload activity files. The folder {0} was not found. Please validate that the path exists to resume activity files upload.";
        private const string UPLOAD_PATH_ACCESS_DENIED_MSG = "An error occurred while trying to upload activity files. The {0} cannot access the {1} folder. Please validate sufficient folder permissions to resume activity files upload.";

        public LocalFileUplodaer(FileUploaderCreationArgs args)
        {
            this.m_reportErrorCallback = args.ReportErrorCallback;
        }

        public void SetAbort(bool abort)
        {
            lock (m_syncRoot)
            {
                m_abort = abort;
            }

        }

        /// <summary>
        /// Returns true only after the file has been written. Each failure path logs the error,
        /// invokes the callback if one is set with the flag true, and returns false.
        /// </summary>
        public bool UploadFile(UploadFileRequest request)
        {
            var file = request.File;
            var stream = request.Stream;
            var state = request.State;

            CalnoRix.Security.IsxCredential impCreds = null;

            bool success = true;

            string targetPath = request.TargetPath;
            try
            {
                // Unless the dual-uploader setting is on, a license without IOP stops the upload
                // before any file work.
                if (!ZalriVioSessionProvider.Provider.CurrentSession.SessionContext.License.IOPAllowed && !CacheActivitySettings.IsDualUploader(false))
                {
                    string notAllowedMessage = "IOP is not allowed, contact zalrivio support";
                    log.Error(notAllowedMessage);
                    m_reportErrorCallback?.Invoke(new Exception(notAllowedMessage), notAllowedMessage, true);
                    return false;
                }

                var fileName = Path.Combine(targetPath, file.InputFileName);
                var metaData = Login.ServiceMonitorInfo.Provider.GetMetadata();

                impCreds = createImpersonateCredentials();
                log.DebugFormat("Impersonating user {0}\\{1}", impCreds?.UserDomain, impCreds?.UserName);

                ImpersonationContext context = null;
                try
                {
                    
                    using (var logStream = new MemoryStream())
                    {
                        // The source stream is copied into memory before impersonation starts, so
                        // it is read under the caller's own identity.
                        stream.CopyTo(logStream);

                        context = new ImpersonationContext(impCreds);
                        context.Impersonate();

                        // The folder check runs while impersonating, so it reflects what the
                        // impersonated account can see. A missing folder is reported through the
                        // FileNotFoundException handler.
                        if (String.IsNullOrEmpty(targetPath) || !Directory.Exists(targetPath))
                            throw new FileNotFoundException(string.Format(UPLOAD_PATH_IS_INACCESSIBLE_MSG, targetPath));

                        // OpenOrCreate keeps an existing file's length, so a shorter payload
                        // leaves the old trailing bytes in place.
                        using (var fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                               logStream.WriteTo(fileStream);
                        }
                    }
                }
                finally
                {
                    // Impersonation is undone even when the check or the write throws, before the
                    // outer handlers run.
                    if (context != null)
                        context.UndoImpersonation();
                }

                return success;
            }
            catch (UnauthorizedAccessException accessEx)
            {
                var errorMessage = String.Format(UPLOAD_PATH_ACCESS_DENIED_MSG,
                    ZalriVioSessionProvider.Provider.CurrentSession.AccountContext.Account.UserName, targetPath);
                log.Error(errorMessage, accessEx);
                m_reportErrorCallback?.Invoke(accessEx, errorMessage, true);
                return false;
            }
            catch (FileNotFoundException fEx)
            {
                log.Error(fEx.Message, fEx);
                m_reportErrorCallback?.Invoke(fEx, fEx.Message, true);
                return false;
            }
            catch (DirectoryNotFoundException dEx)
            {
                log.Error(dEx.Message, dEx);
                m_reportErrorCallback?.Invoke(dEx, dEx.Message, true);
                return false;
            }
            catch (Exception ex)
            {
                log.Error("Error with saving file to local disk, " + ex.Message);
                m_reportErrorCallback?.Invoke(ex, "Error with saving file to local disk.\r\n", true);
                return false;
            }
        }

        /// <summary>
        /// Returns the primary AD connection's credentials, or null when there is no such
        /// connection.
        /// </summary>
        private CalnoRix.Security.IsxCredential createImpersonateCredentials()
        {

            var _defcon = CalnoRix.DS.Cache.dsCache.Domains.GetPrimaryADConnection();

            if (_defcon != null)
            {
                return _defcon.GetCredntials();
            }

            return null;
        }
    }
}
