/*
 * Holds a connection's information sources keyed by SourceId. Each Add, Remove and Clear is
 * mirrored into the agents state repository of the connection's provider unless the connection has
 * SkipStateReporting set. Values, ContainsKey and TryGetValue read only the local dictionary.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class InformationSourcesCollection
    {
        private readonly AgentConnection _connection;

        private readonly Dictionary<Guid, ZalriVioInformationSource> _informationSources =
            new Dictionary<Guid, ZalriVioInformationSource>();

        public InformationSourcesCollection(AgentConnection connection)
        {
            // A null connection is rejected, since every reporting call and the repository lookup
            // go through it.
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        /// <summary>
        /// Looked up through the connection's provider on each access rather than cached.
        /// </summary>
        private IAgentsStateRepository _agentsStateRepository => _connection.ConnectionProvider.AgentsStateRepository;

        /// <summary>
        /// A live view that reflects later Add, Remove and Clear calls.
        /// </summary>
        public Dictionary<Guid, ZalriVioInformationSource>.ValueCollection Values =>
            _informationSources.Values;

        public void Add(ZalriVioInformationSource informationSource)
        {
            // The indexer replaces any source with the same SourceId instead of throwing, and the
            // repository is still told to add it.
            _informationSources[informationSource.SourceId] = informationSource;
            if (_connection.SkipStateReporting == false)
            {
                _agentsStateRepository.AddInformationSource(_connection.ToIdentity(),
                    informationSource.GetInformationSourceInfo());
            }
        }

        public void Remove(Guid sourceId)
        {
            // The repository removal is sent even when the id was absent and removed is false.
            bool removed = _informationSources.Remove(sourceId);
            if (_connection.SkipStateReporting == false)
            {
                _agentsStateRepository.RemoveInformationSource(_connection.ToIdentity(), sourceId);
            }
        }

        public void Clear()
        {
            _informationSources.Clear();
            if (_connection.SkipStateReporting == false)
            {
                _agentsStateRepository.RemoveAllInformationSources(_connection.ToIdentity());
            }
        }

        public bool ContainsKey(Guid sourceId)
        {
            return _informationSources.ContainsKey(sourceId);
        }

        public bool TryGetValue(Guid sourceId, out ZalriVioInformationSource source)
        {
            return _informationSources.TryGetValue(sourceId, out source);
        }
    }
}
