/*
 * Models one extension attached to a VM, with id, location, name, type, tags and its properties;
 * VirtualMachine.Resources holds a list of these.
 */
using System;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineExtension
    {
        public VirtualMachineExtension()
        {

        }

        public string Id { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public ExtensionProperties Properties { get; set; }
        public object Tags { get; set; }
        public string Type { get; set; }
    }
}
