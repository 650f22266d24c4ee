/*
 * Groups per-category cost totals for one container. The constructor gives each of the 25
 * CostRecord slots a new record tagged with the same container id, so none is null right after
 * construction. It also fixes the export type, whose private setter means it cannot change
 * afterwards. The record slots have public setters, so callers can fill the existing records in
 * place or swap in other records, including null or ones with a different id. CostRecord is the
 * shared value shape: an amount, resource id, location, currency, optional billing month and a
 * flag saying whether a cost was recorded.
 */
using System;
using AzureCloud.API.Models.Costs.CostSourceItems;

namespace AzureCloud.API.Models.Costs;

public class ItemsContainerCost
{
    private ExportType costExportType;
    private CostRecord totalCompute;
    private CostRecord totalNetwork;
    private CostRecord snapshot;
    private CostRecord totalMachine;
    private CostRecord totalDisk;
    private CostRecord totalVirtualMachineScaleSet;
    private CostRecord storageAccount;
    private CostRecord publicIp;
    private CostRecord networkSecurityGroups;
    private CostRecord networkWatcher;
    private CostRecord applicationInsights;
    private CostRecord logAnalytics;
    private CostRecord eventHub;
    private CostRecord automationAccount;
    private CostRecord sqlServer;
    private CostRecord keyVault;
    private CostRecord appService;
    private CostRecord appServicePlan;
    private CostRecord computeGallery;
    private CostRecord dDoSProtectionPlan;
    private CostRecord computeImages;
    private CostRecord netAppFiles;
    private CostRecord bastion;
    private CostRecord networkGateway;
    /// <summary>
    /// All is created and exposed like every other slot; nothing in this class derives it from the
    /// other records, so keeping it consistent with them is left to whatever fills them.
    /// </summary>
    private CostRecord all;
    
    public ItemsContainerCost(string containerId, ExportType costExportType)
    {
        // Every record starts with the container id rather than an id of its own, with Cost 0,
        // HasCost false, and no currency, location or billing month.
        TotalCompute = new CostRecord {ResouceId = containerId};
        TotalNetwork = new CostRecord {ResouceId = containerId};
        Snapshot = new CostRecord {ResouceId = containerId};
        TotalMachine = new CostRecord {ResouceId = containerId};
        TotalDisk = new CostRecord {ResouceId = containerId};
        TotalVirtualMachineScaleSet = new CostRecord {ResouceId = containerId};
        StorageAccount = new CostRecord {ResouceId = containerId};
        PublicIp = new CostRecord {ResouceId = containerId};
        NetworkSecurityGroups = new CostRecord {ResouceId = containerId};
        NetworkWatcher = new CostRecord {ResouceId = containerId};
        ApplicationInsights = new CostRecord {ResouceId = containerId};
        LogAnalytics = new CostRecord {ResouceId = containerId};
        EventHub = new CostRecord {ResouceId = containerId};
        AutomationAccount = new CostRecord {ResouceId = containerId};
        SqlServer = new CostRecord {ResouceId = containerId};
        KeyVault = new CostRecord {ResouceId = containerId};
        AppService = new CostRecord {ResouceId = containerId};
        AppServicePlan = new CostRecord {ResouceId = containerId};
        ComputeGallery = new CostRecord {ResouceId = containerId};
        DDoSProtectionPlan = new CostRecord {ResouceId = containerId};
        ComputeImages = new CostRecord {ResouceId = containerId};
        NetAppFiles = new CostRecord {ResouceId = containerId};
        Bastion = new CostRecord {ResouceId = containerId};
        NetworkGateway = new CostRecord {ResouceId = containerId};
        All = new CostRecord {ResouceId = containerId};
        // Written last, through the private setter, which is the only place in this class that
        // sets it.
        CostExportType = costExportType;
    }

    public ExportType CostExportType
    {
        get => costExportType;
        private set => costExportType = value;
    }
    
    public CostRecord TotalCompute
    {
        get => totalCompute;
        set => totalCompute = value;
    }

