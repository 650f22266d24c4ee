/*
 * Holds one hypervisor connection-route setting: a string key, a display name, a priority and a
 * 16-bit flag field. OptionsFlags, ConnectToRemoteComponent and StartAgent all read and write that
 * same Flags value, so a change through any one of them shows in the others. CreateLocal builds a
 * default entry with both options off. Clone copies the values into a new instance.
 * SynchronizeChanges copies the stored fields of another instance onto this one, and
 * CompereByPriority orders entries by Priority.
 */
using System;
using log4net;
using log4net.Plugin;
using ODSGeneral;
using CalnoRix;
using CalnoRix.CommonGUI;
using CalnoRix.CommonGUI.Administration;
using CalnoRix.Configuration;
using CalnoRix.Common;
using CalnoRix.Configuration.Models.Communications;
using CalnoRix.ZalriVio.Client.AccessControl;
using CalnoRix.ZalriVio.Client.ZalriVioServices;
using CalnoRix.ZalriVio.Client.DataCollectors;
using CalnoRix.ZalriVio.Client.Debugging;
using CalnoRix.ZalriVio.Client.DetailsPane;
using CalnoRix.ZalriVio.Client.DetailsView;
using CalnoRix.ZalriVio.Client.HandlerExtensions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.LDAPAuditing;
using CalnoRix.ZalriVio.Client.ModalDialogs;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.StateHandling;
using CalnoRix.ZalriVio.Client.Updater;
using CalnoRix.Configuration.Models.Actions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Configuration.Models.StoreHandlers;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.ConversationalAI;
using CalnoRix.ZalriVio.Schema.Properties;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema.Properties.Extended;
using CalnoRix.Configuration.Lib;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.MasterService;
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class HypervisorConnectViaSettings :IKeyedItem, IExtensionViaSettings, ICloneable
    {
        public HypervisorConnectViaSettings()
        {
        }
        
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string ObjectGuid { get; set; }

        [ConfigAttribute(AuditOnUpdate = true, AuditName = "DataCollectorName")]
        public string DisplayName { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort Flags { get; set; }

        [ConfigAttribute(AuditName = "Order")]
        public int Priority { get; set; }

        /// <summary>
        /// Not serialized to XML, so only Flags is persisted. Setting this replaces every bit of
        /// Flags at once, unlike the two boolean properties.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public HypervisorConnectViaOptions OptionsFlags { get => (HypervisorConnectViaOptions)Flags; set => Flags = (ushort)value; }

        /// <summary>
        /// Sets or clears only the UseRemoteAgent bit; every other bit in Flags is kept.
        /// </summary>
        public bool ConnectToRemoteComponent { get => OptionsFlags.HasFlag(HypervisorConnectViaOptions.UseRemoteAgent); set { if(value) OptionsFlags |= HypervisorConnectViaOptions.UseRemoteAgent; else OptionsFlags &= ~HypervisorConnectViaOptions.UseRemoteAgent; } }

        /// <summary>
        /// Works like ConnectToRemoteComponent, but on the StartAgent bit only.
        /// </summary>
        public bool StartAgent { get => OptionsFlags.HasFlag(HypervisorConnectViaOptions.StartAgent); set { if (value) OptionsFlags |= HypervisorConnectViaOptions.StartAgent; else OptionsFlags &= ~HypervisorConnectViaOptions.StartAgent; } }

        /// <summary>
        /// Returns the field marked IsCollectionKey, so two entries with the same ObjectGuid count
        /// as the same key.
        /// </summary>
        public string GetKey()
        {
            return ObjectGuid;
        }

        /// <summary>
        /// Has the shape of a Comparison delegate for sorting lists: a negative result puts x
        /// first, so lower Priority sorts earlier. A null argument throws when its Priority is
        /// read.
        /// </summary>
        public static int CompereByPriority(HypervisorConnectViaSettings x, HypervisorConnectViaSettings y)
        {
            return x.Priority.CompareTo(y.Priority);
        }

        public static HypervisorConnectViaSettings CreateLocal()
        {
            var settings = new HypervisorConnectViaSettings()
            {
                ConnectToRemoteComponent = false,
                DisplayName = "ZalriVio Console / Monitor",
                StartAgent = false,                
            };

            // Set after the initializer; the initializer leaves Flags with neither option bit set.
            settings.ObjectGuid = Guid.Empty.ToString();

            return settings;
        }

        #region ICloneable Members

        /// <summary>
        /// Every flag-related setter writes the same Flags field, so the initializer's last
        /// assignment wins. ConnectToRemoteComponent and StartAgent set bits first, then Flags and
        /// OptionsFlags both write the source's full value. The clone therefore ends with exactly
        /// the source's Flags.
        /// </summary>
        public object Clone()
        {
            return new HypervisorConnectViaSettings 
                { 
                    ConnectToRemoteComponent = ConnectToRemoteComponent,
                    DisplayName = DisplayName,
                    StartAgent = StartAgent,
                    ObjectGuid = ObjectGuid,

                    Flags = Flags,
                    OptionsFlags = OptionsFlags,
                    Priority = Priority
                };
        }

        /// <summary>
        /// Copying Flags carries both boolean options, since they live in its bits. A null copy
        /// throws on the first read.
        /// </summary>
        public void SynchronizeChanges(HypervisorConnectViaSettings copy)
        {
            this.ObjectGuid = copy.ObjectGuid;
            this.DisplayName = copy.DisplayName;

            this.Flags = copy.Flags;
            this.Priority = copy.Priority;
        }

        #endregion
    }
}
