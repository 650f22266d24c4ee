/*
 * Reports one extension's runtime view by name, type and handler version, with separate status and
 * substatus lists; VirtualMachineInstanceView.Extensions holds these, and both lists stay null
 * until assigned.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineExtensionInstanceView
    {
        public VirtualMachineExtensionInstanceView()
        {

        }
        public string Name { get; set; }

        public List<InstanceViewStatus> Statuses { get; set; }
        public List<InstanceViewStatus> Substatuses { get; set; }
        public string Type { get; set; }
        public string TypeHandlerVersion { get; set; }
    }
}
