using System;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models;

namespace App
{
    /// <summary>
    /// Integrates dynamic delays into the lifecycle management to reduce API throttling.
    /// </summary>
    internal class ThrottleDelayProvider : IDataProcessor
	{
		#region fields

		private int _counter;
		private readonly Random _random = new Random();

		#endregion


		#region public and internal methods

		/// <summary>
		/// Сбросить счетчик
		/// </summary>
		public void Start() => System.Threading.Interlocked.Exchange(ref _counter, 0);

		/// <summary>
		/// Увеличить счетчик
		/// </summary>
		public void Stop() => System.Threading.Interlocked.Increment(ref _counter);

		/// <inheritdoc/>
		public Task ProcessDataType(AzureDataType dataType, CancellationToken cancellationToken) =>
			Task.Delay(GetDelay(dataType), cancellationToken);

		#endregion


		#region utilities methods

		/// <summary>
		/// Получить задержку для указанного типа данных
		/// </summary>
		private int GetDelay(AzureDataType dataType)
		{
			// Only scale-set VMs use the counter. 0 gives the random delay, 1–9 gives 5000 ms,
			// 10–29 gives 4000 ms, and 30 or more gives 3000 ms.
			if (dataType == AzureDataType.VirtualMachineScaleSetsVMs)
			{
				// A single read, so all three comparisons see one value even if Stop runs
				// concurrently.
				var counter = _counter;

				if (counter >= 30) return 3000;

				if (counter >= 10) return 4000;

				if (counter > 0) return 5000;
			}

			// System.Random is not thread-safe, and concurrent Next calls can corrupt its state.
			lock (_random)
			{
				// The upper bound is exclusive, giving 500 to 799 ms.
				return _random.Next(500, 800);
			}
		}
		#endregion
	}
}
