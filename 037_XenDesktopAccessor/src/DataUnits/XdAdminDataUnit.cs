/*
 * Holds one snapshot of administrative data as keyed dictionaries, plus a set of double-valued
 * timings and a failure flag with its exception. Every member is a plain get/set pair over a
 * private field, so the class does no validation, copying or synchronisation, and whoever fills it
 * decides what each entry and time means. The constructor starts all six collections empty, so a
 * new instance can be read or added to without null checks. The timings start at 0, the failure
 * flag at false and the exception at null.
 */
using CommonLibrary.ConvertedCommonClasses;
using System;
using System.Collections.Generic;

namespace XenDesktopAccessor.DataUnits
{
  public class XdAdminDataUnit
  {
    /// <summary>
    /// Sites and desktop groups are keyed by string, controllers by Guid and application instances
    /// by long, so lookups must use exactly those key types. String keys use the default ordinal,
    /// case-sensitive comparer because none is passed.
    /// </summary>
    private Dictionary<string, InertSiteDefinition> sites;
    private Dictionary<Guid, BrokerHealthInfo> controllers;
    private Dictionary<string, InertDeliveryGroupDefinition> desktopGroups;
    /// <summary>
    /// Each application key maps to a list of desktop group keys. The constructor creates none of
    /// these lists, so the code that adds a key must also create its list.
    /// </summary>
    private Dictionary<string, List<string>> applicationToDesktopGroups;
    private Dictionary<string, PSApplication> applications;
    private Dictionary<long, PSApplicationInstance> applicationInstances;
    /// <summary>
    /// Nothing in this class updates these timings after they start at 0, so a value of 0 cannot be
    /// told apart from one that was explicitly set to 0.
    /// </summary>
    private double lastRetrievalTime;
    private double lastRetrievalSitesTime;
    private double lastRetrievalControllersTime;
    private double lastRetrievalDesktopGroupsTime;
    private double lastRetrievalBrokerHealthTime;
    private double brokerControllerTime;
    private double brokerServiceStatusTime;
    private double centralConfigServiceStatusTime;
    private double aDIdentityServiceStatusTime;
    private double delegatedAdminServiceStatusTime;
    private double hostingUnitServiceStatusTime;
    private double configurationLoggingServiceStatusTime;
    private double machineCreationServicesStatusTime;
    private double monitorServiceStatusTime;
    private double monitorDatabaseStateTime;
    private double configurationLoggingDatabaseStateTime;
    private double brokerHypervisorConnectionStatusTime;
    /// <summary>
    /// Failure state is kept in two separate fields, so setting one does not change the other. A
    /// caller can mark failure with no exception, or store an exception while failed stays false.
    /// </summary>
    private bool isFailed;
    private Exception lastException;

    /// <summary>
    /// Only the collections are initialised here. Replacing one later through its setter discards
    /// the empty dictionary created in this constructor.
    /// </summary>
    public XdAdminDataUnit()
    {
      this.Sites = new Dictionary<string, InertSiteDefinition>();
      this.Controllers = new Dictionary<Guid, BrokerHealthInfo>();
      this.DesktopGroups = new Dictionary<string, InertDeliveryGroupDefinition>();
      this.ApplicationToDesktopGroups = new Dictionary<string, List<string>>();
      this.Applications = new Dictionary<string, PSApplication>();
      this.ApplicationInstances = new Dictionary<long, PSApplicationInstance>();
    }

    /// <summary>
    /// The setter accepts null, after which callers that index or enumerate Sites throw a
    /// NullReferenceException. The same holds for every collection property below.
    /// </summary>
    public Dictionary<string, InertSiteDefinition> Sites
    {
      get
      {
        return this.sites;
      }
      set
      {
        this.sites = value;
      }
    }

    public Dictionary<Guid, BrokerHealthInfo> Controllers
    {
      get
      {
        return this.controllers;
      }
      set
      {
        this.controllers = value;
      }
    }

