/*
 * Holds a single settable maximum connection count for the data services.
 */
namespace HorizonDataServices
{
    internal class ConnectionLimitSettings
    {
        public ConnectionLimitSettings()
        {
        }

        public int MaxConnections { 
            get;
            set;
        }
    }
}
