using System.Collections.Generic;
using System.Linq;

namespace CommonLibrary.CommonClass
{
    public static class PublishedApplications
    {
        /// <summary>
        /// Machine id to the delivery group it is in.
        /// </summary>
        public static Dictionary<string, DeliveryGroupShortData> CreateMachineToDGMapping(Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup)
        {
            var mapping = new Dictionary<string, DeliveryGroupShortData>();
            foreach (var deliveryGroup in machinesByDeliveryGroup.Values)
            {
                var shortData = new DeliveryGroupShortData { Id = deliveryGroup.Id, Name = deliveryGroup.Name };
                foreach (var machine in deliveryGroup.Machines ?? new List<CommonMachine>())
                {
                    mapping[machine.Id.ToString()] = shortData;
                }
            }

            return mapping;
        }

        /// <summary>
        /// Builds the published applications keyed by id. applicationsOnMachines receives, per
        /// machine id, the name of every application published on a delivery group the machine is
        /// in; the instance counts come from the instances by application id.
        /// </summary>
        public static Dictionary<string, FluentPublishedAppsDefinition> CreatePublishedApps(List<CommonApplication> applications, Dictionary<string, List<string>> applicationsOnMachines, Dictionary<string, List<FluentApplicationInstancesDefinition>> instancesByApplication)
        {
            var result = new Dictionary<string, FluentPublishedAppsDefinition>();
            foreach (var application in applications ?? new List<CommonApplication>())
            {
                var machineIds = new HashSet<string>();
                var desktopGroups = application.DesktopGroups ?? new Dictionary<string, List<CommonMachine>>();
                foreach (var machines in desktopGroups.Values)
                {
                    foreach (var machine in machines ?? new List<CommonMachine>())
                    {
                        machineIds.Add(machine.Id.ToString());
                    }
                }

                foreach (var machineId in machineIds)
                {
                    if (!applicationsOnMachines.TryGetValue(machineId, out var names))
                    {
                        names = new List<string>();
                        applicationsOnMachines[machineId] = names;
                    }

                    names.Add(application.Name);
                }

                instancesByApplication.TryGetValue(application.Id.ToString(), out var instances);
                var published = new FluentPublishedAppsDefinition
                {
                    Id = application.Id,
                    Name = application.Name,
                    PublishedName = application.PublishedName,
                    AdminFolder = application.AdminFolder,
                    ApplicationType = application.ApplicationType,
                    Enabled = application.Enabled,
                    DesktopGroups = desktopGroups.Keys.ToList(),
                    PublishedOnMachinesCount = machineIds.Count,
                    InstancesCount = instances?.Sum(x => x.Instances) ?? 0
                };
                result[published.Key] = published;
            }

            return result;
        }
    }
}
