/*
 * Keeps the computer entries of the configuration folder tree in step with the
 * ComputerModelContract form. LoadMainModel binds the KeyedConfigurationCollection from
 * FolderTree.Computers, or attaches a new empty one, and builds ClientModel and ServerModel keyed
 * by computer name. SetupModel, AddModelItem and RemoveModelItem then write to that same
 * collection, so LoadMainModel has to run before them. Map and FillModelItem copy fields between
 * the two shapes, and TryFindComputer lets the attributes controller find the computer that an
 * attributes object belongs to.
 */
using System;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models;
using cuComputerTreeItem = CalnoRix.ZalriVio.Client.cuComputerTreeItem;
using CalnoRix.ZalriVio.Client.ConfigurationModels;

namespace CalnoRix.ZalriVio.Client
{
    [Obsolete("Use ComputersComponent instead")]
    public class ComputerConfigurationController : ConfigurationController<cuComputerTreeItem, ComputerModelContract, ModelChangedEventArgs<cuComputerTreeItem>>
    {
        /// <summary>
        /// This is the same instance as FolderTree.Computers, so adds and removes here change the
        /// folder tree. It stays null when FolderTree is null.
        /// </summary>
        private KeyedConfigurationCollection<cuComputerTreeItem> _computersCollection;

        public ComputerConfigurationController(Interfaces.IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter) : base(publicConfiguration, configurationAdapter)
        {

        }


        protected override ModelDescriptor CreateModelDescriptor()
        {
            return new ModelDescriptor
            {
                ModelName = "computers",
                MinModelRevision = 0,
                ModelRevision = 1,
                Priority=1
            };
        }


        protected override void FillModelItem(cuComputerTreeItem item, ComputerModelContract source)
        {
            item.ObjectGuid = source.ObjectGuid;
            // Several fields change name between the two shapes: bInstallMode/InstallMode,
            // iPort/Port, ExcludeFromMonitor/ExcludedFromMonitor and
            // FrameworkVersionSP/FrameworkVersionSp.
            item.bInstallMode = source.InstallMode;
            item.DeploymentStatus = source.DeploymentStatus;
            item.Description = source.Description;
            item.DomainDnsName = source.DomainDnsName;
            item.ExcludeFromMonitor = source.ExcludedFromMonitor;
            item.FrameworkTypeCode = source.FrameworkTypeCode;
            item.FrameworkVersionSP = source.FrameworkVersionSp;
            item.iPort = source.Port;
            item.NetBios = source.NetBios;
            item.ParentGuid = source.ParentGuid;
            // The FQDN and the short name both take the contract's Name, so they are equal after a
            // fill. Map reads back only sName.
            item.sFQDN = item.sName = source.Name;
            item.SiteId = source.SiteId;
            item.UserName = source.UserName;
            item.ExtensionGuid = source.ExtensionGuid;
            item.ComputerTypeCode = source.ComputerTypeCode;
            item.Weight = source.Weight;
            item.KeyChainItemKey = source.KeyChainItemKey;
            item.Id = source.Id;
            item.PreferredWeight = source.PreferredWeight;
            item.MissedInEucSinceDateTimeUtc = source.MissedInEucSinceDateTimeUtc;

        }

        public override ComputerModelContract Map(cuComputerTreeItem item)
        {
            return new ComputerModelContract
            {
                ObjectGuid = item.ObjectGuid,
                InstallMode = item.bInstallMode,
                DeploymentStatus = item.DeploymentStatus,
                Description = item.Description,
                DomainDnsName = item.DomainDnsName,
                ExcludedFromMonitor = item.ExcludeFromMonitor,
                FrameworkTypeCode = item.FrameworkTypeCode,
                FrameworkVersionSp = item.FrameworkVersionSP,
                Port = item.iPort,
                NetBios = item.NetBios,
                ParentGuid = item.ParentGuid,
                Name = item.sName,
                SiteId = item.SiteId,
                UserName = item.UserName,
                ExtensionGuid = item.ExtensionGuid,
                ComputerTypeCode = item.ComputerTypeCode,
                Weight = item.Weight,
                KeyChainItemKey = item.KeyChainItemKey,
                Id = item.Id,
                PreferredWeight = item.PreferredWeight,
                MissedInEucSinceDateTimeUtc = item.MissedInEucSinceDateTimeUtc
            };
        }


        protected override void LoadMainModel()
        {
            var publicConfig = this.PublicConfiguration.PublicConfig;
            if (publicConfig.FolderTree != null)
            {
                // An existing collection is adopted as it is. A missing one is replaced by an
                // empty collection attached to the folder tree, so later adds stay in the
                // configuration and the model dictionaries keep whatever the base class started
                // with.
                _computersCollection = publicConfig.FolderTree.Computers;
                if (_computersCollection == null)
                {
                    _computersCollection = new KeyedConfigurationCollection<cuComputerTreeItem>();
                    publicConfig.FolderTree.Computers = _computersCollection;

                }
                else
                {
                    // Both dictionaries are keyed by sName, not ObjectGuid, so two computers
                    // sharing a name make ToDictionary throw ArgumentException. ServerModel holds
                    // new contract objects built by Map.
                    ClientModel = _computersCollection.ToDictionary(kp => kp.Value.sName, kp => kp.Value);
                    ServerModel = _computersCollection.ToDictionary(kp => kp.Value.sName, kp => Map(kp.Value));
                }
                
            }
        }

        protected override void SetupModel()
        {
            // Pushes every client computer into the bound collection. This needs LoadMainModel to
            // have set _computersCollection.
            foreach (var comp in ClientModel.Values)
            {
                _computersCollection.Add(comp);
            }
        }

        protected override void AddModelItem(string key, cuComputerTreeItem item)
        {
            _computersCollection.Add(item);
        }

        protected override void RemoveModelItem(string key, cuComputerTreeItem item)
        {
            // Removal uses the item's ObjectGuid rather than the name key passed in, because the
            // model is keyed by name but the collection is removed from by guid.
            _computersCollection.Remove(item.ObjectGuid);
        }

        protected override cuComputerTreeItem[] ReadModelItemsFromLDSObject(PublicConfiguration configInstance)
        {
            // A null configuration gives an empty array. Otherwise every computer in the folder
            // tree is returned, whether or not it has attributes.
            return configInstance?.FolderTree.Computers.Values.ToArray()??new cuComputerTreeItem[0];
        }

        protected override object GetLDSRootObject()
        {
            // The attributes controller returns this same FolderTree as its root.
            return this.PublicConfiguration.PublicConfig.FolderTree;
        }

        public cuComputerTreeItem TryFindComputer(string compId)
        {
            // The key is the sName used when ClientModel was built. An unknown name leaves result
            // at its default, so the caller gets null, which SetComputerAttributes treats as "no
            // computer" and skips.
            ClientModel.TryGetValue(compId, out var result);
            return result;
        }
    }
}
