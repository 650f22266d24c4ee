using Entities = ObviNex.API.Model;
using ObviNex.API.Settings;

namespace ObviNex.API.Services
{
    /// <summary>
    /// Base class for cloud accessor factory
    /// Uses Factory pattern for loose coupling of dependencies
    /// </summary>
    public abstract class CloudAccessorFactory
    {
        public abstract IObviNexAccessor CreateCloudAccessor(string version, ConnectionInfo connectionInfo);

        /// <summary>
        /// Returns the assigned factory, or a new stub factory when none is assigned
        /// </summary>
        public static CloudAccessorFactory Factory
        {
            // Nothing is cached: while unassigned, every read builds a fresh stub factory, and
            // assigning null brings that fallback back.
            get => _Factory ?? new Stubs.StubCloudAccessorFactory();
            set => _Factory = value;
        }
        private static CloudAccessorFactory _Factory;

        /// <summary>
        /// Defaults to false; subclasses may override it.
        /// </summary>
        public virtual bool IsEmpty()
        {
            return false;
        }
    }
}
