/*
 * Holds one shared credential as an auditable configuration element and converts it to and from
 * key-chain items. KeyChainItem values flow in through the constructor, the implicit conversion or
 * either UpdateData overload. Configuration models flow out as KeyChainItem through
 * ConvertToKeyChainItem. Key identifies the element in its collection, and the ConfigAttribute
 * flags choose which property changes are audited.
 */
namespace CalnoRix.ZalriVio.Client
{
  using Auditing;
  using CalnoRix.Common;
  using global::ZalriVio.Common.Enums;
  using global::ZalriVio.ConfigurationModels.Models.SharedCredentials;
  using CalnoRix.Credentials;
  using Interfaces.Data;
  using CalnoRix.Configuration;
  using CalnoRix.ZalriVio.CoreComponents;
  using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
  using CalnoRix.Security;
  using System;

  public class SharedCredentialConfigElement : IKeyedItem, ISyncItem, IConfigurationAuditElement
  {
    [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
    public string Key { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public string UserName { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public string Domain { get; set; }

    [ConfigAttribute(IsShouldAudit = false)]
    public string MonitorId { get; set; }

    [ConfigAttribute(IsShouldAudit = false)]
    public long TimeStamp { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public string FriendlyName { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public string SiteId { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public bool IsAssociatedWithDeletedSite { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public string CopiedFrom { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public bool IsRedundante { get; set; }

    public string ObjectType => "Settings";

    [ConfigAttribute(AuditOnUpdate = true)]
    public bool IsCloud { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public CloudCredentialType CloudCredentialType { get; set; }

    [ConfigAttribute(AuditOnUpdate = true)]
    public bool IsSSH { get; set; }

    public SharedCredentialConfigElement()
    {
    }

    /// <summary>
    /// The fields are copied first, then a new GUID is assigned. ObjectGuid then reports that GUID
    /// rather than falling back to Key.
    /// </summary>
    public SharedCredentialConfigElement(KeyChainItem item)
    {
      this.UpdateData(item);
      this._ObjectGuid = System.Guid.NewGuid().ToString();
      this.SiteId = item?.SiteId;
      this.IsAssociatedWithDeletedSite = item?.IsAssociatedWithDeletedSite ?? false;
    }

    public virtual string GetKey()
    {
      return this.Key;
    }

    public string GetAccount()
    {
      string str = (string) null;
      if (string.IsNullOrEmpty(this.Domain) || this.Domain == "." || !string.IsNullOrEmpty(this.UserName) && this.UserName.Contains("@"))
        str = this.UserName;
      else
        str = string.Format("{0}\\{1}", (object) this.Domain, (object) this.UserName);
      return str;
    }

    /// <summary>
    /// Overwrites every mapped property from the item, taking Domain from UserDomain and converting
    /// CloudCredentialType to its configuration type. _ObjectGuid is left untouched.
    /// </summary>
    public void UpdateData(KeyChainItem item)
    {
      this.MonitorId = item.MonitorId;
      this.TimeStamp = item.TimeStamp;
      this.UserName = item.UserName;
      this.Domain = item.UserDomain;
      this.FriendlyName = item.FriendlyName;
      this.Key = item.Key;
      this.IsCloud = item.IsCloud;
      this.CloudCredentialType = item.CloudCredentialType.ToConfigType();
      this.IsSSH = item.IsSSH;
      this.SiteId = item.SiteId;
      this.IsAssociatedWithDeletedSite = item.IsAssociatedWithDeletedSite;
      this.CopiedFrom = item.CopiedFrom;
      this.IsRedundante = item.IsRedundante;
    }

    /// <summary>
    /// Lets a KeyChainItem be assigned directly where an element is expected, which creates a new
    /// element with a fresh GUID.
    /// </summary>
    public static implicit operator SharedCredentialConfigElement(KeyChainItem item)
    {
      return new SharedCredentialConfigElement(item);
    }

    /// <summary>
    /// Builds a key-chain item from a configuration model, wrapping domain and user name in an
    /// sxCredentials as Creds. IsShared is carried onto the item even though this element has no
    /// such property.
    /// </summary>
    public static KeyChainItem ConvertToKeyChainItem(SharedCredentialsItemModel model)
    {
      sxCredentials sxCredentials = new sxCredentials()
      {
        UserDomain = model.Domain,
        UserName = model.UserName
      };
      return new KeyChainItem()
      {
        FriendlyName = model.FriendlyName,
        Key = model.Key,
        Creds = (IsxCredential) sxCredentials,
        IsCloud = model.IsCloud,
        CloudCredentialType = model.CloudCredentialType.ToKeyChainType(),
        MonitorId = model.MonitorId,
        TimeStamp = model.TimeStamp,
        IsShared = model.IsShared,
        IsSSH = model.IsSSH,
        SiteId = model.SiteId,
        IsAssociatedWithDeletedSite = model.IsAssociatedWithDeletedSite,
        CopiedFrom = model.CopiedFrom,
        IsRedundante = model.IsRedundante
      };
    }

    /// <summary>
    /// The cast throws InvalidCastException when the sync item is not a KeyChainItem.
    /// </summary>
    public void UpdateData(ISyncItem item)
    {
      this.UpdateData((KeyChainItem) (object) item);
    }

    public override string ToString()
    {
      return this.GetKey();
    }

    /// <summary>
    /// Set only by the KeyChainItem constructor. It stays null for elements made with the
    /// parameterless constructor.
    /// </summary>
    protected string _ObjectGuid;

    public virtual string Type => "Shared Credentials";

    public string ObjectPath => "";

    public string sName => this.FriendlyName;

    /// <summary>
    /// Falls back to Key when no GUID was assigned, so such elements are identified for auditing by
    /// their collection key.
    /// </summary>
    public string ObjectGuid => this._ObjectGuid ?? this.Key;
  }
}
