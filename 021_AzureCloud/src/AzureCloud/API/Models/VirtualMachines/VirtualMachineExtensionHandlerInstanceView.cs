/*
 * Reports one extension handler's type, handler version and a single status, as listed in
 * VirtualMachineAgentInstanceView.ExtensionHandlers.
 */
using System;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineExtensionHandlerInstanceView
    {
        public VirtualMachineExtensionHandlerInstanceView()
        {

        }

        public InstanceViewStatus Status { get; set; }
        public string Type { get; set; }
        public string TypeHandlerVersion { get; set; }
    }
}
