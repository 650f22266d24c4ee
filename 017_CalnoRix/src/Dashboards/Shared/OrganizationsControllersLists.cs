/*
 * Maps organization ids to their ControllersInstancesList and guards lookup and insertion with a
 * private lock; Default returns a new, empty map on every read.
 */
using CalnoRix.Configuration;



namespace Dashboards.Shared
{
    public class OrganizationsControllersLists
    {
        public static OrganizationsControllersLists Default
        {
            get
            {
                return new OrganizationsControllersLists();
            }
            private set
            {

            }
        }

        public OrganizationsControllersLists()
        {
            OrganizationsInstancesList = new KeyedConfigurationCollection<ControllersInstancesList>();
        }

        public KeyedConfigurationCollection<ControllersInstancesList> OrganizationsInstancesList {get; set; }

        /// <summary>
        ///  Gets controllersInstanceslist for the given OrgId
        /// </summary>
        public bool TryGetControllersInstancesList(string orgId, out ControllersInstancesList ret)
        {
            lock (_mDataConfigInstances)
            {
                return OrganizationsInstancesList.TryGetValue(orgId, out ret);
            }
        }

        /// <summary>
        /// Adds the given controllerinstanceslist for the organization in the list
        /// </summary>
        public void AddOrganizationLists(ControllersInstancesList ret)
        {
            lock (_mDataConfigInstances)
            {
                // Stored under ret.OrgId, the same value its GetKey returns; an existing entry for
                // that organization is replaced, not merged, and a null argument throws when OrgId
                // is read.
                OrganizationsInstancesList[ret.OrgId] = ret;
            }

        }


        #region Privates
        object _mDataConfigInstances = new object();
        #endregion Privates

    }
}
