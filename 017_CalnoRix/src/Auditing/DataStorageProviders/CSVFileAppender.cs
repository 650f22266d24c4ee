/*
 * Rolling log4net file appender for the CSV audit log. It reopens its file before every event and
 * writes the column header only into an empty file.
 */
using log4net.Appender;
using System;
using log4net.Core;

namespace Auditing.DataStorageProviders
{
    public class CSVFileAppender : RollingFileAppender
    {
        private string _fileName;
        private bool _append;

        #region Constructor/Destructor
        public CSVFileAppender()
        {
        }
        #endregion


        #region Public propreties
        public Action CSVErrorHandler {get;set;}
        #endregion

        protected override void Append(LoggingEvent loggingEvent)
        {
            // Reuses the file name and append flag saved by the most recent OpenFile call.
            OpenFile(_fileName, _append);
            base.Append(loggingEvent);
        }


        protected override void OpenFile(string fileName, bool append)
        {
            _fileName = fileName;
            _append = append;

            // Open failures are swallowed, so a locked or missing file raises nothing from here.
            try
            {
                base.OpenFile(fileName, append);
            }
            catch (Exception)
            { 
            }
        }

        protected override void WriteHeader()
        {
            // The locked stream has length zero only for an empty file, so the header is written
            // once per new file.
            if (LockingModel.AcquireLock().Length == 0) 
            {
                base.WriteHeader();
            }
        }

    }
}
