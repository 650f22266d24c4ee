/*
 * Shows a Linux data collector connection guid in the audit trail as that item's name from the
 * folder tree.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts LDC Guid values to LDC friendly names for the audit trail
    /// </summary>
    public class LDCTranslator : CalnoRix.ZalriVio.Client.Auditing.AuditValTranslatorWithConfig
    {
        public LDCTranslator(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {

        }

        public override object GetVal(object val)
        {
            var itemGuid = val.ToString();

            // Because the lookup also filters by item type, a guid that belongs to some other item
            // type is left unchanged.
            if (PublicConfiguration.FolderTree.Contains(itemGuid, eItemType.LinuxDataCollectorConnection))
            {
                return PublicConfiguration.FolderTree
                    .GetItemByGuidAndType(itemGuid, eItemType.LinuxDataCollectorConnection)
                    .sName;
            }

            // Anything not found is returned as the original object, not as its string.
            return val;
        }
    }
}
