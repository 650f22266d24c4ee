using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton.Models;

namespace Auditing.Interfaces
{
    /// <summary>
    /// Audits what a configuration controller sends to the configuration service: the request's
    /// updates and removals against the server's models before it goes out, and the answer.
    /// </summary>
    public interface IConfigurationControllerAudit
    {
        /// <summary>Writes the request's entries; false when they could not be written.</summary>
        bool AuditConfigurationRequest<TContract>(ModelVersion version, Dictionary<string, TContract> pendingUpdates, HashSet<string> pendindRemoval,
            Dictionary<string, TContract> serverModel) where TContract : IConfigurationContract;

        void AuditConfigurationResponse(ModelVersion version, bool succes, string error);
    }
}
