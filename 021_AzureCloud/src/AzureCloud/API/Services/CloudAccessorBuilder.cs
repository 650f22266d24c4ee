/*
 * Assembles the object graph behind an ICloudAccessor for one Azure connection. Build first checks
 * the identity settings. It then creates two pools of auth services from the same client
 * credentials, one scoped to the connection type's API and one to Microsoft Graph. These go, with
 * one shared settings accessor and permission checker, to the catalog, query runner, export and
 * management services. Cost calculators are built separately, with a flag saying whether this
 * connection is the primary collecting-rules connection, and everything is returned inside one
 * PollingCloudAccessor.
 */
using App;
using AzureCloud.API.Http;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Settings;
using AzureCloud.API.Sku;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AzureCloud.API.Services
{
    public static class CloudAccessorBuilder
    {
        public static ICloudAccessor Build(
            AzureConnectionSettings connectionSettings,
            IHttpClientFactory httpClientFactory,
            IPollingIntervalProvider pollingIntervalProvider,
            IApiVersionProvider apiVersionProvider,
            IRequestCounter requestCounter,
            IErrorCounter errorCounter)
        {
            // Runs before anything is constructed, so a missing or malformed client list fails
            // here with an ArgumentException.
            ValidateConnectionSettings(connectionSettings);
            var cvOptions = new CsvOptions(connectionSettings.IsAvdCollectionDisabled);
            var collectingRules = new CollectingRules(connectionSettings.CollectingRulesSettings);

            // True only when the collecting rules define a primary entry whose ConnectionId
            // matches this connection's id ignoring case, e.g. "ABC" against "abc". A null
            // PrimaryCollectingRules yields null, which is not equal to true, so the flag is
            // false.
            var isActiveDirectoryGuidMatchesPrimaryCollectingRules =
                collectingRules.PrimaryCollectingRules?.ConnectionId.Equals(connectionSettings.ConnectionId, StringComparison.OrdinalIgnoreCase) == true;

            var settingsAccessor = new SettingsAccessor(pollingIntervalProvider, apiVersionProvider, cvOptions);
            var permissionChecker = new PermissionChecker();

            var apiResourceUrl = AzureConstants.GetAbsoluteApiUrl(connectionSettings.ConnectionType, "/.default");
            // ToList runs the lazy Select once, so the pool holds a fixed set of auth service
            // instances rather than creating new ones on every enumeration.
            var resourceAuthServices = new AuthServicePool(CreateAuthServices(connectionSettings, apiResourceUrl, httpClientFactory).ToList());

            var graphApiScope = "https://graph.microsoft.com/.default";
            // Built from the same clients with the Graph scope. Only ResourceQueryRunner receives
            // both pools; the export and management services and the accessor get only the
            // resource pool.
            var graphAuthServices = new AuthServicePool(CreateAuthServices(connectionSettings, graphApiScope, httpClientFactory).ToList());

            var logOrCostSourceManager = new ThrottleDelayProvider();
            var activationGuidChecker = new NetworkCostCache();
            var offerTypeChecker = new OfferTypeChecker();
            var zoneMappingCache = new ZoneMappingCache();

            var resourceService = new ResourceHttpService(httpClientFactory, settingsAccessor, connectionSettings.ConnectionType);
            var graphApiService = new GraphApiHttpService(httpClientFactory);
            // The catalog, the query runner and the export service all receive this same
            // PermissionChecker instance.
            var azureResourceCatalog = new AzureResourceCatalog(resourceService, graphApiService, logOrCostSourceManager, settingsAccessor, collectingRules,
                connectionSettings.ConnectionId, connectionSettings.SubscriptionId, connectionSettings.AdditionalAzureSourceItems, permissionChecker);
            var resourceAuth = new ResourceQueryRunner(resourceAuthServices, graphAuthServices, azureResourceCatalog, permissionChecker);

            var calculatorService = new CalculatorApiService();
            var exportService = new ExportHttpService(resourceAuthServices, settingsAccessor, calculatorService, errorCounter, resourceAuth, permissionChecker, connectionSettings.SubscriptionId);
            var managementService = new AzureManagementActionsApiService(settingsAccessor, resourceAuthServices, httpClientFactory, connectionSettings.ConnectionType);

            var skuDetailsDataCacheManager = new SkuDetailsDataCacheManager();
            // The flag computed from the collecting rules is handed on to the CostDataEnricher.
            var stateCostCalculators = BuildCostCalculators(settingsAccessor, isActiveDirectoryGuidMatchesPrimaryCollectingRules);

            // The resource auth pool created above is passed to the accessor as well, so it shares
            // these exact instances with the export and management services.
            return new PollingCloudAccessor(resourceAuthServices, exportService, managementService, settingsAccessor, azureResourceCatalog, requestCounter, skuDetailsDataCacheManager, stateCostCalculators, activationGuidChecker, offerTypeChecker, zoneMappingCache);
        }

        /// <summary>
        /// Every calculator is built from the same export type, which is read from settings once.
        /// The constructor argument order must match the CostDataEnricher parameter order, because
        /// all of them share the same type.
        /// </summary>
        private static ICostFormatter BuildCostCalculators(ISettingsAccessor settingsAccessor, bool isPrimaryCollectingRules)
        {
            var exportType = settingsAccessor.GetCostExportType();
            var calculatorApplyingSavingsPlan = new CostCalculator(exportType);
            var calculatorApplyingDiscountsCostManagementApi = new CostCalculator(exportType);
            var calculatorApplyingDiscountsCalculatorApi = new CostCalculator(exportType);
            var calculatorApplyingRateCardDiscount = new CostCalculator(exportType);
            var calculatorCmDiscountCalculatorApplyingRateCardDiscount = new CostCalculator(exportType);

            // Five distinct calculator instances are passed, so no two positions share an object
            // even though all are configured identically.
            return new CostDataEnricher(
                isPrimaryCollectingRules,
                calculatorApplyingSavingsPlan,
                calculatorApplyingDiscountsCostManagementApi,
                calculatorApplyingDiscountsCalculatorApi,
                calculatorApplyingRateCardDiscount,
                calculatorCmDiscountCalculatorApplyingRateCardDiscount);
        }

        private static void ValidateConnectionSettings(AzureConnectionSettings settings)
        {
            switch (settings.IdentityType)
            {
                case IdentityType.UserAssignedManagedIdentity:
                    // Exactly one client is required, so a list with two entries throws here even
                    // though ServicePrincipal would accept it.
                    if (settings.Clients == null || settings.Clients.Count != 1)
                        throw new ArgumentException("UserAssignedManagedIdentity requires exactly one client configuration.");
                    if (string.IsNullOrWhiteSpace(settings.Clients.First().ClientId))
                        throw new ArgumentException("UserAssignedManagedIdentity requires a valid ClientId.");
                    break;

                // No client is required, and Clients may be null; CreateAuthServices then passes a
                // null clientId.
                case IdentityType.SystemAssignedManagedIdentity:
                    break;

                case IdentityType.ServicePrincipal:
                // Any identity value other than the two managed types is checked like
                // ServicePrincipal here. CreateAuthServices still throws
                // ArgumentOutOfRangeException for values that are not one of the three handled
                // types.
                default:
                    if (settings.Clients == null || !settings.Clients.Any())
                        throw new ArgumentException("ServicePrincipal requires at least one client configuration.");
                    break;
            }
        }

        private static IEnumerable<IAuthService> CreateAuthServices(AzureConnectionSettings settings, string scope, IHttpClientFactory httpClientFactory)
        {
            if (settings.IdentityType == IdentityType.ServicePrincipal)
            {
                // Yields one AuthService per configured client, each with its own ClientId and
                // SecretKey. The Select is deferred, so the instances are created when the
                // caller's ToList enumerates it.
                return settings.Clients.Select(c => new AuthService(settings.ConnectionType, new[] { scope }, settings.TenantId, c.ClientId, c.SecretKey, httpClientFactory));
            }

            if (settings.IdentityType == IdentityType.UserAssignedManagedIdentity || settings.IdentityType == IdentityType.SystemAssignedManagedIdentity)
            {
                string clientId = settings.Clients?.FirstOrDefault()?.ClientId;
                // Always a single service, whichever managed type is used. clientId is null when
                // Clients is null or empty, which validation allows only for the system-assigned
                // type.
                return new List<IAuthService> { new ManagedIdentityAuthService(settings.IdentityType, clientId, scope) };
            }

            // Reached only for identity types that passed validation through its default branch.
            throw new ArgumentOutOfRangeException(nameof(settings.IdentityType), settings.IdentityType, "Unsupported identity type.");
        }
    }
}
