/*
 * Decides whether each basic operation allowed on XenDesktop resource folders stays available for
 * the current selection. RecalcSelection sorts the selected folders into four lists by folder
 * type: delivery groups, desktop pools, RDS desktop pools and farms. FilterOperation then matches
 * the instruction GUID to a handler. Each handler first asks the security policy and returns true
 * when the action is not allowed. Otherwise it returns false only when every selected record is of
 * the handled kind and every one of them would be changed by the action.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.XenDesktop;
using System;
using System.Collections.Generic;
using System.Linq;
namespace paConsole.UI.Interactive
{
    using SecurityPolicy = CalnoRix.ZalriVio.Client.SecurityPolicy;

    public class DeliveryGroupInteractiveOperationsFilter : InteractiveOperationFilter
    {
        /// <summary>
        /// Folders whose type is not DesktopPool, RdsDesktopPool or Farm go to this list through
        /// the default branch of TryAddFolder.
        /// </summary>
        private List<paXDResourceFolder> _deliveryGroups;
        private List<paXDResourceFolder> _desktopPools;
        private List<paXDResourceFolder> _rdsDesktopPools;
        private List<paXDResourceFolder> _farms;
        /// <summary>
        /// Holds the total record count from the last RecalcSelection, non-folder records included.
        /// Each handler compares it with its own list size to find mixed selections.
        /// </summary>
        private int _selectedLength; //Selected

        public DeliveryGroupInteractiveOperationsFilter()
        {
            _deliveryGroups = new List<paXDResourceFolder>();
            _desktopPools = new List<paXDResourceFolder>();
            _rdsDesktopPools = new List<paXDResourceFolder>();
            _farms = new List<paXDResourceFolder>();
        }

        #region Add Handlers

            /// <summary>
            /// Adds the record to a list but does not change _selectedLength, so only
            /// RecalcSelection updates the count used in the mixed-selection checks.
            /// </summary>
            public override void OnRecordAdded(paRecord record)
            {
                TryAddFolder(record);
            }

            private void TryAddFolder(paRecord record)
            {
                // Non-folder records are ignored here. They still count toward _selectedLength
                // when they arrive through RecalcSelection.
                if (!(record is paXDResourceFolder folder))
                {
                    return;
                }
                switch (folder.FolderType)
                {
                    case XDFolderTypes.DesktopPool:
                        _desktopPools.Add(folder);
                        break;
                    case XDFolderTypes.RdsDesktopPool:
                        _rdsDesktopPools.Add(folder);
                        break;
                    case XDFolderTypes.Farm:
                        _farms.Add(folder);
                        break;
                    default:
                        _deliveryGroups.Add(folder);
                        break;
                }
            }
        #endregion Add Handlers

        #region Remove Handlers

            /// <summary>
            /// Uses the same type-to-list mapping as TryAddFolder. List.Remove drops the first
            /// matching entry and does nothing if the folder is not in that list.
            /// </summary>
            public override void OnRecordRemoved(paRecord record)
            {
                if (!(record is paXDResourceFolder folder))
                {
                    return;
                }
                switch (folder.FolderType)
                {
                    case XDFolderTypes.DesktopPool:
                        _desktopPools.Remove(folder);
                        break;
                    case XDFolderTypes.RdsDesktopPool:
                        _rdsDesktopPools.Remove(folder);
                        break;
                    case XDFolderTypes.Farm:
                        _farms.Remove(folder);
                        break;
                    default:
                        _deliveryGroups.Remove(folder);
                        break;
                }
            }
        #endregion Remove Handlers

        #region OnSelectionCleared

            public override void OnSelectionCleared()
            {
                _selectedLength = 0;
                _deliveryGroups.Clear();
                _desktopPools.Clear();
                _rdsDesktopPools.Clear();
                _farms.Clear();
            }
        #endregion

        #region Filter Operation

            public override bool FilterOperation(InteractiveOperation operation)
            {
            try
                {
                    // Non-basic operations and instructions that do not allow XDRFolder return
                    // false, so this filter does not restrict them.
                    if (operation.iOperationType != InstructionType.Basic) return false;
                    string guid = Convert.ToString(operation.oOperationId);
                    // If the instruction lookup fails, the exception reaches the catch block and
                    // the result is false.
                    var allowedEntityTypes = InstructionFactory.CreateFactory().GetInstruction(guid).AllowedEntityTypes;
                    if (!allowedEntityTypes.Contains(eEntityType.XDRFolder))
                        return false;

                    //We don't want DAGs, DPs and Farms handed to us therefore we had to create DesktopPools and rdsDesktopPools // xAPI
                    var desktops = IsAllList(_desktopPools, _rdsDesktopPools);

                    // Pool enable and disable count plain and RDS pools together. Provisioning
                    // counts only _desktopPools, so a selection with any RDS pool fails the length
                    // check for provisioning.
                    switch (guid)
                    {
                        case "57CFF320-DAEB-44BC-BAE4-95330FEC2409"://Farm - Enable
                            // Each count is the number of selected farms the action would change,
                            // for example farms not yet enabled. The provisioning cases also
                            // require an automatic farm type, so any manual farm keeps the count
                            // below _farms.Count.
                            return OnEnableFarm(_farms.Count(x => !x.IsFarmEnabled()));
                        case "5CBC2D52-A355-4A8C-909C-835E44F6A8D9"://Farm - Disable
                            return OnDisableFarm(_farms.Count(x => x.IsFarmEnabled()));
                        case "076AFD0D-4211-4525-B25A-2D4CB14D95BD"://Farm - Enable VM Provisioning
                            return OnEnableFarmProvisioning(_farms.Count(x => !x.IsProvisioningEnabled() && x.IsAutomaticFarmType()));
                        case "4DC35A5E-141E-4134-905B-B8D32BCF70D7"://Farm - Disable VM Provisioning
                            return OnDisableFarmProvisioning(_farms.Count(x => x.IsProvisioningEnabled() && x.IsAutomaticFarmType()));
                            
                        case "AF37B9C2-027F-4C66-887E-28089E0B3984"://Desktop Pool - Enable
                            return OnEnableDesktop(desktops.Count(x => !x.IsDesktopPoolEnabled()), desktops.Count);
                        case "423B60B4-BE32-4070-9D92-D78EC3B3DF90"://Desktop Pool - Disable
                            return OnDisableDesktop(desktops.Count(x => x.IsDesktopPoolEnabled()), desktops.Count);
                        case "4677EE89-7E5E-415D-9F6F-68A5FC08AD9B"://Desktop Pool - Enable VM Provisioning
                            return OnEnableDesktopProvisioning(_desktopPools.Count(x => !x.IsProvisioningEnabled()));
                        case "0C4EF60F-C72C-409E-B215-7E327F32DC36"://Desktop Pool - Disable VM Provisioning
                            return OnDisableDesktopProvisioning(_desktopPools.Count(x => x.IsProvisioningEnabled()));
                        case "2997A882-B9EF-4949-B54A-17FEA1FD39A1"://Delivery Group - Turn on maintenance mode
                            return OnEnableMaintenanceMode();
                        case "DA260988-4E5F-46BC-89DE-BF4F5963A843"://Delivery Group - Turn off maintenance mode
                            return OnDisableMaintenanceMode();
                        case "20788C99-77C1-444F-9BFC-C85A610A7D4E"://Delivery Group - Enable
                            return OnEnableDelGroup(_deliveryGroups.Count(x => !x.IsDeliveryGroupEnabled()));
                        case "EFC3BD59-3CA3-4A98-98E7-51881B7023EC"://Delivery Group - Disable
                            return OnDisableDelGroup(_deliveryGroups.Count(x => x.IsDeliveryGroupEnabled()));
                        default:
                             // Instruction GUIDs not listed here return false and are left
                             // unfiltered.
                             return false;
                    }
                 }
                 catch 
                 { 
                   // Any exception, such as one thrown by a record helper, returns false.
                   return false; 
                 }
            }

            /// <summary>
            /// Builds a new list with listA's items followed by listB's. Neither input list is
            /// modified.
            /// </summary>
            private List<T> IsAllList<T>(IEnumerable<T> listA, IEnumerable<T> listB)
            {
                List<T> newList = new List<T>(listA);
                newList.AddRange(listB);
                return newList;
            }

        // -- FARM --
            private bool OnEnableFarm(int disabled)
            {
                // A denied policy returns true right away, so the selection is never inspected.
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnableHorizonPool())
                    return true;
                return IsAllSelectedFarmsHaveSameCount(disabled);
            }
        
            private bool OnDisableFarm(int enabled)
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisableHorizonPool())
                    return true;
                return IsAllSelectedFarmsHaveSameCount(enabled);
            }
        
            private bool OnEnableFarmProvisioning(int disabledProvisioning)
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnablePoolProvisioning())
                    return true;
                return IsAllSelectedFarmsHaveSameCount(disabledProvisioning);
            }
        
            private bool OnDisableFarmProvisioning(int enabledProvisioning)
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisablePoolProvisioning())
                    return true;
                return IsAllSelectedFarmsHaveSameCount(enabledProvisioning);
            }
            
            /// <summary>
            /// Returns false only when all selected records are farms, at least one farm exists and
            /// count equals the farm total. Example: 3 farms selected, 2 disabled. Enable passes 2,
            /// 2 != 3, so the result is true. With all 3 disabled it is false.
            /// </summary>
            private bool IsAllSelectedFarmsHaveSameCount(int count)
            {
                if (_selectedLength > _farms.Count)
                    return true;
                return ((count != _farms.Count) || (_farms.Count <= 0));
            }

        /* ----- DELIVERY GROUP ----- */
            private bool OnEnableDelGroup(int disabled)
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnableDeliveryGroup())
                    return true;
                return IsAllSelectedDeliveryGroupsHaveSameCount(disabled);
            }

            private bool OnDisableDelGroup(int enabled)
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisableDeliveryGroup())
                    return true;
                return IsAllSelectedDeliveryGroupsHaveSameCount(enabled);
            }

            /// <summary>
            /// Uses the same rule as the farm check, applied to _deliveryGroups. A selection that
            /// also holds pools or farms makes _selectedLength larger and returns true.
            /// </summary>
            private bool IsAllSelectedDeliveryGroupsHaveSameCount(int count)
            {
                if (_selectedLength > _deliveryGroups.Count)
                    return true;
                return ((count != _deliveryGroups.Count) || (_deliveryGroups.Count <= 0));
            }

        /* ----- DELIVERY GROUP - MAINTENANCE MODE  ----- */
            private bool OnEnableMaintenanceMode()
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnableDeliveryGroupMaintenanceMode())
                    return true;
                return DoAllSelectedHaveSameMaintenanceMode(MaintenanceModeEnum.Off);
            }

            private bool OnDisableMaintenanceMode()
            {
                if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisableDeliveryGroupMaintenanceMode())
                    return true;
                return DoAllSelectedHaveSameMaintenanceMode(MaintenanceModeEnum.On);
            }

            /// <summary>
            /// Counts groups already in the given mode, which is Off when turning maintenance on.
            /// Example: 2 groups with one Off: 1 != 2, so the result is true. With both Off the
            /// result is false.
            /// </summary>
            private bool DoAllSelectedHaveSameMaintenanceMode(MaintenanceModeEnum maintenanceMode)
            {
                if (_selectedLength > _deliveryGroups.Count)
                    return true;
                int count = _deliveryGroups.Count(dg => dg.GetMaintenanceMode() == maintenanceMode);
                return ((count != _deliveryGroups.Count) || (_deliveryGroups.Count <= 0));
            }

            /// <summary>
            /// Clears all lists, then stores the full selection size before keeping only XDRFolder
            /// records. This lets the handlers detect selections that mix in other entity types.
            /// </summary>
            public override void RecalcSelection(IEnumerable<paRecord> selection)
            {
                OnSelectionCleared();
                List<paRecord> recordList = selection.ToList();
                _selectedLength = recordList.Count;

                if (_selectedLength <= 0)
                {
                    return;
                }

                foreach (var record in recordList)
                {
                    if (record.EntityType == eEntityType.XDRFolder)
                        OnRecordAdded(record);
                }
            }

            /// <summary>
            /// Only delivery-group connections are checked. Pools and farms are skipped, and an
            /// empty list returns true.
            /// </summary>
            public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
            {
                foreach (var folder in _deliveryGroups)
                {
                    if (!CheckMinSupportedClientAgentVersion(minVersion, folder.XenDesktopConnection))
                        return false;
                }
                return true;
            }

            #region DesktopPools Methods

                private bool OnEnableDesktop(int disabled, int selectedLength)
                {
                    if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnableHorizonPool())
                        return true;
                    return IsAllSelectedHaveSameCount(disabled, selectedLength);
                }

                private bool OnDisableDesktop(int enabled, int selectedLength)
                {
                    if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisableHorizonPool())
                        return true;
                    return IsAllSelectedHaveSameCount(enabled, selectedLength);
                }

                private bool OnEnableDesktopProvisioning(int disabled)
                {
                    if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnablePoolProvisioning())
                        return true;
                    return IsAllSelectedHaveSameCount(disabled, _desktopPools.Count);
                }

                private bool OnDisableDesktopProvisioning(int enabled)
                {
                    if (!SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisablePoolProvisioning())
                        return true;
                    return IsAllSelectedHaveSameCount(enabled, _desktopPools.Count);
                }

                /// <summary>
                /// Same rule as the farm check, with the list size passed in. Example: 2 desktop
                /// pools and 1 RDS pool, all disabled. Enable passes 3 and 3, so the result is
                /// false. Enable provisioning passes size 2, and 3 &gt; 2, so the result is true.
                /// </summary>
                private bool IsAllSelectedHaveSameCount(int count, int selectedLength)
                {
                    if (_selectedLength > selectedLength)
                        return true;
                    return ((count != selectedLength) || (selectedLength <= 0));
                }
            #endregion DesktopPools Methods
        #endregion Filter Operation
    }
}
