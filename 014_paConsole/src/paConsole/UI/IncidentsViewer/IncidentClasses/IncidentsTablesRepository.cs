/*
 * Caches incident property dictionaries for three kinds of table. The types table has a single
 * dictionary, while the groups and instances tables each have one dictionary per incident type.
 * SaveRepository stores a dictionary under an info type and incident type, and
 * TryGetRepositoryForTable reads it back, returning false when no usable dictionary is stored.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace paConsole.UI.IncidentsViewer.IncidentClasses
{
    public class IncidentsTablesRepository
    {
        public IncidentsTablesRepository()
        {
            GroupsRepository = new Dictionary<eIncidentType, Dictionary<string, IncidentPropertyRepository>>();
            InstancesRepository = new Dictionary<eIncidentType, Dictionary<string, IncidentPropertyRepository>>();
        }

        /// <summary>
        /// Null until a types dictionary is saved; unlike the other two, it is not keyed by
        /// incident type.
        /// </summary>
        public Dictionary<string, IncidentPropertyRepository> TypesRepository { get; set; } = null;
        public Dictionary<eIncidentType, Dictionary<string, IncidentPropertyRepository>> GroupsRepository { get; set; } = null;
        public Dictionary<eIncidentType, Dictionary<string, IncidentPropertyRepository>> InstancesRepository { get; set; } = null;


        /// <summary>
        /// For the types table the incidentType argument is ignored. For groups and instances it
        /// returns false when no entry exists for that incident type or when the stored entry is
        /// null.
        /// </summary>
        public bool TryGetRepositoryForTable(eIncidentsInfoType infoType, eIncidentType incidentType,
            out Dictionary<string, IncidentPropertyRepository> dict)
        {
            dict = null;
            switch (infoType)
            {
                case eIncidentsInfoType.IncidentsTypes:
                    dict = TypesRepository;
                    return TypesRepository != null;
                case eIncidentsInfoType.IncidentsGroups:
                    if (!GroupsRepository.TryGetValue(incidentType, out dict) || dict == null)
                        return false;
                    break;
                case eIncidentsInfoType.IncidentsInstances:
                    if (!InstancesRepository.TryGetValue(incidentType, out dict) || dict == null)
                        return false;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Overwrites any dictionary already stored for the same key. Saving null is accepted, and
        /// a later lookup for that key then returns false.
        /// </summary>
        public void SaveRepository(eIncidentsInfoType infoType, eIncidentType incidentType,
            Dictionary<string, IncidentPropertyRepository> dict)
        {
            switch (infoType)
            {
                case eIncidentsInfoType.IncidentsTypes:
                    TypesRepository = dict;
                    break;
                case eIncidentsInfoType.IncidentsGroups:
                    GroupsRepository[incidentType] = dict;
                    break;
                case eIncidentsInfoType.IncidentsInstances:
                    InstancesRepository[incidentType] = dict;
                    break;
            }
        }
    }
}
