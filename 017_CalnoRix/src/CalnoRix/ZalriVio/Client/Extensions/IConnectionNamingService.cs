using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    /// <summary>
    /// Callers pass the names already in use so the returned name never clashes with any of them.
    /// </summary>
    public interface IConnectionNamingService
    {
        /// <summary>
        /// Gets a automatically proposed name to a connection while that name does not exist in another connection.
        /// </summary>
        /// <param name="name">The proposed name.</param>
        /// <param name="existingNames">Connection to be checked for name clashes.</param>
        /// <returns>A non-clashing name if the proposed name is a clash. Otherwise, the proposed name.</returns>
        string GetConnectionName(string name, IReadOnlyCollection<string> existingNames);
    }
}
