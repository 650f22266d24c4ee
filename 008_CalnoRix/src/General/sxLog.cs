/*
 * Appends one formatted line to a text log for each LogEntry call, opening a writer each time and
 * closing it after the write. Optional date, time, computer-name and client-name fields are placed
 * before the message, comma-separated. Failures are reported through sLastError rather than
 * thrown.
 */
using System;
using System.Text;
using System.IO;

using CalnoRix.General;

namespace CalnoRix.General
{
    public class sxLog
    {
        private StreamWriter _oStreamLog = null;
        private Encoding _oEncoding = null;
        private string _sLastError = null;
        private bool _bIncludeComputerName = true;
        private string _sLogFile = null;
        private bool _bIncludeDate = true;
        private bool _bIncludeTime = true;
        private bool _bIncludeClientName = false;

        public sxLog(string sLogFile)
        {
            // With no path given, the log goes to the current directory and is named after the
            // running process, for example MyApp.log.
            if (sLogFile == null)
                sLogFile = Environment.CurrentDirectory + "\\" + System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".log";
            _sLogFile = sLogFile;
        }
        public sxLog(string sLogFile, bool bIncludeComputerName, bool bIncludeClientName, bool bIncludeDate, bool bIncludeTime, Encoding oEncoding)
        {
            // Only the code page is kept: the encoding is re-created from WindowsCodePage, and a
            // null leaves the default writer in use.
            if (oEncoding != null)
                _oEncoding = Encoding.GetEncoding(oEncoding.WindowsCodePage);

            _sLogFile = sLogFile;

            _bIncludeClientName = bIncludeClientName;
            _bIncludeComputerName = bIncludeComputerName;
            _bIncludeDate = bIncludeDate;
            _bIncludeTime = bIncludeTime;
        }

        public string sLastError
        {
            get
            {
                return _sLastError;
            }
        }
        private bool _OpenOrCreateStream()
        {
            try
            {
                if (_oEncoding == null)
                    _oStreamLog = libSecureStream.SecureStream.GetStreamWriter(_sLogFile, true);
                else
                    _oStreamLog = libSecureStream.SecureStream.GetStreamWriter(_sLogFile, true, _oEncoding);
                // AutoFlush pushes each write straight to the file.
                _oStreamLog.AutoFlush = true;
                
                return true;
            }
            catch (Exception ex)
            {
                _sLastError = "Unable to open file.\n" + ex.Message;
                return false;
            }
        }
        public void LogEntry(string sMessage)
        {
            // Cleared on every call so sLastError describes only this entry; an empty value after
            // the call means the write succeeded.
            _sLastError = "";

            if (_OpenOrCreateStream() == false)
                return;

            // Each field is prepended, so they are added in reverse and the line reads
            // date,time,computer,client,message.
            if (_bIncludeClientName == true)
                sMessage = Environment.GetEnvironmentVariable("clientname") + "," + sMessage;

            if (_bIncludeComputerName == true)
                sMessage = Environment.GetEnvironmentVariable("computername") + "," + sMessage;

            if (_bIncludeTime == true)
                sMessage = DateTime.Now.TimeOfDay.ToString() + "," + sMessage;

            if (_bIncludeDate == true)
                sMessage = DateTime.Today.ToShortDateString() + "," + sMessage;

            try
            {
                _oStreamLog.WriteLine(sMessage);
                _oStreamLog.Close();
            }
            catch (Exception ex)
            {
                _sLastError = "Unable to write entry.\n" + ex.Message;
            }
        }
        public static string NowWithMiliSeconds
        {
            get
            {
                // The parts are not zero-padded, so 9:05:03.007 appears as "9:5:3.7".
                return DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString() + "." + DateTime.Now.Millisecond.ToString();
            }
        }
    }
}
