using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;



namespace UserManagement.DataContracts
{
    /// <summary>
    /// Describes a directory domain and its forest. The result for the current domain is cached
    /// once, and results are indexed by lower-cased domain and forest name.
    /// </summary>
    public class EnvironmentInfo
    {
        private string _retrieveError;
        private static object guard = new object();
        private static Dictionary<string, EnvironmentInfo> _DictDomains = new Dictionary<string, EnvironmentInfo>();
        private static object guardDictDomains = new object();
        private static EnvironmentInfo _instance;
        /// <summary>
        /// Shared sentinel whose Guids are all Guid.Empty, so IsEmpty() returns true for it.
        /// </summary>
        public static readonly EnvironmentInfo Empty = new EnvironmentInfo();


        private EnvironmentInfo()
        {
        }

        public string ForestName { get; private set; }
        public string SiteName { get; private set; }

        public Guid ForestGuid { get; private set; }

        public Guid NtAccountId { get; private set; }

        public Guid DomainGuid { get; private set; }

        public string DomainName { get; private set; }



        /// <summary>
        /// Shows the forest name when it is known. Otherwise it falls back to the domain name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(ForestName))
                {
                    return ForestName;
                }
                return DomainName;
            }
        }



        /// <summary>
        /// Holds the message of the last failure during creation. It can be set even when creation
        /// succeeded, because the NT account and forest steps only record their errors.
        /// </summary>
        public string GetError()
        {
            return _retrieveError;
        }

        /// <summary>
        /// Empty only when both the forest and domain Guids are unset.
        /// </summary>
        public bool IsEmpty()
        {
            return ForestGuid == Guid.Empty && DomainGuid == Guid.Empty;
        }


        /// <summary>
        /// Returns the cached instance for the current domain. On failure the result is returned
        /// but not cached, so the next call tries again.
        /// </summary>
        public static EnvironmentInfo GetEnvironmentInfo()
        {
            EnvironmentInfo ret = new EnvironmentInfo();
            lock (guard)
            {
                if (_instance != null)
                {
                    return _instance;
                }
                // This runs inside the lock, so concurrent first callers wait for a single
                // directory lookup.
                bool boRes = CreateInstanceWithDomainInfo(out ret, null);
                if (!boRes)
                {
                    return ret;
                }
                _instance = ret;
            }
            //index will be performed if the instance is empty
            IndexEnvironment(ret);
            return ret;
        }

        private static void IndexEnvironment(EnvironmentInfo ret)
        {
            lock (guardDictDomains)
            {
                if (!string.IsNullOrEmpty(ret.DomainName))
                {
                    _DictDomains[ret.DomainName.ToLower()] = ret;
                }
                if (!string.IsNullOrEmpty(ret.ForestName))
                {
                    _DictDomains[ret.ForestName.ToLower()] = ret;
                }
            }
            
        }


        /// <summary>
        /// Retrieves EnvironmentInfo for specific domain 
        /// </summary>
        public static EnvironmentInfo GetEnvironmentInfo(string sDomain)
        {
            if (string.IsNullOrEmpty(sDomain))
            {
                return GetEnvironmentInfo();
            }
            sDomain = sDomain.ToLower();
            EnvironmentInfo ret = new EnvironmentInfo();
            EnvironmentInfo retIndex = null;
            lock (guardDictDomains)
            {
                if (_DictDomains.TryGetValue(sDomain, out retIndex))
                {
                    return retIndex;
                }
            }
            lock (guard)
            {
                // Taking guard serializes the directory queries. Two callers that miss the index
                // can both create and then both index; the last one wins.
                bool boRes = CreateInstanceWithDomainInfo(out ret, sDomain);
                if (!boRes)
                {
                    return ret;
                }
            }
            IndexEnvironment(ret);
            return ret;
        }

        /// <summary>
        /// Resets instance to null so the object would be created again
        /// </summary>
        public static void Reset()
        {
            lock (guard)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Makes the Empty sentinel the current environment, so GetEnvironmentInfo() returns it
        /// without a directory lookup until Reset.
        /// </summary>
        public static void SetCurrentEnvironmentEmpty()
        {
            lock (guard)
            {
                _instance = Empty;
            }
        }




        /// <summary>
        /// get the relevant information by domain name
        /// </summary>
        private static bool CreateInstanceWithDomainInfo(out EnvironmentInfo ret, string sDomain)
        {
            ret = new EnvironmentInfo();
            bool boRes = false;
            dsDomain currentDomain = null;
            try
            {
                if (string.IsNullOrEmpty(sDomain))
                {
                    currentDomain = dsCache.Domains.GetDomain();
                }
                else
                {
                    currentDomain = dsCache.Domains.GetDomain(sDomain);
                }
                // objectGUID comes back from the directory as a byte array, which is turned into a
                // Guid.
                Guid domainGuid = new Guid((byte[])currentDomain.GetADProp("objectGUID"));
                ret.DomainGuid = domainGuid;
                ret.DomainName = currentDomain.sDNSName;
                boRes = true;
            }
            catch (Exception ex)
            {
                ret._retrieveError = ex.Message;
                System.Diagnostics.Trace.WriteLine(string.Format("Error while retrieving environment info domain information.\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
                boRes = false;
                return boRes;
            }
            try
            {
                //we've got a specific connection to the directory service
                //take the nt account object by the credentials
                //if not specified than we get the nt account access by 
                //the signed in user
                ADConnection connection = dsCache.Domains.GetPrimaryADConnection();
                // With a fully configured primary connection, the account is resolved from its
                // credentials. Otherwise the signed-in user is used.
                if (connection != null && (connection.IsFullySet()))
                {
                    using (DirectoryEntry ntAccountEntry = dsUser.GetUserDEFromCreds(connection.GetCredntials()))
                    {
                        object guid = ntAccountEntry.InvokeGet("objectGUID");
                        ret.NtAccountId = new Guid((byte[])guid);
                    }
                }
                else
                {
                    dsUser NtAccount = new dsUser();
                    ret.NtAccountId = new Guid((byte[])NtAccount.GetADProp("objectGUID"));
                }
            }
            catch (Exception ex)
            {
                //we are handling exception within the method,
                //the nt account guid is optional
                System.Diagnostics.Trace.WriteLine(string.Format("Error while retrieving environment info nt account information.\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
                //in case we've got general exception, we need to record
                //to be able to show up the message to the user
                ret._retrieveError = ex.Message;
            }
            
            // Defensive check: boRes is already true whenever this point is reached.
            if (!boRes || currentDomain == null)
            {
                return false;
            }
            try{
                // If the forest lookup fails, ForestGuid stays empty, so IsEmpty depends on
                // DomainGuid alone.
                ret.ForestName = currentDomain.oForest.Name;
                using (DirectoryEntry forestEntry = currentDomain.oForest.RootDomain.GetDirectoryEntry())
                {
                    ret.ForestGuid = new Guid((byte[])forestEntry.InvokeGet("objectGuid"));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Error while retrieving environment forest info\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
                ret._retrieveError = ex.Message;
            }
            
            return boRes;

        }


        /// <summary>
        /// Checks if the given other EnvironmentInfo
        /// "Matches" to ourselves.
        /// Matching is defined if one of the following:
        /// 1) The forest names are the same.
        /// 2) The domain names are the same.
        /// </summary>
        public bool Match(EnvironmentInfo other)
        {
            // other must not be null.
            return (Match(other.ForestName) || Match(other.DomainName));
        }
        /// <summary>
        /// Checks if this result is matching the given domain.
        /// Both forest name and domain name checked
        /// </summary>
        public bool Match(String domain)
        {
            // An empty name never matches, even when this instance's names are empty too.
            if (string.IsNullOrEmpty(domain))
            {
                return false;
            }
            // The comparison ignores case, so "CORP.local" matches "corp.local".
            return (string.Compare(ForestName, domain, true) == 0 || string.Compare(DomainName, domain, true) == 0);
        }



    }
}