    public CostRecord TotalNetwork
    {
        get => totalNetwork;
        set => totalNetwork = value;
    }

    public CostRecord Snapshot
    {
        get => snapshot;
        set => snapshot = value;
    }
    
    public CostRecord TotalMachine 
    {
        get => totalMachine;
        set => totalMachine = value;
    }

    public CostRecord TotalDisk
    {
        get => totalDisk;
        set => totalDisk = value;
    }

    public CostRecord TotalVirtualMachineScaleSet
    {
        get => totalVirtualMachineScaleSet;
        set => totalVirtualMachineScaleSet = value;
    }

    public CostRecord StorageAccount
    {
        get => storageAccount;
        set => storageAccount = value;
    }

    public CostRecord PublicIp
    {
        get => publicIp;
        set => publicIp = value;
    }

    public CostRecord NetworkSecurityGroups
    {
        get => networkSecurityGroups;
        set => networkSecurityGroups = value;
    }

    public CostRecord NetworkWatcher
    {
        get => networkWatcher;
        set => networkWatcher = value;
    }

    public CostRecord ApplicationInsights
    {
        get => applicationInsights;
        set => applicationInsights = value;
    }

    public CostRecord LogAnalytics
    {
        get => logAnalytics;
        set => logAnalytics = value;
    }

    public CostRecord EventHub
    {
        get => eventHub;
        set => eventHub = value;
    }

    public CostRecord AutomationAccount
    {
        get => automationAccount;
        set => automationAccount = value;
    }

    public CostRecord SqlServer
    {
        get => sqlServer;
        set => sqlServer = value;
    }

    public CostRecord KeyVault
    {
        get => keyVault;
        set => keyVault = value;
    }

    public CostRecord AppService
    {
        get => appService;
        set => appService = value;
    }

    public CostRecord AppServicePlan
    {
        get => appServicePlan;
        set => appServicePlan = value;
    }

    public CostRecord ComputeGallery
    {
        get => computeGallery;
        set => computeGallery = value;
    }

    public CostRecord DDoSProtectionPlan
    {
        get => dDoSProtectionPlan;
        set => dDoSProtectionPlan = value;
    }

    public CostRecord ComputeImages
    {
        get => computeImages;
        set => computeImages = value;
    }

    public CostRecord NetAppFiles
    {
        get => netAppFiles;
        set => netAppFiles = value;
    }

    public CostRecord Bastion
    {
        get => bastion;
        set => bastion = value;
    }

    public CostRecord NetworkGateway
    {
        get => networkGateway;
        set => networkGateway = value;
    }

    public CostRecord All
    {
        get => all;
        set => all = value;
    }
}

/// <summary>
/// A new record has Cost 0 and HasCost false. The flag is stored apart and nothing here links it to
/// Cost, so a zero Cost alone does not tell whether a cost was recorded.
/// </summary>
public class CostRecord
{
    /// <summary>
    /// decimal holds currency amounts without binary rounding, so a value such as 0.1 is kept
    /// exactly.
    /// </summary>
    private decimal cost;
    private string resouceId;
    private string resourceLocation;
    /// <summary>
    /// Currency is kept per record, so records in one container may carry different currencies, and
    /// nothing here checks that they match.
    /// </summary>
    private string currency;
    /// <summary>
    /// Nullable so that an unset billing month reads as null rather than DateTime.MinValue.
    /// </summary>
    private DateTime? billingMonth;
    private bool hasCost;

    public CostRecord()
    {
    }

    public decimal Cost
    {
        get => cost;
        set => cost = value;
    }

    public string ResouceId
    {
        get => resouceId;
        set => resouceId = value;
    }
     
    public string ResourceLocation
    {
        get => resourceLocation;
        set => resourceLocation = value;
    }
        
    public string Currency
    {
        get => currency;
        set => currency = value;
    } 
        
    public DateTime? BillingMonth
    {
        get => billingMonth;
        set => billingMonth = value;
    }

    public bool HasCost
    {
        get => hasCost;
        set => hasCost = value;
    }
}
