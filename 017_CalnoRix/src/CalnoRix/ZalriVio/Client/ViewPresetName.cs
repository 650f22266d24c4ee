/*
 * Holds one pairing of a view name with a preset name for configuration, keyed by the view name,
 * and reports fixed audit labels for it.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
  public class ViewPresetName : IKeyedItem, IConfigurationAuditElement
  {
    private string viewName;
    private string presetName;

    public ViewPresetName()
    {
    }

    [ConfigAttribute(NotNull=true, IsCollectionKey=true, Category="PresetOfFolder")]
    public string ViewName
    {
      get
      {
        return this.viewName;
      }
      set
      {
        this.viewName = value;
      }
    }

    [ConfigAttribute(Category="PresetOfFolder")]
    public string PresetName
    {
      get
      {
        return this.presetName;
      }
      set
      {
        this.presetName = value;
      }
    }

    /// <summary>
    /// Returns a newly generated GUID on every read, so two reads never match and the value cannot
    /// identify this pair across calls.
    /// </summary>
    public string ObjectGuid
    {
      get
      {
        return Guid.NewGuid().ToString();
      }
    }

    public string Type
    {
      get
      {
        return "Preset Settings";
      }
    }

    public string ObjectPath
    {
      get
      {
        return string.Empty;
      }
    }

    public string sName
    {
      get
      {
        return string.Empty;
      }
    }

    public string ObjectType
    {
      get
      {
        return "Settings";
      }
    }

    /// <summary>
    /// The key is the view name, which matches the collection-key flag on ViewName; a null ViewName
    /// gives a null key.
    /// </summary>
    public string GetKey()
    {
      return this.ViewName;
    }

    /// <summary>
    /// Overwrites both names from the copy; a null copy throws.
    /// </summary>
    public void SynchronizeChanges(ViewPresetName copy)
    {
      this.ViewName = copy.ViewName;
      this.PresetName = copy.PresetName;
    }
  }
}
