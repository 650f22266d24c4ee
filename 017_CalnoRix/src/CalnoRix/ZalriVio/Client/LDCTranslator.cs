/*
 * Audit value translator that replaces the id of a LinuxDataCollectorConnection item with that
 * item's sName when the folder tree holds it.
 */
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class LDCTranslator : AuditValTranslatorWithConfig, ILDCNameTranslator
    {
        public LDCTranslator(IPublicConfiguration publicConfiguration) 
            : base(publicConfiguration)
        {
        }

        public override object GetVal(object val)
        {
            // There is no null check before ToString here; an id not found with that type is
            // returned as the original object.
            string idLower = val.ToString();
            if (PublicConfiguration.FolderTree.Contains(idLower, eItemType.LinuxDataCollectorConnection))
                return PublicConfiguration.FolderTree.GetItemByGuidAndType(idLower, eItemType.LinuxDataCollectorConnection).sName;
            return val;
        }
    }
}
