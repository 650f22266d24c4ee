/*
 * Implements the selector by returning the first connection server in the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace HorizonRestProvider
{
    // Default implementation - selects the first connection server
    internal class DefaultConnectionServerSelector : IConnectionServerSelector
    {
        public string SelectConnectionServer(List<string> connectionServersList)
        {
            if (connectionServersList != null && connectionServersList.Count > 0)
            {
                return connectionServersList.First();
            }
            // Null means no server could be chosen, because the list was null or empty.
            return null;
        }
    }
}
