/*
 * Builds the accessor for a given version and connection. A default HTTP call decorator, a
 * reporter for connection events and a calls monitor that reads the decorator's Stats are passed
 * to a new ObviNexAccessor.
 */
namespace ObviNex.API
{
    using Monitoring;
    using ObviNex.API.HttpCallDecorators;
    using ObviNex.API.Services;

    /// <summary>
    /// CloudAccessor factory
    /// </summary>
    public class ObviNexAccessorFactory : CloudAccessorFactory
    {
        public ObviNexAccessorFactory() : base()
        {}
       
        /// <summary>
        /// Create a ObviNex accessor
        /// </summary>
        public override IObviNexAccessor CreateCloudAccessor(string version, ConnectionInfo connectionInfo)
        {
            var decorator = new DefaultHttpCallDecorator();
            var logger = new ConnectionEventReporter(connectionInfo);

            var postProcessor = new HttpCallsMonitor(decorator.Stats);
            return new ObviNexAccessor(decorator, version, logger, postProcessor);
        }
    }
}
