/*
 * Tracks selected published application records in separate Horizon and non-Horizon lists, and
 * decides whether four publish and pool operations are matched. FilterOperation first rejects
 * anything that is not a basic instruction, or whose instruction does not allow published
 * applications. It then checks the matching security policy, and finally the enabled state of the
 * relevant list. Publish and unpublish look at the non-Horizon list, while pool enable and disable
 * look at the Horizon list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.Interactive
{
    public class XDApplicationInteractiveOperationFilter : InteractiveOperationFilter
    {
        private List<paXDPublishedApplicationRecord> _xenDesktopAppRecords;
        private List<paXDPublishedApplicationRecord> _horizonDesktopAppRecords;

        public XDApplicationInteractiveOperationFilter()
        {
            this._xenDesktopAppRecords = new List<paXDPublishedApplicationRecord>();
            this._horizonDesktopAppRecords = new List<paXDPublishedApplicationRecord>();
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            try
            {
                // Non-basic operations return false before any id is compared, and so do ids whose
                // instruction lacks the published-application entity type. Any exception along the
                // way, such as one from the instruction lookup, also returns false.
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                var operationGuid = Convert.ToString(operation.oOperationId);
                var instruction = InstructionFactory.CreateFactory().GetInstruction(operationGuid);

                // Filter allowed objects
                if (!instruction.AllowedEntityTypes.Contains(eEntityType.XDPublishedApplications))
                {
                    return false;
                }

                // Ids are compared exactly, including case, and unknown ids return false.
                switch (operationGuid)
                {
                    case "2011C2C8-F1E3-40B2-B258-8DE313FB4D0B":
                        return FilterXDPublishPoolOperation();

                    case "823AA275-BD1E-4AE6-90A0-5B03184D67B9":
                        return FilterXDUnPublishPoolOperation();

                    case "5F13E9F8-0928-4FE9-B658-A8336E27484F":
                        return FilterEnablePoolOperation();

                    case "A035D2ED-0C72-4C16-A8A2-829C210564D3":
                        return FilterDisablePoolOperation();
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A forbidden action returns true at once. An allowed one is decided by the enabled state
        /// of the selected applications.
        /// </summary>
        private bool FilterXDPublishPoolOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowEnablePublishedApplication())
            {
                return true;
            }

            return FilterStatus(true);
        }

        private bool FilterXDUnPublishPoolOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowDisablePublishedApplication())
            {
                return true;
            }

            return FilterStatus(false);
        }

        private bool FilterEnablePoolOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowEnableHorizonApplicationPool())
            {
                return true;
            }

            return FilterHorizonStatus(true);
        }

        private bool FilterDisablePoolOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowDisableHorizonApplicationPool())
            {
                return true;
            }

            return FilterHorizonStatus(false);
        }

        /// <summary>
        /// Counts the apps whose enabled state differs from the target and returns false only when
        /// the list is non-empty and all of them differ. Publishing three disabled apps gives 3 ==
        /// 3 and false, while one enabled app among them gives 2 != 3 and true. An empty list
        /// returns true.
        /// </summary>
        private bool FilterStatus(bool status)
        {
            var nonAppropriateItems = this._xenDesktopAppRecords.Count(record => record.GetAppEnabled() != status);
            return !(nonAppropriateItems == this._xenDesktopAppRecords.Count &&
                     this._xenDesktopAppRecords.Count > 0);
        }

        /// <summary>
        /// Applies the same rule as FilterStatus to the Horizon list, for pool enable and disable.
        /// </summary>
        private bool FilterHorizonStatus(bool status)
        {
            var nonAppropriateItems = this._horizonDesktopAppRecords.Count(record => record.GetAppEnabled() != status);
            return !(nonAppropriateItems == this._horizonDesktopAppRecords.Count &&
                     this._horizonDesktopAppRecords.Count > 0);
        }

        /// <summary>
        /// Other record types are ignored. The Horizon check decides which list receives the
        /// record, and OnRecordRemoved uses the same check to find it again.
        /// </summary>
        public override void OnRecordAdded(paRecord record)
        {
            if (!(record is paXDPublishedApplicationRecord rec))
            {
                return;
            }

            if (rec.IsHorizonApplication())
            {
                this._horizonDesktopAppRecords.Add(rec);
            }
            else
            {
                this._xenDesktopAppRecords.Add(rec);
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (!(record is paXDPublishedApplicationRecord rec))
            {
                return;
            }

            if (rec.IsHorizonApplication())
            {
                this._horizonDesktopAppRecords.Remove(rec);
            }
            else
            {
                this._xenDesktopAppRecords.Remove(rec);
            }
        }

        public override void OnSelectionCleared()
        {
            this._xenDesktopAppRecords.Clear();
            this._horizonDesktopAppRecords.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared(); // clear all

            // Records are re-added only when their entity type is XDPublishedApplications, in
            // addition to the type test inside OnRecordAdded.
            if (selection.Count() > 0)
            {
                foreach (var record in selection)
                {
                    if (record.EntityType == eEntityType.XDPublishedApplications)
                    {
                        OnRecordAdded(record); // add selection again
                    }
                }
            }
        }

        /// <summary>
        /// Only non-Horizon applications are checked, each through the machine behind its
        /// connection. Horizon applications do not affect the result.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (paXDPublishedApplicationRecord record in this._xenDesktopAppRecords)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, (paRecord)record.Connection))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
