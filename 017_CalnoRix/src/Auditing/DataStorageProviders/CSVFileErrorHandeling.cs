/*
 * log4net error handler whose three overloads all forward to the CSVErrorHandler callback,
 * ignoring the message, exception and error code.
 */
using log4net.Core;
using System;

namespace Auditing.DataStorageProviders
{
    public class CSVFileErrorHandeling : IErrorHandler
    {

        #region Constructor/Destructor
        public CSVFileErrorHandeling()
        {
        }
        #endregion


        #region Public propreties
        /// <summary>
        /// Must be assigned before log4net reports an error, since each overload invokes it without
        /// a null check.
        /// </summary>
        public Action CSVErrorHandler { get; set; }
        #endregion

        public void Error(string message)
        {
            CSVErrorHandler();

        }

        public void Error(string message, Exception e)
        {
            CSVErrorHandler();

        }

        public void Error(string message, Exception e, ErrorCode errorCode)
        {
            CSVErrorHandler();

        }

    }
}
