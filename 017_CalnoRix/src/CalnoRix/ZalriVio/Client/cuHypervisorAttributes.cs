/*
 * Holds four integer maximum counts tagged for configuration, and SynchronizeChanges copies all
 * four from another instance in place.
 */
namespace CalnoRix.ZalriVio.Client
{
  public class cuHypervisorAttributes
  {
    /// <summary>
    /// All four limits start at zero, and no setter checks for negative values or for any relation
    /// between them.
    /// </summary>
    private int maxHostCount;
    private int maxTotalHostSockets;
    private int maxTotalVMCount;
    private int maxManagedVMCount;

    public cuHypervisorAttributes()
    {
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int MaxHostCount
    {
      get
      {
        return this.maxHostCount;
      }
      set
      {
        this.maxHostCount = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int MaxTotalHostSockets
    {
      get
      {
        return this.maxTotalHostSockets;
      }
      set
      {
        this.maxTotalHostSockets = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int MaxTotalVMCount
    {
      get
      {
        return this.maxTotalVMCount;
      }
      set
      {
        this.maxTotalVMCount = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int MaxManagedVMCount
    {
      get
      {
        return this.maxManagedVMCount;
      }
      set
      {
        this.maxManagedVMCount = value;
      }
    }

    /// <summary>
    /// Updates this instance in place rather than replacing it, so existing references see the new
    /// limits; a null copy throws before any field changes.
    /// </summary>
    public void SynchronizeChanges(cuHypervisorAttributes copy)
    {
      this.MaxHostCount = copy.MaxHostCount;
      this.MaxTotalHostSockets = copy.MaxTotalHostSockets;
      this.MaxTotalVMCount = copy.MaxTotalVMCount;
      this.MaxManagedVMCount = copy.MaxManagedVMCount;
    }
  }
}
