/*
 * Models an item in the folder tree with its parent GUID, name, own GUID, path, site and weight
 * settings, and attached RDP properties. ResolvePath sets the parent link and a lowercase,
 * backslash-joined path from a parent item, and GetFolderKey supplies each segment. GetWeight
 * picks an explicit weight first, then a preferred weight, then a default based on the item's
 * type. Derived classes set the item type and override configuration hooks through protected
 * virtual members, which the explicit IConfigurationElement methods call.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Windows.Forms;


namespace CalnoRix.ZalriVio.Client
{
  /// <summary>
  /// Represents a generic item in the folder tree, it has a parent guid and name.
  /// </summary>
  [UniqueRestriction("FolderItem", RestrictionScope.Folder, ErrorDescription = "An item with the same name already exist under the same folder.")]
  [UniqueRestriction("ObjectKey", "PublicConfiguration\\FolderTree", ErrorDescription = "The item already exist.")]
  [ConfigElementKey("ObjectGuid")]
  public class cuTreeItem : IConfigurationElement, IKeyedItem, IConfigurationAuditElement
  {
    /// <summary>
    /// Protected, so only derived classes assign the item type; eType and Type both read it.
    /// </summary>
    protected eItemType _eType;
    private string parentGuid;
    private string name;
    private string description;
    private string objectGuid;
    private int excludeFromMonitor;
    private string path;
    private Guid partitionId;
    private string siteId;
    private int weight;
    private bool manuallyConfiguredWeight;
    private double preferredWeight;
    private RDPProperties rdpProperties;
    private PermissionSet permissionSet;
    private string activityValue;

    public cuTreeItem()
    {
    }

    [RestrictionMember("FolderItem")]
    [ConfigAttribute(NotNull=true, AuditValTranslator=typeof (CalnoRix.Core.Auditing.IFolderPathTranslator), AuditName="FolderPath", Category="FolderLocation")]
    public string ParentGuid
    {
      get
      {
        return this.parentGuid;
      }
      set
      {
        this.parentGuid = value;
      }
    }

    [RestrictionMember("FolderItem")]
    [ConfigAttribute(NotNull = true, AuditName="Name", Category="TreeNodeName")]
    public string sName
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    [ConfigAttribute(Category="TreeItemDescription")]
    public string Description
    {
      get
      {
        return this.description;
      }
      set
      {
        this.description = value;
      }
    }

    [RestrictionMember("ObjectKey")]
    [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false, Category="TreeItemGuid")]
    public string ObjectGuid
    {
      get
      {
        return this.objectGuid;
      }
      set
      {
        this.objectGuid = value;
      }
    }

    [ConfigAttribute(AuditValTranslator=typeof (CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.Core.InheritYesNo>), AuditName="ExcludeFromMonitor", Category="TreeItemExcludeFromMonitor")]
    public int ExcludeFromMonitor
    {
      get
      {
        return this.excludeFromMonitor;
      }
      set
      {
        this.excludeFromMonitor = value;
      }
    }

    public string ObjectType
    {
      get
      {
        return this.Type;
      }
    }

    public string Path
    {
      get
      {
        return this.path;
      }
      set
      {
        this.path = value;
      }
    }

    public Guid PartitionId
    {
      get
      {
        return this.partitionId;
      }
      set
      {
        this.partitionId = value;
      }
    }

    [ConfigAttribute(AuditValTranslator=typeof (CalnoRix.Core.Auditing.ISiteNameTranslator), AuditName="Site", Category="MonitorClusterSite")]
    public string SiteId
    {
      get
      {
        return this.siteId;
      }
      set
      {
        this.siteId = value;
      }
    }

    [ConfigAttribute(IsShouldAudit = false, Category="MonitorClusterSite")]
    public int Weight
    {
      get
      {
        return this.weight;
      }
      set
      {
        this.weight = value;
      }
    }

    [ConfigAttribute(IsShouldAudit = false, Category="MonitorClusterSite")]
    public bool ManuallyConfiguredWeight
    {
      get
      {
        return this.manuallyConfiguredWeight;
      }
      set
      {
        this.manuallyConfiguredWeight = value;
      }
    }

    [ConfigAttribute(IsShouldAudit = false, Category="MonitorClusterSite")]
    public double PreferredWeight
    {
      get
      {
        return this.preferredWeight;
      }
      set
      {
        this.preferredWeight = value;
      }
    }

    public eItemType eType
    {
      get
      {
        return this._eType;
      }
    }

    [ConfigElement(Category="RDPProperties")]
    public RDPProperties RDPProperties
    {
      get
      {
        return this.rdpProperties;
      }
      set
      {
        // Stamps the incoming RDP properties with this item's current ObjectGuid, so ObjectGuid
        // must be set first; changing ObjectGuid later does not update an instance that is already
        // attached. Null is stored as null.
        RDPProperties rdProperty1;
        if ((rdProperty1 = value) != null)
          rdProperty1.RecordGuid = this.ObjectGuid;
        this.rdpProperties = rdProperty1;
      }
    }

    [Obsolete("Use SecurityPoliciesComponent instead")]
    [ConfigElement(IsShouldAudit = false, Category="SecurityPolicy")]
    public PermissionSet PermissionSet
    {
      get
      {
        return this.permissionSet;
      }
      set
      {
        this.permissionSet = value;
      }
    }

    public string ActivityValue
    {
      get
      {
        return this.activityValue;
      }
      set
      {
        this.activityValue = value;
      }
    }

    public string Type
    {
      get
      {
        // A non-empty ActivityValue overrides the enum name; with an empty ActivityValue and
        // _eType holding a member named X, the result is "X".
        if (!string.IsNullOrEmpty(this.ActivityValue))
          return this.ActivityValue;
        return this._eType.ToString();
      }
    }

    /// <summary>
    /// Example: a parent with Path root\a and an item named Servers\Web give ParentGuid from the
    /// parent and Path root\a\web; with no parent, ParentGuid becomes empty and Path is just web.
    /// </summary>
    internal virtual void ResolvePath(cuTreeItem parentItem)
    {
      if (parentItem != null)
      {
        this.ParentGuid = parentItem.ObjectGuid;
        this.Path = parentItem.Path + "\\" + this.GetFolderKey();
      }
      else
      {
        this.ParentGuid = string.Empty;
        this.Path = this.GetFolderKey();
      }
    }

    /// <summary>
    /// Keeps only the text after the last backslash and lowercases it, so A\B\Srv gives srv. A
    /// trailing backslash is not stripped, so Abc\ gives abc\, and a null name gives an empty key.
    /// </summary>
    public virtual string GetFolderKey()
    {
      if (this.sName == null)
        return string.Empty;
      string s = this.sName;
      int num = s.LastIndexOf('\\');
      if (num >= 0 && num < s.Length - 1)
        s = s.Substring(num + 1);
      return s.ToLower();
    }

    protected virtual void OnAfterInstanceCreated()
    {
    }

    /// <summary>
    /// Returns false by default; derived types override it to let AcceptMissingAttributes accept
    /// missing attributes.
    /// </summary>
    protected virtual bool OnAcceptEmptyAttributes()
    {
      return false;
    }

    /// <summary>
    /// The explicit implementation calls the protected virtual hook, so subclasses can override it
    /// without making it public.
    /// </summary>
    void IConfigurationElement.OnAfterInstanceCreated()
    {
      this.OnAfterInstanceCreated();
    }

    bool IConfigurationElement.AcceptMissingAttributes()
    {
      return this.OnAcceptEmptyAttributes();
    }

    public string GetKey()
    {
      return this.ObjectGuid;
    }

    public virtual float GetWeight()
    {
      return this.GetWeightInternal();
    }

    /// <summary>
    /// A nonzero Weight wins, then a positive PreferredWeight, then the type default. For example,
    /// Weight 0 with PreferredWeight 2.5 gives 2.5, Weight 3 gives 3 whatever PreferredWeight
    /// holds, and both zero give the default. ManuallyConfiguredWeight plays no part.
    /// </summary>
    protected float GetWeightInternal()
    {
      if (this.Weight == 0)
      {
        if (this.PreferredWeight > 0.0)
          return (float) this.PreferredWeight;
        return this.GetDefaultWeight();
      }
      return (float) this.Weight;
    }

    /// <summary>
    /// Extension configurations default to 20, folder items to 0 and everything else to 1; the
    /// extension check runs first.
    /// </summary>
    protected virtual float GetDefaultWeight() => this is CalnoRix.ZalriVio.Config.Interfaces.IExtensionConfiguration ? 20f : (this is cuFolderTreeItem ? 0.0f : 1f);

    public string ObjectPath
    {
      get
      {
        // An empty path or one starting with a backslash is prefixed with the folder path that the
        // translator from the service directory gives for ParentGuid; if the translator returns
        // null, only Path is returned.
        if (string.IsNullOrEmpty(this.Path) || this.Path.StartsWith("\\"))
          return CalnoRix.Services.ServiceDirector.GetService<CalnoRix.Core.Auditing.IFolderPathTranslator>().GetVal((object) this.ParentGuid)?.ToString() + this.Path;
        return this.Path;
      }
    }

    /// <summary>
    /// Copies identity, placement, monitoring and weight values, while Path, PartitionId,
    /// ManuallyConfiguredWeight, RDPProperties, PermissionSet and ActivityValue keep their current
    /// values. It is protected, so subclasses call it from their own synchronization.
    /// </summary>
    protected void SynchronizeChanges(cuTreeItem copy)
    {
      this.ParentGuid = copy.ParentGuid;
      this.sName = copy.sName;
      this.Description = copy.Description;
      this.ObjectGuid = copy.ObjectGuid;
      this.ExcludeFromMonitor = copy.ExcludeFromMonitor;
      this.SiteId = copy.SiteId;
      this.Weight = copy.Weight;
      this.PreferredWeight = copy.PreferredWeight;
    }
  }
}
