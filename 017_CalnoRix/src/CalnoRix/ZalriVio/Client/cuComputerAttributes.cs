/*
 * Holds one computer's hardware, operating-system and host details as plain properties, nearly all
 * tagged with the configuration attribute. Clone builds a copy through ConfigManager.CloneElement
 * and then sets the one untagged property, CompuersFK, itself. The expandable type converter lets
 * a property grid open an instance as a nested entry with its own rows.
 */
using ZalriVio.Common.Enums;
using System.ComponentModel;


namespace CalnoRix.ZalriVio.Client
{
  /// <summary>
  /// Without this converter, a property grid would show the object as one collapsed value instead
  /// of listing its properties.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class cuComputerAttributes
  {
    /// <summary>
    /// Backs CompuersFK, the only property in this class without a configuration attribute.
    /// </summary>
    private string computersFK;
    private string osCaption;
    private string systemType;
    private int cpuCount;
    /// <summary>
    /// Stored as an unsigned 64-bit value, so it cannot be negative and can hold sizes beyond the
    /// int range.
    /// </summary>
    private ulong totalRam;
    /// <summary>
    /// Holds the enum's zero value until assigned.
    /// </summary>
    private DomainRole domainRole;
    private string osServicePack;
    private string manufacturer;
    private string model;
    private string physicalAddresses;
    private int highestSessionCount;
    private bool isHyperVHost;
    private string hyperVClusterName;
    private string hyperVConnectionId;
    private string cpuModel;
    private int cpuSpeed;
    private int cpuCores;
    private int cpuSockets;
    private int id;
    private string entraJoinedHostName;
    private string unitedAssociationPropertyForComputer;
    private string unitedAssociationPropertyForConnectionServer;
    private string azureMachineId;

    /// <summary>
    /// Leaves every field at its default: strings null, numbers zero and the flag false.
    /// </summary>
    public cuComputerAttributes()
    {
    }

    /// <summary>
    /// Has no configuration attribute, which is why Clone assigns it separately.
    /// </summary>
    public string CompuersFK
    {
      get
      {
        return this.computersFK;
      }
      set
      {
        this.computersFK = value;
      }
    }

    /// <summary>
    /// Each tagged property is a plain field-backed accessor with no validation, so null strings
    /// and zero or negative numbers are accepted as given.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public string OSCaption
    {
      get
      {
        return this.osCaption;
      }
      set
      {
        this.osCaption = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string SystemType
    {
      get
      {
        return this.systemType;
      }
      set
      {
        this.systemType = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int CPUCount
    {
      get
      {
        return this.cpuCount;
      }
      set
      {
        this.cpuCount = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public ulong TotalRAM
    {
      get
      {
        return this.totalRam;
      }
      set
      {
        this.totalRam = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public DomainRole DomainRole
    {
      get
      {
        return this.domainRole;
      }
      set
      {
        this.domainRole = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string OSServicePack
    {
      get
      {
        return this.osServicePack;
      }
      set
      {
        this.osServicePack = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string Manufacturer
    {
      get
      {
        return this.manufacturer;
      }
      set
      {
        this.manufacturer = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string Model
    {
      get
      {
        return this.model;
      }
      set
      {
        this.model = value;
      }
    }

    /// <summary>
    /// A single string, so any list of addresses is held in whatever joined form the caller
    /// supplies.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public string PhysicalAddresses
    {
      get
      {
        return this.physicalAddresses;
      }
      set
      {
        this.physicalAddresses = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int HighestSessionCount
    {
      get
      {
        return this.highestSessionCount;
      }
      set
      {
        this.highestSessionCount = value;
      }
    }

    /// <summary>
    /// The Hyper-V cluster name and connection ID are independent properties, and nothing here
    /// keeps them consistent with this flag.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public bool IsHyperVHost
    {
      get
      {
        return this.isHyperVHost;
      }
      set
      {
        this.isHyperVHost = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string HyperVClusterName
    {
      get
      {
        return this.hyperVClusterName;
      }
      set
      {
        this.hyperVClusterName = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string HyperVConnectionID
    {
      get
      {
        return this.hyperVConnectionId;
      }
      set
      {
        this.hyperVConnectionId = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string CPUModel
    {
      get
      {
        return this.cpuModel;
      }
      set
      {
        this.cpuModel = value;
      }
    }

    /// <summary>
    /// CPUSpeed, CPUCores, CPUSockets and CPUCount are set separately, and the class never derives
    /// one from another or checks them against each other; for example, cores times sockets is not
    /// compared with CPUCount.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public int CPUSpeed
    {
      get
      {
        return this.cpuSpeed;
      }
      set
      {
        this.cpuSpeed = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int CPUCores
    {
      get
      {
        return this.cpuCores;
      }
      set
      {
        this.cpuCores = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int CPUSockets
    {
      get
      {
        return this.cpuSockets;
      }
      set
      {
        this.cpuSockets = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public int Id
    {
      get
      {
        return this.id;
      }
      set
      {
        this.id = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string EntraJoinedHostName
    {
      get
      {
        return this.entraJoinedHostName;
      }
      set
      {
        this.entraJoinedHostName = value;
      }
    }

    /// <summary>
    /// The two association strings are stored as given, and nothing here relates one to the other.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public string UnitedAssociationPropertyForComputer
    {
      get
      {
        return this.unitedAssociationPropertyForComputer;
      }
      set
      {
        this.unitedAssociationPropertyForComputer = value;
      }
    }

    [CalnoRix.Configuration.ConfigAttribute]
    public string UnitedAssociationPropertyForConnectionServer
    {
      get
      {
        return this.unitedAssociationPropertyForConnectionServer;
      }
      set
      {
        this.unitedAssociationPropertyForConnectionServer = value;
      }
    }

    /// <summary>
    /// Stored as an opaque string with no format check.
    /// </summary>
    [CalnoRix.Configuration.ConfigAttribute]
    public string AzureMachineId
    {
      get
      {
        return this.azureMachineId;
      }
      set
      {
        this.azureMachineId = value;
      }
    }

    /// <summary>
    /// Returns a new instance rather than this one, taking the configuration-tagged values from
    /// CloneElement and adding the foreign-key string afterwards.
    /// </summary>
    public cuComputerAttributes Clone()
    {
      cuComputerAttributes cuComputerAttribute = CalnoRix.Configuration.ConfigManager.CloneElement<cuComputerAttributes>(this);
      // Runs after CloneElement so the clone keeps this value whether or not the attribute-driven
      // copy includes untagged properties.
      cuComputerAttribute.CompuersFK = this.CompuersFK;
      return cuComputerAttribute;
    }
  }
}
