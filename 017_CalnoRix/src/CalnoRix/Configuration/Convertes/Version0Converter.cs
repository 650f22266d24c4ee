/*
 * Upgrades a public configuration whose ConfigurationVersion is below 2. It rebuilds each folder's
 * per-table custom stress counter collections from their configuration elements, renaming the old
 * work-station filter on the Computers table. It syncs RDP properties across the folder tree. It
 * also copies one screenshot permission entry into two new entries, carrying each role's state
 * across, and applies the stored screenshot restriction policy. The private configuration is not
 * changed. The version is set to 2 only after all three steps, so CanConvert no longer accepts the
 * result.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.Configuration.Convertes
{
    public class Version0Converter : ConfigurationVersionConverter
    {
        /// <summary>
        /// This is the old filter key looked up in the Computers table's counter settings; the
        /// matching entry is renamed to "Workstation".
        /// </summary>
        private const string WORK_STATTION_FILTER_NAME = "Work Station";


        public Version0Converter(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration, CalnoRix.ZalriVio.Client.Interfaces.IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap)
            : base(publicConfiguration, privateConfiguration, configurationMap)
        {
        }

        public override bool CanConvert(CalnoRix.ZalriVio.Client.PublicConfiguration config)
        {
            // Versions 0 and 1, and any negative value, qualify. DoPublicConversion sets the
            // version to 2, so a converted configuration is not picked up again.
            return (config.ConfigurationVersion < 2);
        }

        public override bool CanConvert(CalnoRix.ZalriVio.Client.PrivateConfigMngr config)
        {
            // There is no private-side work, which matches the empty DoPrivateConversion.
            return false;
        }

        public override string GetDescription()
        {
            return "Converts stress settings, RDP properties, and screen shot restriction policy";
        }

        protected override void DoPrivateConversion()
        {
        }

        /// <summary>
        /// The three steps change PublicConfiguration in place. The version bump comes last, so if
        /// a step throws, the configuration keeps its old version number.
        /// </summary>
        protected override void DoPublicConversion()
        {
            ConvertFolderCustomStressObjects();
            SyncTreeRDPProperties();
            ConvertScreenshotRestrictionPolicy();
            PublicConfiguration.ConfigurationVersion = 2;
        }

        private void ConvertScreenshotRestrictionPolicy()
        {
            var publicConfiguration = base.PublicConfiguration;
            // The stored object comes from the instruction factory's store. The as cast yields
            // null when nothing, or another type, is stored under that name.
            var storedObject =
                    CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetStoredObject("screenshotRestrictionObject") as UserManagement.ScreenShotRestrictionLevel.ScreenShotRestrictionObject;

            // Without a stored restriction object the policy falls back to no restriction (None); this variable
            // is never null after this line.
            UserManagement.ScreenShotRestrictionLevel.ScreenShotRestrictionObject screenShotRestrictionObject = storedObject ?? new UserManagement.ScreenShotRestrictionLevel.ScreenShotRestrictionObject { Restriction = UserManagement.ScreenshotRestriction.None };

            IEnumerable<CalnoRix.ZalriVio.Client.cuTreeItem> values = (IEnumerable<CalnoRix.ZalriVio.Client.cuTreeItem>)publicConfiguration.FolderTree.Folders.Values;
            IEnumerable<CalnoRix.ZalriVio.Client.cuTreeItem> computers = (IEnumerable<CalnoRix.ZalriVio.Client.cuTreeItem>)publicConfiguration.FolderTree.Computers.Values;

            // Folders and computers are walked together. Only items whose permission set already
            // holds the source entry are changed; all others keep their entries as they are.
            foreach (CalnoRix.ZalriVio.Client.cuTreeItem cuTreeItem in values.Concat<CalnoRix.ZalriVio.Client.cuTreeItem>(computers))
            {
                CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionSet perSet = cuTreeItem.PermissionSet;
                if (perSet != null)
                {
                    CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntry value1;
                    if (perSet.PermissionEntries.TryGetValue("acc3e95f-cf34-4f75-a919-075b5a7e2f43", out value1))
                    {
                        // The first new entry copies the record id, role id and state of every
                        // cell in the source entry, keyed by role id. It is stored under its own
                        // id, replacing any entry already there.
                        CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntry permissionEntry = new CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntry("21851A02-5E4D-4BC6-94CA-BB741F279E5B", "GetSessionScreenshotWithNotification", CalnoRix.ZalriVio.Client.SecurityPolicy.eSecurityPolicyEntryType.Permission, false, false);
                        permissionEntry.RecordId = cuTreeItem.ObjectGuid;
                        foreach (CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell securityPolicyCell in value1.SecurityPolicyCells.Values)
                        {
                            CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell securityPolicyCell1 = new CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell();
                            securityPolicyCell1.EntryId = "21851A02-5E4D-4BC6-94CA-BB741F279E5B";
                            securityPolicyCell1.RecordId = securityPolicyCell.RecordId;
                            securityPolicyCell1.RoleId = securityPolicyCell.RoleId;
                            securityPolicyCell1.State = securityPolicyCell.State;
                            permissionEntry.SecurityPolicyCells[securityPolicyCell1.RoleId] = securityPolicyCell1;
                        }
                        perSet.PermissionEntries["21851A02-5E4D-4BC6-94CA-BB741F279E5B"] = permissionEntry;

                        // The second new entry is built the same way. After both loops, all three
                        // entries carry the same per-role states before restrictions are applied.
                        CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntry permissionEntry1 = new CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntry("3960FD95-6436-49DA-BAE4-79BC98F16613", "GetSessionScreenshotWithApproval", CalnoRix.ZalriVio.Client.SecurityPolicy.eSecurityPolicyEntryType.Permission, false, false);
                        permissionEntry1.RecordId = cuTreeItem.ObjectGuid;
                        foreach (CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell securityPolicyCell in value1.SecurityPolicyCells.Values)
                        {
                            CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell securityPolicyCell1 = new CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell();
                            securityPolicyCell1.EntryId = "3960FD95-6436-49DA-BAE4-79BC98F16613";
                            securityPolicyCell1.RecordId = securityPolicyCell.RecordId;
                            securityPolicyCell1.RoleId = securityPolicyCell.RoleId;
                            securityPolicyCell1.State = securityPolicyCell.State;
                            permissionEntry1.SecurityPolicyCells[securityPolicyCell1.RoleId] = securityPolicyCell1;
                        }
                        perSet.PermissionEntries["3960FD95-6436-49DA-BAE4-79BC98F16613"] = permissionEntry1;
                       
                        if (screenShotRestrictionObject != null)
                        {
                            CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyCell securityPolicyCell2;
                            // Only the cell for one role id is changed. In each of the three
                            // entries, that cell is set to Deny when the restriction object
                            // disallows the matching screenshot mode; other roles keep their
                            // copied state.
                            if (!screenShotRestrictionObject.AllowWithoutUserNotification && value1.SecurityPolicyCells.TryGetValue("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2", out securityPolicyCell2))
                                securityPolicyCell2.State = CalnoRix.ZalriVio.Client.SecurityPolicy.eSecurityPolicyState.Deny;
                            if (!screenShotRestrictionObject.AllowWithUserNotification && permissionEntry.SecurityPolicyCells.TryGetValue("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2", out securityPolicyCell2))
                                securityPolicyCell2.State = CalnoRix.ZalriVio.Client.SecurityPolicy.eSecurityPolicyState.Deny;
                            if (!screenShotRestrictionObject.AllowWithUserApproval && permissionEntry1.SecurityPolicyCells.TryGetValue("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2", out securityPolicyCell2))
                                securityPolicyCell2.State = CalnoRix.ZalriVio.Client.SecurityPolicy.eSecurityPolicyState.Deny;
                        }
                    }
                }
            }

            // Disabled entries are registered on the shared SecurityPolicyFactory instance,
            // independent of any tree item, for each mode the restriction object does not allow.
            if (!screenShotRestrictionObject.AllowWithoutUserNotification)
                CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.AddDisabledEntry("acc3e95f-cf34-4f75-a919-075b5a7e2f43");
            if (!screenShotRestrictionObject.AllowWithUserNotification)
                CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.AddDisabledEntry("21851A02-5E4D-4BC6-94CA-BB741F279E5B");
            if (!screenShotRestrictionObject.AllowWithUserApproval)
                CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.AddDisabledEntry("3960FD95-6436-49DA-BAE4-79BC98F16613");

            // The enum's underlying value is stored as an int. When no object was stored, this is
            // the value of ScreenshotRestriction.None.
            publicConfiguration.SecurityPolicyRoles.ScreenshotRestriction = System.Convert.ToInt32((object)screenShotRestrictionObject.Restriction);
        }

        private void ConvertFolderCustomStressObjects()
        {
            // Only folders are processed here, not computers. Folders with no custom stress
            // settings or no per-table map are skipped.
            foreach (CalnoRix.ZalriVio.Client.cuFolderTreeItem folderItem in PublicConfiguration.FolderTree.Folders.Values) 
            { 
                CalnoRix.ZalriVio.Client.RecordStressDescriptor oldStressObject = folderItem.CustomStressSettings;


                if (oldStressObject == null || oldStressObject.ByTable == null) 
                    continue;

                foreach (CalnoRix.ZalriVio.Client.TableStressDescriptor tableStresses in oldStressObject.ByTable.Values)
                {
                    // GetConfigurationElement and CreateInstanceFromElement come from the base
                    // class. A table's CountersStress is replaced only when an element with a
                    // CounterCollection child is found; otherwise the old value stays.
                    ConfigurationElement confElem = GetConfigurationElement(tableStresses);

                    if (confElem != null) 
                    {
                        ConfigurationElement counterCollectionElem = GetElementChild(confElem, "CounterCollection");
                        if (counterCollectionElem != null) 
                        {
                            // When the created instance is not a
                            // CounterStressDescriptorExCollection, the as cast gives null.
                            // ConvertWorkstationCounterStress returns early on null, and that null
                            // is then assigned to CountersStress.
                            CalnoRix.ZalriVio.Client.CounterStressDescriptorExCollection newCountersStress = CreateInstanceFromElement(counterCollectionElem) as CalnoRix.ZalriVio.Client.CounterStressDescriptorExCollection;
                            if (tableStresses.TableName == "Computers")
                            {
                                ConvertWorkstationCounterStress(newCountersStress);
                            }
                            
                            tableStresses.CountersStress = newCountersStress;
                        }
                    }
                }
            }
        }

        private void ConvertWorkstationCounterStress(CalnoRix.ZalriVio.Client.CounterStressDescriptorExCollection computerTables)
        {
            if (computerTables == null)
                return;

            // Each counter descriptor in the Computers table is checked on its own. Descriptors
            // without settings, or without the old key, are left unchanged.
            foreach (CalnoRix.ZalriVio.Client.CounterStressDescriptorEx tableColumns in computerTables.Values)
            {
                CalnoRix.ZalriVio.Client.CounterStressDescriptorCollection columnsWithWorkStation = tableColumns.CountersStressSettings;
                CalnoRix.ZalriVio.Client.CounterStressDescriptor workStationStress;
                if (columnsWithWorkStation != null && columnsWithWorkStation.TryGetValue(WORK_STATTION_FILTER_NAME, out workStationStress))
                {
                    // The old entry is removed before the renamed clone is added, so the
                    // collection ends with the renamed clone in place of the old entry rather than
                    // holding both.
                    bool removeOldKeyResult= columnsWithWorkStation.Remove(WORK_STATTION_FILTER_NAME);
                    workStationStress.FilterName = "Workstation";
                    columnsWithWorkStation.Add(workStationStress.Clone());
                }
            }
        }

        public void SyncTreeRDPProperties()
        {
            // The work is done by the static ConfigurationManager on the whole folder tree. The
            // method is public, so it can also be called on its own, outside DoPublicConversion.
            CalnoRix.ZalriVio.Client.ConfigurationManager.SyncTreeRDPProperties(base.PublicConfiguration.FolderTree);
        }


    }
}
