/*
 * Turns an audited id into a display name from the store: the latest SBA version's name first,
 * then the cloud repository's name.
 */
using System;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Core.Auditing;
namespace CalnoRix.ZalriVio.Client.Config
{

  public class SBAIdTranslator : AuditValTranslator
  {
    private ZalriVioStore UpStore;

    public SBAIdTranslator(ZalriVioStore store) : base(null) { this.UpStore = store; }
    
    public override object GetVal(object val)
    {
      try
      {
        string stringVal = val.ToString();
        if (this.UpStore.SBACollection.ContainsKey(stringVal))
        {
          return this.UpStore.SBACollection[stringVal].LatestVersion.SBADescriptor.Name;
        }
        if (this.UpStore.CloudRepository.Contains(stringVal))
        {
          return this.UpStore.CloudRepository[stringVal].Name;
        }
        // A miss in both, a null val or any exception gives an empty string.
        return string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }
  }
}
