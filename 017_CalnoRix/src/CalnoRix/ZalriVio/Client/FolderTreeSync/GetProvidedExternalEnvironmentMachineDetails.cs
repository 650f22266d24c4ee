/*
 * Carries the organization name and extension configuration in, and machine detail records out,
 * together with a flag telling whether every machine was excluded.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync;

internal class GetProvidedExternalEnvironmentMachineDetailsRequest
{
    public string OrgName { get; set; }
    public FolderTreeExtensionConfig ExtensionConfig { get; set; }
}

internal class GetProvidedExternalEnvironmentMachineDetailsResult
{
    public IEnumerable<MachineDetails> MachineDetailsRecords { get; set; }

    public bool AllMachinesExcluded { get; set; }
}
