/*
 * Holds two keyed collections of instance lists for one organization, one for computers and one
 * for shares, and answers whether a given list is already in either one. IsListExist picks the
 * collection by level and hands off to CheckIfExist. CheckIfExist first tries a keyed lookup by
 * the list's Id string, then scans a snapshot of the stored lists by Guid. GetKey returns OrgId,
 * which is how OrganizationsControllersLists files each object. Set saves nothing itself; it only
 * raises SaveRequest for whoever subscribed.
 */
using System;
using System.Diagnostics;

using CalnoRix.Configuration;
using CalnoRix.General;

namespace Dashboards.Shared
{
   public  class ControllersInstancesList : IKeyedItem
    {
        /// <summary>
        /// Each read builds a new, empty object, so changes made to one returned value are not seen
        /// through the next read.
        /// </summary>
        public static ControllersInstancesList Default
        {
            get
            {
                return new ControllersInstancesList();
            }
            private set
            {

            }
        }

        /// <summary>
        /// Specifies if given list of instances already exist in the controllers pane.
        /// </summary>
        /// <param name="instancesList"> List of instances to check its existblity </param>
        /// <param name="level"> Computers or storages </param>
        public bool IsListExist (InstancesList instancesList, InstanceListLevel level)
        {
            try
            {
                if(instancesList == null)
                    return false;

                switch (level)
                {
                    case InstanceListLevel.Computers:
                        return CheckIfExist(instancesList, ComputerListsCollection);
                    case InstanceListLevel.Shares:
                        return CheckIfExist(instancesList, SharesListsCollection);
                    // Any level other than Computers or Shares is reported as not existing rather
                    // than as an error.
                    default:
                        return false;
                }
            }
            catch (Exception e2)
            {
                // Failures are logged as a warning and returned as false, so a caller gets the
                // same answer for an error as for a missing list.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during enum list of instances of the controllers pane.Error: {0}",
                         sxEventLog.GetExceptionDescription(e2, true)), new object[0]);
                return false;
            }

        }

        /// <summary>
        /// The keyed lookup uses Id.ToString(), which matches InstancesList.GetKey. If it misses,
        /// the stored lists are copied to an array under the lock and scanned outside it, comparing
        /// each Guid directly, so the result does not depend on the key a list was stored under.
        /// </summary>
        private bool CheckIfExist (InstancesList vInstancesList, KeyedConfigurationCollection<InstancesList> MultiLists)
        {
            InstancesList[] vInstances = null;

            lock (_mDataConfigInstances)
            {
                if (MultiLists.TryGetValue(vInstancesList.Id.ToString(), out InstancesList retVal))
                    return true;

                vInstances = new InstancesList[MultiLists.Count];
                MultiLists.Values.CopyTo(vInstances, 0);
            }

            Guid id = vInstancesList.Id;
            foreach (var list in vInstances)
            {
                if (id.CompareTo(list.Id) == 0)
                {
                    return true;
                }
            }

            return false;
        }



        #region Publics
        public ControllersInstancesList()
        {
            ComputerListsCollection = new KeyedConfigurationCollection<InstancesList>();
            SharesListsCollection = new KeyedConfigurationCollection<InstancesList>();
        }

        public KeyedConfigurationCollection<InstancesList> ComputerListsCollection
        {
            get
            {
                return _multiComputersLists;
            }
            set
            {
                _multiComputersLists = value;
            }
        }

        public KeyedConfigurationCollection<InstancesList> SharesListsCollection
        {
            get
            {
                return _multiSharesLists;
            }

            set
            {
                _multiSharesLists = value;
            }
        }

        public string OrgId
        {
            get { return _orgId; }
            set { _orgId = value; }
        }

        public event EventHandler SaveRequest;

        /// <summary>
        /// Raises SaveRequest with empty arguments; with no subscriber it does nothing.
        /// </summary>
        public void Set()
        {
            if (SaveRequest != null)
            {
                SaveRequest(this, EventArgs.Empty);
            }
        }
        #endregion Publics

        #region Privates

        private KeyedConfigurationCollection <InstancesList> _multiComputersLists;
        private KeyedConfigurationCollection <InstancesList> _multiSharesLists;

        private string _orgId;

        /// <summary>
        /// Lock object taken only by CheckIfExist; the two collection properties are read and
        /// replaced without it.
        /// </summary>
        private object _mDataConfigInstances = new object();

        #endregion Privates

        public string GetKey()
        {
            return OrgId;
        }
    }
}
