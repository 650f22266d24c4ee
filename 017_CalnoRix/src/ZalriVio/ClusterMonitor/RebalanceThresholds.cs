namespace ZalriVio.ClusterMonitor
{
	/// <summary>
	/// Effective inbound-rebalance thresholds, resolved per monitor:
	/// an immutable value holder plus a <c>Sanitize</c> factory that
	/// validates raw settings.
	/// </summary>
	public class RebalanceThresholds
	{
		private static readonly log4net.ILog Logger =
			log4net.LogManager.GetLogger("RebalanceThresholds");

		private readonly float _upperThreshold;
		private readonly float _lowerThreshold;
		private readonly float _fillMargin;

		/// <summary>
		/// Stores the pair exactly as given without validating it; use Sanitize to get the range
		/// guard.
		/// </summary>
		public RebalanceThresholds(float upperThreshold, float lowerThreshold)
		{
			_upperThreshold = upperThreshold;
			_lowerThreshold = lowerThreshold;
		}

		public float UpperThreshold
		{
			get { return _upperThreshold; }
		}

		public float LowerThreshold
		{
			get { return _lowerThreshold; }
		}

		/// <summary>
		/// FillMargin has no constructor argument, so it always reads 0.
		/// </summary>
		public float FillMargin
		{
			get { return _fillMargin; }
		}

		/// <summary>
		/// Validates raw inbound-rebalance settings and falls back to
		/// defaults when they're out of range. Expected guard:
		///     0 &lt; lowerThreshold &lt; upperThreshold &lt;= 1
		///
		/// When the settings object is null, default settings are used.
		/// When the thresholds are malformed, a single WARN line is logged
		/// and the defaults (0.8 / 0.5) are returned instead.
		/// </summary>
		public static RebalanceThresholds Sanitize(
			ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.InboundRebalanceSettingsModel settings)
		{
			// A null settings object is replaced with one holding the same 0.8/0.5 pair as the
			// fallback below.
			if (settings == null)
				settings = new ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.InboundRebalanceSettingsModel(0, 0.8f, 0.5f);

			float upper = settings.UpperThreshold;
			float lower = settings.LowerThreshold;

			// Written as negated comparisons so a NaN threshold also fails the guard and takes the
			// defaults. For example 0.9/0.6 passes, while 0.5/0.5 or 1.2/0.5 fall back.
			if (!(upper > 0f) || !(upper <= 1f) ||
				!(lower > 0f) || !(lower < upper))
			{
				Logger.Warn(
					string.Format(
						"event_name=InboundRebalanceInvalidSettings " +
						"ignored=\"upperThreshold={0} lowerThreshold={1}\" " +
						"- falling back to defaults",
						upper,
						lower));
				// These must stay equal to the null-settings values above, so both paths yield the
				// same thresholds.
				upper = 0.8f;
				lower = 0.5f;
			}

			return new RebalanceThresholds(upper, lower);
		}
	}
}
