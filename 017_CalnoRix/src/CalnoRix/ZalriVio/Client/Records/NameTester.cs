/*
 * Keeps one name per Guid and reports when an id comes back with a different name. AddItem
 * compares names under a lock, ignoring case. On a mismatch it saves the new name in
 * mRejectedItems and throws, and its own catch logs the message at error level, so callers never
 * get the exception. Instance creates a shared object on first read and returns it afterwards.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Holds a collection of all items' name and id.
    /// Checks that there is not name with thesame id.
    /// Can be used in debugging, probably not neccessary when deploying the client
    /// </summary>
    public class NameTester
    {
        static NameTester mInstance;

        private readonly Dictionary<Guid, string> mNameCash = new Dictionary<Guid, string>();
        private readonly object mLockObject = new object();
        private static readonly ILog LOG = LogManager.GetLogger(typeof(NameTester));
        private Dictionary<Guid, string> mRejectedItems = new Dictionary<Guid, string>();

        public NameTester()
        {
        }

        public static NameTester Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new NameTester();

                return mInstance;
            }
        }

        public void AddItem(string name, Guid id)
        {
            try
            {

                lock (mLockObject)
                {
                    string oldName;
                    // The first time an id is seen, the check is skipped; a repeat that differs
                    // only by case, such as "Disk" then "DISK", passes.
                    if (mNameCash.TryGetValue(id, out oldName))
                    {
                        if (string.Compare(oldName, name, true) != 0)
                        {
                            mRejectedItems[id] = name;
                            throw new Exception("Id collision : "+id+", the name is : "+name);
                           
                        }
                    }

                    // Only a new id or a case-insensitive match reaches here, and the latest
                    // spelling replaces the stored one; after a collision the throw skips this, so
                    // the old name stays.
                    mNameCash[id] = name;

                }

            }
            catch (Exception ex)
            {
                LOG.Error(ex.Message,ex);
            }
        }
    }
}
