/*
 * Carries the collection rules for one Azure connection as a data contract: its regions, a
 * wildcard filter, and the resource groups to include or exclude. Clone copies the three lists
 * into new List instances, so edits to the copy's lists leave the source lists untouched.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.Communication
{
  // Azure collecting rules
  public class AzureCollectingRulesSettingsCommunicationModelItem
  {
    [DataMember]
    public string ConnectionId { get; set; }
    [DataMember]
    public string ConnectionName { get; set; }
    [DataMember]
    public List<string> Regions { get; set; }
    [DataMember]
    public bool SelectedAllRegions { get; set; }
    [DataMember]
    public string WildcardFilter { get; set; }
    [DataMember]
    public List<string> IncludedResourceGroups { get; set; }
    [DataMember]
    public List<string> ExcludedResourceGroups { get; set; }
    public AzureCollectingRulesSettingsCommunicationModelItem()
    {

    }
    /// <summary>
    /// Regions and both resource-group lists must be non-null, because the List copy constructor
    /// throws ArgumentNullException on null.
    /// </summary>
    public AzureCollectingRulesSettingsCommunicationModelItem Clone()
    {
      return new AzureCollectingRulesSettingsCommunicationModelItem()
      {
        ConnectionId = this.ConnectionId,
        ConnectionName = this.ConnectionName,
        Regions = new List<string>(this.Regions),
        SelectedAllRegions = true,
        WildcardFilter = this.WildcardFilter,
        IncludedResourceGroups = new List<string>(this.IncludedResourceGroups),
        ExcludedResourceGroups = new List<string>(this.ExcludedResourceGroups),
      };
    }
  }
}
