/*
 * Attaches cost records from five cost providers to Azure resource models, and produces cost text
 * lines for each kind of cost report. GetCostLines sends a Cost to the provider that matches its
 * CostType. AddDataItem pattern-matches a resource and fills its cost properties. Virtual machines
 * and scale-set VMs also pass their storage profile to SetStorageCost, so their OS and data
 * managed disks get costs too. Resource groups and subscriptions get container totals, and
 * subscriptions also get forecast, region and annual data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.ManagedDisks;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;

namespace App
{
	/// <summary>
	/// Заполнение ресурсов информацией о расходах
	/// </summary>
	internal class CostDataEnricher : ICostFormatter
	{
		#region fields

		/// <summary>
		/// Default provider, used for current-period costs and for any CostType that GetCostLines
		/// does not match explicitly.
		/// </summary>
		private readonly ICostRecordProvider _costCalculator;
		private readonly ICostRecordProvider _costCalculatorLastMonth;
		private readonly ICostRecordProvider _costCalculatorForecast;
		private readonly ICostRecordProvider _costCalculatorRegions;
		private readonly ICostRecordProvider _costCalculatorAnnual;
		/// <summary>
		/// When false, AddDataItem leaves subscriptions without any container, forecast, region or
		/// annual cost.
		/// </summary>
		private readonly bool _isSubscriptionCostAvailable;

		#endregion


		#region init

		public CostDataEnricher(bool isSubscriptionCostAvailable,
			ICostRecordProvider costCalculator,
			ICostRecordProvider costCalculatorLastMonth,
			ICostRecordProvider costCalculatorForecast,
			ICostRecordProvider costCalculatorRegions,
			ICostRecordProvider costCalculatorAnnual)
		{
			_isSubscriptionCostAvailable = isSubscriptionCostAvailable;

			// Each provider is required; a null fails here at construction rather than later,
			// during a cost lookup.
			_costCalculator = costCalculator ?? throw new ArgumentNullException(nameof(costCalculator));
			_costCalculatorLastMonth = costCalculatorLastMonth ?? throw new ArgumentNullException(nameof(costCalculatorLastMonth));
			_costCalculatorForecast = costCalculatorForecast ?? throw new ArgumentNullException(nameof(costCalculatorForecast));
			_costCalculatorRegions = costCalculatorRegions ?? throw new ArgumentNullException(nameof(costCalculatorRegions));
			_costCalculatorAnnual = costCalculatorAnnual ?? throw new ArgumentNullException(nameof(costCalculatorAnnual));
		}

		#endregion


		#region public and internal methods

		/// <summary>
		/// Получить расход для для указанного типа рассчетов
		/// </summary>
		public IEnumerable<string> GetCostLines(Cost cost)
		{
			// A null cost throws NullReferenceException when CostType is read.
			switch (cost.CostType)
			{
				case CostType.LastMonth:
					// LastMonth calls the same PrepareCostData method as the default path, only on
					// a different provider; the other types use their own Prepare methods.
					return _costCalculatorLastMonth.PrepareCostData(cost);

				case CostType.Forecast:
					return _costCalculatorForecast.PrepareForecastCostData(cost);

				case CostType.Regions:
					return _costCalculatorRegions.PrepareRegionsCostData(cost);

				case CostType.Annual:
					return _costCalculatorAnnual.PrepareAnnualCostData(cost);
			}
			// CostType.Default
			return _costCalculator
				.PrepareCostData(cost);
		}

		/// <summary>
		/// Установить информацию о расходах в указанный ресурс
		/// </summary>
		public void AddDataItem(AzureBaseDataItem dataItem)
		{
			// Resource types that match no case are left unchanged.
			switch (dataItem)
			{
				case VirtualMachine virtualMachine:
					virtualMachine.CostData = _costCalculator.GetItemCostRecord(virtualMachine.Id);
					virtualMachine.CostDataLastMonth = _costCalculatorLastMonth.GetItemCostRecord(virtualMachine.Id);
					// If Properties is null, null is passed on and SetStorageCost does nothing.
					SetStorageCost(virtualMachine.Properties?.StorageProfile);
					break;
				case VirtualMachineScalesSetsVMsRecord virtualMachineScalesSetVMs:
					virtualMachineScalesSetVMs.CostData = _costCalculator.GetItemCostRecord(virtualMachineScalesSetVMs.Id);
					virtualMachineScalesSetVMs.CostDataLastMonth = _costCalculatorLastMonth.GetItemCostRecord(virtualMachineScalesSetVMs.Id);
					SetStorageCost(virtualMachineScalesSetVMs.Properties?.StorageProfile);
					break;
				case ManagedDisk managedDisk:
					managedDisk.CostData = _costCalculator.GetItemCostRecord(managedDisk.Id);
					managedDisk.CostDataLastMonth = _costCalculatorLastMonth.GetItemCostRecord(managedDisk.Id);
					break;
				case ResourceGroup resourceGroup:
					// Containers use GetContainerCostRecord rather than the per-item lookup used
					// for VMs and disks.
					resourceGroup.ContainerCost = _costCalculator.GetContainerCostRecord(resourceGroup.Id);
					resourceGroup.LastMonthContainerCost = _costCalculatorLastMonth.GetContainerCostRecord(resourceGroup.Id);
					break;
				case Subscription subscription:
					if (!_isSubscriptionCostAvailable) break; // В запрошенной период нет данных

					subscription.ContainerCost = _costCalculator.GetContainerCostRecord(subscription.Id);
					subscription.LastMonthContainerCost = _costCalculatorLastMonth.GetContainerCostRecord(subscription.Id);
					// The forecast is read as an item record from the forecast provider, not as a
					// container record.
					subscription.ForecastCost = _costCalculatorForecast.GetItemCostRecord(subscription.Id);
					// ToList enumerates the provider sequences right away and stores the results
					// as lists.
					subscription.RegionCosts = _costCalculatorRegions.GetRegionCosts(subscription.Id).ToList();
					subscription.AnnualCosts = _costCalculatorAnnual.GetAnnualCosts(subscription.Id).ToList();
					break;
			}
		}

		#endregion


		#region uilities methods

		/// <summary>
		/// Установить информацию о расходах для хранилища
		/// </summary>
		private void SetStorageCost(StorageProfile storageProfile)
		{
			// The OS disk gets current and last-month records from the same two providers as the
			// owning VM.
			var osManagedDisk = storageProfile?.OsDisk?.ManagedDisk;
			if (osManagedDisk != null)
			{
				osManagedDisk.CostData = _costCalculator.GetItemCostRecord(osManagedDisk.Id);
				osManagedDisk.CostDataLastMonth = _costCalculatorLastMonth.GetItemCostRecord(osManagedDisk.Id);
			}

			storageProfile?.DataDisks?.ForEach(dataDisk =>
			{
				// Null entries and data disks without a managed disk are skipped; return only ends
				// the lambda for that entry.
				if (dataDisk?.ManagedDisk == null) return;

				dataDisk.ManagedDisk.CostData = _costCalculator.GetItemCostRecord(dataDisk.ManagedDisk.Id);
				dataDisk.ManagedDisk.CostDataLastMonth = _costCalculatorLastMonth.GetItemCostRecord(dataDisk.ManagedDisk.Id);
			});
		}

		#endregion
	}
}
