/*
 * Declares a cluster component that loads a partition configuration from a PublicConfiguration and
 * reacts to repository tree changes. Besides Load, implementers get one callback each when a
 * repository item is added, removed, has its site changed or has its weight changed. They are also
 * disposable, so whoever owns one must dispose it.
 */
using System;
using System.Collections.Concurrent;


using CalnoRix.Locking;
using CalnoRix.Globalization;
using CalnoRix.ZalriVio.Client.Configuration.Repository;
using CalnoRix.ZalriVio.Client.Auxiliaries;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.Configuration.WCT;
using CalnoRix.ZalriVio.Client.Contracts;
using CalnoRix.ZalriVio.View.Screens;
using CalnoRix.ZalriVio.NutanixMonitor;
using CalnoRix.ZalriVio.Client.Contracts.Master;






using CalnoRix.Services;
using CalnoRix.ZalriVio.UI;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Configuration.Nutanix;

using CalnoRix.ZalriVio.Client.Contracts.XenDesktop.LinkedClone;
using ZalriVio.Client.Base.Contracts;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public interface IPartitionConfigurationAdapter : NodesManager.IClusterComponent, IDisposable
    {
        void Load(PublicConfiguration publicConfig);

        void OnRepositoryItemAdded(cuTreeItem item);
        void OnRepositoryItemRemoved(cuTreeItem item);
        void OnRepositoryItemSiteChanged(cuTreeItem item);
        void OnRepositoryItemWeightChanged(cuTreeItem item);
    }
}
