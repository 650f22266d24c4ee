/*
 * Keeps one BranchNameProvider, created in the static constructor and shared by all callers.
 * ApplySettings projects the model's mapping items into BranchItemData and passes them, with the
 * default value, to that provider. GetBranchName resolves an IP address through the same provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using CalnoRix.ZalriVio.BranchMapping;

namespace A;

internal static partial class BranchNameResolver
{
    static BranchNameResolver()
    {
        J = new BranchNameProvider();
    }

    public static void ApplySettings(BranchMappingModel model)
    {
        // Select is lazy, so this projection runs only when the provider enumerates source.
        IEnumerable<BranchItemData> source = model.BranchNameItems.Select((BranchMappingItemModel x) => new BranchItemData
        {
            BranchName = x.BranchName,
            IpAddresses = x.IpAddresses,
            Index = x.Index
        });
        J.SetBranchSettings(source, model.DefaultValue);
    }

    public static string GetBranchName(string ipAddress)
    {
        return J.GetBranchName(ipAddress);
    }
}
