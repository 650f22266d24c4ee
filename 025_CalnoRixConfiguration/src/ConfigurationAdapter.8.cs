/*
 * Adds two nested holders to the generic ConfigurationAdapter. One is a load result that carries
 * an elements object, its instance status and a cancellation flag. The other is a private record
 * that bundles a controller, a SyncMethod and a data object for one controller sync call.
 */
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration
{
    public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T>
        where T : class
    {
        #region common interface
        protected partial class LoadConfigurationObjectResult
        {
            /// <summary>
            /// Each property here reads and writes its backing field directly with no checks, so
            /// null or any other value is stored as given.
            /// </summary>
            public ConfigurationBaseObject ElementsObject
            {
                get { return c3d524bdf5a540e763365ba880945a3a4; }
                set { c3d524bdf5a540e763365ba880945a3a4 = value; }
            }
            public CalnoRix.Configuration.Communicaton.Models.InstanceStatus Models
            {
                get { return c5643e729d1976da6538e4e48e06e56eb; }
                set { c5643e729d1976da6538e4e48e06e56eb = value; }
            }
            /// <summary>
            /// A plain flag: nothing in this class links it to the other two properties, so
            /// ElementsObject may still be set while this is true.
            /// </summary>
            public bool LoadIsCancelled
            {
                get { return c228dbf220cdb2a42010bba0152f5e1d2; }
                set { c228dbf220cdb2a42010bba0152f5e1d2 = value; }
            }
        }
        #endregion

        private class ControllerSyncCall
        {
            public IGeneralConfigurationController Controller { get; set; }
            public SyncMethod Method { get; set; }
            public object Data { get; set; }
            /// <summary>
            /// Stores the three arguments as given and checks none of them for null.
            /// </summary>
            public ControllerSyncCall(IGeneralConfigurationController controller, SyncMethod method, object data)
            {
                Controller = controller;
                Method = method;
                Data = data;
            }
        }
    }
}
