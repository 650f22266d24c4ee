/*
 * Coordinates runs between processes by using a file as a lock: the lock file holds one line with
 * a second-precision timestamp and the owner's id, separated by a comma. CanRun writes a fresh
 * record when the file is missing, or defers to TryUpdateTimeStamp. TryUpdateTimeStamp rewrites
 * the record when the caller already owns it, when the current owner's record is older than the
 * timeout, or when the file cannot be parsed, and returns false otherwise. A holder calls
 * UpdateTimeStamp periodically to keep the lock from expiring, and ReleaseMutex or Dispose deletes
 * the file, but only after a successful rewrite.
 */
using System;
using System.IO;
using System.Globalization;
using libSecureStream;

namespace CalnoRix.Mutex
{
    public class sxFileMutex
    :IDisposable
    {
        /// <summary>
        /// Owner id written into the lock file; it is compared case-insensitively, so "JobA" and
        /// "joba" count as the same owner.
        /// </summary>
        private string _MutexId;
        public string sMutexId { get => _MutexId; set => _MutexId = value; }

        private string _MutexFilePath;
        private string sMutexFilePath { get => _MutexFilePath; set => _MutexFilePath = value; }

        private string _MutexDirPath;
        private string sMutexDirPath { get => _MutexDirPath; set => _MutexDirPath = value; }


        /// <summary>
        /// Minutes after a record's timestamp before another owner may take the lock over.
        /// </summary>
        private int _TimeoutInMinutes;
        private int iTimeoutInMinutes { get => _TimeoutInMinutes; set => _TimeoutInMinutes = value; }

        /// <summary>
        /// Used only by the two-argument constructor, which passes it as the timeout, giving a
        /// 10-minute expiry.
        /// </summary>
        private int _retryCounter = 10;

        public sxFileMutex(string sMutexFilePath, string sMutexId, int iTimeoutInMinutes) 
        {
            this.SetupMutex(sMutexFilePath, sMutexId, iTimeoutInMinutes, true);
        }

        public sxFileMutex(string sMutexFilePath, string sMutexId, int iTimeoutInMinutes, bool bCreateMutexDirectoryIfNeeded) 
        {
            this.SetupMutex(sMutexFilePath, sMutexId, iTimeoutInMinutes, bCreateMutexDirectoryIfNeeded);
        }

        public sxFileMutex(string sMutexFilePath, string sMutexId) 
        {
            this.SetupMutex(
                sMutexFilePath,
                sMutexId,
                this._retryCounter,
                true
                );
        }

        /// <summary>
        /// Validates and stores the settings, then makes sure the lock file's directory exists,
        /// creating it only when allowed.
        /// </summary>
        private void SetupMutex(string sMutexFilePath, string sMutexId, int iTimeoutInMinutes, bool bCreateMutexDirectoryIfNeeded)
        {
            try
            {
                this.sMutexId = sMutexId;
                this.sMutexFilePath = sMutexFilePath;
                this.iTimeoutInMinutes = iTimeoutInMinutes;

                if (string.IsNullOrEmpty(this.sMutexId))
                    throw new Exception("Must specify sMutexId");

                if (string.IsNullOrEmpty(this.sMutexFilePath))
                    throw new Exception("Must specify sMutexFilePath");

                // Zero passes this check; a record then counts as expired as soon as its timestamp
                // is in the past.
                if (iTimeoutInMinutes < 0)
                    throw new Exception("Must specify iTimeoutInMinutes greater than 0");

                this.sMutexDirPath = System.IO.Path.GetDirectoryName(sMutexFilePath);

                if (!System.IO.Directory.Exists(this.sMutexDirPath))
                {
                    if (!bCreateMutexDirectoryIfNeeded)
                        throw new Exception("Mutex File Directory was not found");
                    else
                    {
                        try
                        {
                            SecureStream.CreateDirectory(this.sMutexDirPath);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Failed to create mutex directory at '" + this.sMutexDirPath + "'", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure here, including the validation exceptions above, is wrapped again,
                // so callers find the specific message in InnerException.
                throw new Exception("An unexpected error was occurred during sxFileMutex class constructor.", ex);
            }
        }

        /// <summary>
        /// Returns true when this instance now holds the lock, either because no file existed or
        /// because its record could be refreshed or taken over.
        /// </summary>
        public bool CanRun()
        {
            try
            {
                if (!System.IO.File.Exists(this.sMutexFilePath))
                {
                    return this.CreateMutex();
                }
                else
                {
                    return this.TryUpdateTimeStamp();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error was occurred during CanRun.", ex);
            }

        }


        /// <summary>
        /// Heartbeat for a current holder; a true result means the record was rewritten with the
        /// current time.
        /// </summary>
        public bool UpdateTimeStamp()
        {
            try
            {
                return this.TryUpdateTimeStamp();
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error was occurred during UpdateTimeStamp.", ex);
            }

        }


        /// <summary>
        /// Deleting only after a successful rewrite keeps one owner from removing a lock that
        /// another owner holds and has not let expire.
        /// </summary>
        public void ReleaseMutex()
        {
            try
            {
                if (this.TryUpdateTimeStamp())
                {
                    SecureStream.DeleteFile(this.sMutexFilePath);

                }
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error was occurred during ReleaseMutex", ex);
            }
        }


        /// <summary>
        /// Returns false instead of throwing for every failure except those raised while writing a
        /// record for a valid own or expired lock, which propagate wrapped from CreateMutex.
        /// </summary>
        private bool TryUpdateTimeStamp()
        {
            try
            {
                var currentLockRecord = new LockRecord(this.sMutexFilePath);

                // Rewriting its own record refreshes the timestamp, which is how the heartbeat
                // keeps the lock alive.
                if (currentLockRecord.sMutexId.ToLower() == this.sMutexId.ToLower())
                {
                    return this.CreateMutex();
                }
                else if (currentLockRecord.IsExpired(this.iTimeoutInMinutes))
                {
                    return this.CreateMutex();
                }
                else
                {
                    return false;
                }
            }
            catch (LockRecordInvalidException)
            {
                // A lock file that cannot be parsed is overwritten, so a corrupt file does not
                // block every owner indefinitely.
                try
                {
                    return this.CreateMutex();
                }
                catch(Exception  innerEx)
                {
                    var tmp = innerEx.InnerException;
                    return false;
                }
            }
            catch (Exception  InnerEx)
            {
                var tmp = InnerEx.InnerException;
                return false;
            }
        }


        /// <summary>
        /// Overwrites the lock file with a new record stamped with the current local time.
        /// </summary>
        private bool CreateMutex()
        {
            try
            {
                return LockRecord.CreateLockRecord(this.sMutexId,this.sMutexFilePath);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error was occurred during CreateMutex.", ex);
            }
        }


        #region mutex file lock and record logic


        /// <summary>
        /// Exceptions are swallowed so disposal never throws, even if release fails or another
        /// owner holds the lock.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.ReleaseMutex();

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// In-memory form of the single-line lock record, with parsing from a file and formatting
        /// back to text.
        /// </summary>
        private class LockRecord
        {
            #region private constant fields
            /// <summary>
            /// The id follows the first comma; an id that contains a comma is cut at that comma on
            /// reading and will not match its own owner.
            /// </summary>
            private const string mutexRecordFormat = @"{0},{1}";
            /// <summary>
            /// Seconds are the finest unit stored, so timestamps read back lose sub-second
            /// precision.
            /// </summary>
            private const string timeStampStringFormat = @"ddMMyyyyHHmmss";
            #endregion



            #region private fields
            private DateTime _TimeStamp;
            private string _MutexId;

            private string _FilePath;

            char cSplitChar = ',';
            #endregion


            #region ctors and factories

            /// <summary>
            /// Reads only the first line of the file; anything after it is ignored.
            /// </summary>
            public LockRecord(string sFilePath)
            {
                try
                {
                    if (string.IsNullOrEmpty(sFilePath))
                        throw new Exception("sFilePath parameter is empty");

                    if (!File.Exists(sFilePath))
                        throw new Exception("sFilePath was not found");

                    var record = string.Empty;

                    using (var sr = SecureStream.GetStreamReader(sFilePath))
                    {
                        record = sr.ReadLine();
                        sr.Close();
                    }

                    this.ParseRecordString(record);
                }
                catch (LockRecordInvalidException)
                {
                    // Rethrown unchanged so TryUpdateTimeStamp can tell a corrupt record from
                    // other read failures.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Exception("An unexpected error was occurred during LockRecord parsing.", ex);
                }
            }


            public LockRecord(DateTime timeStamp, string mutexId)
            {
                try
                {
                    this.dtTimeStamp = timeStamp;
                    this.sMutexId = mutexId;
                }
                catch (Exception ex)
                {
                    throw new Exception("An unexpected error was occurred during LockRecord parsing.", ex);
                }
            }

            #endregion


            #region public properties
            public DateTime dtTimeStamp { get => _TimeStamp; set => _TimeStamp = value; }

            public string sMutexId { get => _MutexId; set => _MutexId = value; }

            public string sFilePath { get => _FilePath; set => _FilePath = value; }
            #endregion


            #region methods

            /// <summary>
            /// Any failure here, including an empty line, a bad timestamp or a missing id field,
            /// becomes LockRecordInvalidException.
            /// </summary>
            private void ParseRecordString(string sRecord)
            {
                try
                {
                    if (string.IsNullOrEmpty(sRecord))
                        throw new Exception("sRecord parameter is empty");

                    var items = sRecord.Split(cSplitChar);

                    if (items == null)
                        throw new LockRecordInvalidException();

                    if (items.Length < 1)
                        throw new LockRecordInvalidException();

                    this.dtTimeStamp = DateTime.ParseExact(items[0], timeStampStringFormat, CultureInfo.InvariantCulture);

                    // A line with no comma yields a single item, so this index throws and the
                    // catch below reports the record as invalid.
                    this.sMutexId = items[1].Trim();
                }
                catch
                {
                    //error in parsing message.
                    throw new LockRecordInvalidException();
                }
            }

            public override string ToString()
            {
                return string.Format(mutexRecordFormat, this.dtTimeStamp.ToString(timeStampStringFormat, CultureInfo.InvariantCulture), this.sMutexId);
            }

            /// <summary>
            /// The writer is opened with append set to false, so any existing record is replaced;
            /// the result only reports whether the file exists afterwards.
            /// </summary>
            public static bool CreateLockRecord(string sMutexID, string sTargetFilePath)
            {
                try
                {
                    using (var sw = SecureStream.GetStreamWriter(sTargetFilePath, false))
                    {
                        sw.WriteLine(new LockRecord(DateTime.Now, sMutexID).ToString());
                        sw.Close();
                    }

                    return File.Exists(sTargetFilePath);
                }
                catch (Exception ex)
                {
                    throw new Exception("An unexpected error was occurred during CreateLockRecord parsing.", ex);
                }

            }

            /// <summary>
            /// For example, with a timeout of 10 and a timestamp of 12:00:00, the record stays
            /// valid through 12:10:00 and is expired from 12:10:01, since the comparison is strict.
            /// </summary>
            public bool IsExpired(int iTimeOutInMinutes)
            {
                try
                {
                    var dtNow = System.DateTime.Now;
                    var dtTimestamp = this.dtTimeStamp;

                    return dtTimestamp.AddMinutes(iTimeOutInMinutes) < dtNow;
                }
                catch (Exception ex)
                {
                    throw new Exception("An unexpected error was occurred during check IsExpired.", ex);
                }
            }

            #endregion
        }


        /// <summary>
        /// Marks an unreadable lock record, so callers can separate it from I/O or other errors.
        /// </summary>
        private class LockRecordInvalidException
        :Exception
        {
            public LockRecordInvalidException()
                : base()
            { }
        }
        #endregion
    }
}
