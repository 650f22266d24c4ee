/*
 * Holds an agent's name, state, update time and information sources keyed by Id, and is never
 * changed in place. Each modifying method returns a new instance built through the private
 * constructor, which copies the source dictionary, so the original keeps its own sources. Equals
 * compares the scalar fields and then the sources in Id order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    public class AgentStateData
    {
        private readonly string _agentName;
        private readonly AgentState _state;
        private readonly DateTime _stateUpdateTimestamp;
        /// <summary>
        /// Keyed by each source's Id, so an instance holds at most one source per Id.
        /// </summary>
        private readonly Dictionary<Guid, InformationSourceData> _informationSources;

        public AgentStateData(string agentName, AgentState state, DateTime stateUpdateTimestamp)
        {
            _agentName = agentName;
            _state = state;
            _stateUpdateTimestamp = stateUpdateTimestamp;
            _informationSources = new Dictionary<Guid, InformationSourceData>();
        }

        /// <summary>
        /// The chained public constructor first sets an empty dictionary, and the body then
        /// replaces it with a copy of the given sources, so edits on the new instance do not reach
        /// the caller's dictionary.
        /// </summary>
        private AgentStateData(string agentName, AgentState state, DateTime stateUpdateTimestamp,
            IReadOnlyDictionary<Guid, InformationSourceData> informationSources) : this(agentName, state,
            stateUpdateTimestamp)
        {
            _informationSources = informationSources.ToDictionary(c => c.Key, c => c.Value);
        }

        public string AgentName => _agentName;

        public AgentState State => _state;

        public DateTime StateUpdateTimestamp => _stateUpdateTimestamp;

        public IReadOnlyCollection<InformationSourceData> InformationSources => _informationSources.Values;
        
        /// <summary>
        /// Takes the new name, state and timestamp from the arguments but carries over the current
        /// sources.
        /// </summary>
        public AgentStateData UpdateState(string agentName, AgentState state, DateTime stateUpdateTimestamp)
        {
            return new AgentStateData(agentName, state, stateUpdateTimestamp, _informationSources);
        }

        public AgentStateData AddInformationSource(InformationSourceData informationSourceData)
        {
            var copy = Clone();
            // Indexer assignment rather than Add, so a source whose Id is already present replaces
            // the old entry instead of throwing.
            copy._informationSources[informationSourceData.Id] = informationSourceData;

            return copy;
        }

        public AgentStateData RemoveInformationSource(Guid sourceId)
        {
            var copy = Clone();
            // Removing an Id that is not present leaves the copy equal to the original.
            copy._informationSources.Remove(sourceId);
            
            return copy;
        }

        public AgentStateData RemoveAllInformationSources()
        {
            var copy = Clone();
            copy._informationSources.Clear();
            
            return copy;
        }

        private AgentStateData Clone()
        {
            return new AgentStateData(AgentName, State, StateUpdateTimestamp, _informationSources);   
        }

        public bool Equals(AgentStateData other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The count check is needed because Zip stops at the shorter sequence, so two sources
            // would otherwise match three that begin with the same two; ordering both sides by Id
            // makes dictionary order irrelevant.
            return AgentName == other.AgentName && State == other.State &&
                   StateUpdateTimestamp == other.StateUpdateTimestamp && InformationSources.Count == other.InformationSources.Count &&
                   this.OrderedInformationSources().Zip(other.OrderedInformationSources(), (first, second) => (first, second))
                       .All(pair => pair.Item1.Equals(pair.Item2));
        }

        private IEnumerable<InformationSourceData> OrderedInformationSources()
        {
            return InformationSources.OrderBy(source => source.Id);
        }
    }
}
