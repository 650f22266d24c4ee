/*
 * Plain property bag pairing a sequence of MachineDetails records with an AllMachinesExcluded
 * flag; it has no behaviour.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class Result
    {
        public IEnumerable<MachineDetails> MachineDetailsRecords { get; set; }
        public bool AllMachinesExcluded { get; set; }
    }
}
