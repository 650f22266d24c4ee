/*
 * Holds the settings that decide which queries a collection runs and how large each page is. Most
 * queries are on by default, users is off, and the page size is 100. CopyFrom and EmptyOptions
 * both work by reflection over the public properties, so any new property takes part in both
 * without changes to either method.
 */
namespace ObviNex.API
{
    public class CollectionOptions
    {
        private int pageSize = 100;
        private bool machinesQueryEnabled = true;
        private bool sessionsQueryEnabled = true;
        /// <summary>
        /// The users query is the only flag that is off by default.
        /// </summary>
        private bool usersQueryEanbeld = false;
        private bool appsQueryEnabled = true;
        private bool appInstancesQueryEnabled = true;

        public CollectionOptions()
        {

        }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public bool MachinesQueryEnabled
        {
            get { return machinesQueryEnabled; }
            set { machinesQueryEnabled = value; }
        }

        public bool SessionsQueryEnabled
        {
            get { return sessionsQueryEnabled; }
            set { sessionsQueryEnabled = value; }
        }

        public bool UsersQueryEanbeld
        {
            get { return usersQueryEanbeld; }
            set { usersQueryEanbeld = value; }
        }

        public bool AppsQueryEnabled
        {
            get { return appsQueryEnabled; }
            set { appsQueryEnabled = value; }
        }

        public bool AppInstancesQueryEnabled
        {
            get { return appInstancesQueryEnabled; }
            set { appInstancesQueryEnabled = value; }
        }

        /// <summary>
        /// Copies every public property that can be both read and written, using the argument's
        /// runtime type. A null argument throws at GetType.
        /// </summary>
        public void CopyFrom(CollectionOptions collectionOptions)
        {
            foreach (var property in collectionOptions.GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    var value = property.GetValue(collectionOptions, null);
                    property.SetValue(this, value, null);
                }
            }
        }

        /// <summary>
        /// Gives options with PageSize 0 and all five query flags false, starting from a fresh
        /// instance so the defaults are overwritten.
        /// </summary>
        public static CollectionOptions EmptyOptions()
        {
            var collectionOptions = new CollectionOptions();
            foreach (var property in collectionOptions.GetType().GetProperties())
            {
                if (property.CanWrite)
                {
                    // Only bool and int properties are reset. A property of any other type would
                    // keep its default value.
                    if (property.PropertyType == typeof(bool))
                    {
                        property.SetValue(collectionOptions, false);
                    }
                    if (property.PropertyType == typeof(int))
                    {
                        property.SetValue(collectionOptions, 0);
                    }
                }
            }
            return collectionOptions;
        }
    }
}
