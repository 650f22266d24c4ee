/*
 * Factory that returns a new StubCloudAccessor on every call and ignores the version and
 * connection info it is given; CloudAccessorFactory.Factory falls back to it.
 */
using Entities = ObviNex.API.Model;
using ObviNex.API;
using ObviNex.API.Services;
using ObviNex.API.Settings;

namespace Stubs
{
    internal class StubCloudAccessorFactory : CloudAccessorFactory
    {
        public StubCloudAccessorFactory()
        { }
        public override IObviNexAccessor CreateCloudAccessor(string version, ConnectionInfo connectionInfo)
        {
            IObviNexAccessor rslt = new StubCloudAccessor();
            return rslt;
        }
    }
}
