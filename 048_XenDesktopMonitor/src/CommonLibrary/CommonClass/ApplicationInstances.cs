using System;
using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    public static class ApplicationInstances
    {
        // Session types of the monitor: 0 is a desktop session, 1 an application session.
        private const int DesktopSessionType = 0;
        private const int ApplicationSessionType = 1;

        /// <summary>
        /// Builds the instance records keyed by instance id, and fills the lookups by user,
        /// application, machine and session, which hold what runs. Instances without a user, machine
        /// or session key are left out of that lookup only; an ended instance is left out of all.
        /// </summary>
        public static Dictionary<string, FluentApplicationInstancesDefinition> CreateApplicationInstances(List<CommonApplicationInstance> instances, ref ApplicationInstancesDictionaries dictionaries)
        {
            var result = new Dictionary<string, FluentApplicationInstancesDefinition>();
            foreach (var instance in instances ?? new List<CommonApplicationInstance>())
            {
                var definition = new FluentApplicationInstancesDefinition
                {
                    Id = instance.Id,
                    ApplicationId = instance.ApplicationId,
                    Name = instance.Name,
                    PublishedName = instance.PublishedName,
                    ApplicationPath = instance.ApplicationPath,
                    SessionKey = instance.SessionKey,
                    SessionType = instance.SessionType,
                    MachineId = instance.MachineId,
                    MachineName = instance.MachineName,
                    DesktopGroup = instance.DesktopGroup,
                    DeliveryGroupName = instance.DeliveryGroupName,
                    UserId = instance.UserId,
                    SID = instance.SID,
                    UPN = instance.UPN,
                    StartDate = instance.StartDate,
                    EndDate = instance.EndDate,
                    Instances = instance.instances
                };
                result[definition.Key] = definition;

                // An ended instance keeps its record but no longer runs anywhere.
                if (instance.EndDate.HasValue)
                    continue;

                AddToList(dictionaries.appinstanceDictionary, instance.ApplicationId.ToString(), definition);

                string user = !string.IsNullOrEmpty(instance.UPN) ? instance.UPN : instance.SID;
                if (!string.IsNullOrEmpty(user))
                    AddToList(dictionaries.usersApps, user, instance.Name);

                if (instance.SessionKey != Guid.Empty)
                    AddToList(dictionaries.sessionsApps, instance.SessionKey.ToString(), instance.Name);

                if (!string.IsNullOrEmpty(instance.MachineId))
                {
                    if (!dictionaries.machinesDict.TryGetValue(instance.MachineId, out var machine))
                    {
                        machine = new MachineApplicationsInfo();
                        dictionaries.machinesDict[instance.MachineId] = machine;
                    }

                    machine.Applications.Add(instance.Name);
                    if (instance.SessionType == ApplicationSessionType)
                        machine.NumOfApplicationInstances += instance.instances;
                    else if (instance.SessionType == DesktopSessionType)
                        machine.NumOfDesktopInstance += instance.instances;
                }
            }

            return result;
        }

        /// <summary>
        /// The instances of the last collection that the current one no longer holds, marked as
        /// ended at the given time unless they already carry an end date.
        /// </summary>
        public static Dictionary<string, FluentApplicationInstancesDefinition> FindRemovedInstances(Dictionary<string, FluentApplicationInstancesDefinition> current, Dictionary<string, FluentApplicationInstancesDefinition> last, DateTime timestamp)
        {
            var removed = new Dictionary<string, FluentApplicationInstancesDefinition>();
            foreach (var instance in last)
            {
                if (current.ContainsKey(instance.Key))
                    continue;

                if (!instance.Value.EndDate.HasValue)
                    instance.Value.EndDate = timestamp;
                removed[instance.Key] = instance.Value;
            }

            return removed;
        }

        private static void AddToList<T>(Dictionary<string, List<T>> dictionary, string key, T value)
        {
            if (!dictionary.TryGetValue(key, out var list))
            {
                list = new List<T>();
                dictionary[key] = list;
            }

            list.Add(value);
        }
    }
}
