/*
 * Groups package descriptors under one batch identifier; Packages is null until assigned.
 */
using System;
using System.Collections.Generic;

using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace FolderTreeSync
{
    internal class PackageBatch
    {
        public PackageBatch() { }

        public Guid ID { get; set; }

        public List<ZalriVioPackageDescriptor> Packages { get; set; }
    }
}
