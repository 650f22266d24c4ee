/*
 * Keeps a process-wide cache from a record's oGuid to a local-admin flag, and a thin provider that
 * hands permission evaluation and cache clearing for a record to SecurityPolicyFactory.Instance.
 * The static LocalAdminCache methods all go through one lazily built instance. A single lock
 * object guards that instance's creation and every read or write of its map.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System;
using System.Collections.Generic;


namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class LocalAdminCache
    {
        /// <summary>
        /// Built on the first use of Instance; taking lockObj there means only one instance is
        /// created even when threads race.
        /// </summary>
        static LocalAdminCache singleton;
        Dictionary<Guid, bool> AdminSidCache;
        LocalAdminCache()
        {
            AdminSidCache = new Dictionary<Guid, bool>();
        }
        static object lockObj = new object();
        static LocalAdminCache Instance { get { lock (lockObj) { if (singleton == null) { singleton = new LocalAdminCache(); } return singleton; } } }

        /// <summary>
        /// Returns false both for a record cached as non-admin and for one never cached, because
        /// TryGetValue leaves the default false on a miss.
        /// </summary>
        public static bool IsLocalAdminOn(ISecurableRecord record)
        {
            return Instance.IsAdmin(record);
        }
        /// <summary>
        /// Overwrites any earlier flag for the same oGuid, so the last call wins.
        /// </summary>
        public static void Update(ISecurableRecord record, bool isAdmin)
        {
            Instance.UpdateCache(record, isAdmin);
        }
        public static void Clear()
        {
            Instance.clearAll();
        }
        /// <summary>
        /// After this a lookup for the record returns false again until Update is called.
        /// </summary>
        public static void Clear(ISecurableRecord record)
        {
            Instance.clearRecord(record);
        }

        void UpdateCache(ISecurableRecord record, bool isAdmin)
        {
            lock (lockObj)
            {
                AdminSidCache[record.oGuid] = isAdmin;
            }
        }
        bool IsAdmin(ISecurableRecord record)
        {
            bool retVal = false;
            //just read can be synchronized too
            lock (lockObj)
            {
                AdminSidCache.TryGetValue(record.oGuid, out retVal);
            }
            return retVal;
        }
        void clearRecord(ISecurableRecord record)
        {
            lock (lockObj)
            {
                AdminSidCache.Remove(record.oGuid);
            }
        }
        void clearAll()
        {
            lock (lockObj)
            {
                AdminSidCache.Clear();
            }
        }
    }

    public class PermissionsEvaluationProvider : IPermissionsEvaluationProvider
    {
        public PermissionsEvaluationProvider()
        {
        }
        /// <summary>
        /// Passes null as the factory's last argument; user may itself be null.
        /// </summary>
        public void Evaluate(ISecurableRecord record, string permissionKey, PrincipleContext user = null)
        {
            SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record, permissionKey, user, null);
        }

        public void ClearCache(ISecurableRecord record)
        {
            SecurityPolicyFactory.Instance.ClearRecordFromCache(record);
        }
    }
}