    public Dictionary<string, InertDeliveryGroupDefinition> DesktopGroups
    {
      get
      {
        return this.desktopGroups;
      }
      set
      {
        this.desktopGroups = value;
      }
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made through the getter are seen
    /// by every holder of this instance.
    /// </summary>
    public Dictionary<string, List<string>> ApplicationToDesktopGroups
    {
      get
      {
        return this.applicationToDesktopGroups;
      }
      set
      {
        this.applicationToDesktopGroups = value;
      }
    }

    public Dictionary<string, PSApplication> Applications
    {
      get
      {
        return this.applications;
      }
      set
      {
        this.applications = value;
      }
    }

    public Dictionary<long, PSApplicationInstance> ApplicationInstances
    {
      get
      {
        return this.applicationInstances;
      }
      set
      {
        this.applicationInstances = value;
      }
    }

    /// <summary>
    /// LastRetrievalTime is stored apart from the per-area retrieval times that follow. None of
    /// these values is derived from another, so each must be set on its own.
    /// </summary>
    public double LastRetrievalTime
    {
      get
      {
        return this.lastRetrievalTime;
      }
      set
      {
        this.lastRetrievalTime = value;
      }
    }

    public double LastRetrievalSitesTime
    {
      get
      {
        return this.lastRetrievalSitesTime;
      }
      set
      {
        this.lastRetrievalSitesTime = value;
      }
    }

    public double LastRetrievalControllersTime
    {
      get
      {
        return this.lastRetrievalControllersTime;
      }
      set
      {
        this.lastRetrievalControllersTime = value;
      }
    }

    public double LastRetrievalDesktopGroupsTime
    {
      get
      {
        return this.lastRetrievalDesktopGroupsTime;
      }
      set
      {
        this.lastRetrievalDesktopGroupsTime = value;
      }
    }

    public double LastRetrievalBrokerHealthTime
    {
      get
      {
        return this.lastRetrievalBrokerHealthTime;
      }
      set
      {
        this.lastRetrievalBrokerHealthTime = value;
      }
    }

    public double BrokerControllerTime
    {
      get
      {
        return this.brokerControllerTime;
      }
      set
      {
        this.brokerControllerTime = value;
      }
    }

    public double BrokerServiceStatusTime
    {
      get
      {
        return this.brokerServiceStatusTime;
      }
      set
      {
        this.brokerServiceStatusTime = value;
      }
    }

    public double CentralConfigServiceStatusTime
    {
      get
      {
        return this.centralConfigServiceStatusTime;
      }
      set
      {
        this.centralConfigServiceStatusTime = value;
      }
    }

    public double ADIdentityServiceStatusTime
    {
      get
      {
        return this.aDIdentityServiceStatusTime;
      }
      set
      {
        this.aDIdentityServiceStatusTime = value;
      }
    }

    public double DelegatedAdminServiceStatusTime
    {
      get
      {
        return this.delegatedAdminServiceStatusTime;
      }
      set
      {
        this.delegatedAdminServiceStatusTime = value;
      }
    }

    public double HostingUnitServiceStatusTime
    {
      get
      {
        return this.hostingUnitServiceStatusTime;
      }
      set
      {
        this.hostingUnitServiceStatusTime = value;
      }
    }

    public double ConfigurationLoggingServiceStatusTime
    {
      get
      {
        return this.configurationLoggingServiceStatusTime;
      }
      set
      {
        this.configurationLoggingServiceStatusTime = value;
      }
    }

    public double MachineCreationServicesStatusTime
    {
      get
      {
        return this.machineCreationServicesStatusTime;
      }
      set
      {
        this.machineCreationServicesStatusTime = value;
      }
    }

    public double MonitorServiceStatusTime
    {
      get
      {
        return this.monitorServiceStatusTime;
      }
      set
      {
        this.monitorServiceStatusTime = value;
      }
    }

    public double MonitorDatabaseStateTime
    {
      get
      {
        return this.monitorDatabaseStateTime;
      }
      set
      {
        this.monitorDatabaseStateTime = value;
      }
    }

    public double ConfigurationLoggingDatabaseStateTime
    {
      get
      {
        return this.configurationLoggingDatabaseStateTime;
      }
      set
      {
        this.configurationLoggingDatabaseStateTime = value;
      }
    }

    public double BrokerHypervisorConnectionStatusTime
    {
      get
      {
        return this.brokerHypervisorConnectionStatusTime;
      }
      set
      {
        this.brokerHypervisorConnectionStatusTime = value;
      }
    }

    /// <summary>
    /// Callers use this lowercase name, and it reads and writes isFailed directly.
    /// </summary>
    public bool failed
    {
      get
      {
        return this.isFailed;
      }
      set
      {
        this.isFailed = value;
      }
    }

    /// <summary>
    /// Holds whatever exception was last assigned. It is not cleared when failed is set back to
    /// false.
    /// </summary>
    public Exception exception
    {
      get
      {
        return this.lastException;
      }
      set
      {
        this.lastException = value;
      }
    }
  }
}
