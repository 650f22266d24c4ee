/*
 * Stores a VM's identity principal id, tenant id and type as unvalidated strings;
 * VirtualMachine.Identity refers to it.
 */
using System;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineIdentity
    {
        public VirtualMachineIdentity()
        {

        }

        public string PrincipalId { get; set; }
        public string TenantId { get; set; }
        public string Type { get; set; }
    }
}
