namespace BelmeZo
{
	/// <summary>
	///     Monitor private cloud data provider is responsible for providing the needed data regarding the monitor computer
	///     items, connection keys and other connection related information using the Monitor private cloud back-end services.
	/// </summary>
	public class MonitorPrivateCloudDirector : CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.PrivateCloudDirector
	{
		public MonitorPrivateCloudDirector(CalnoRix.ZalriVio.Client.paConsoleEngine engine) : base(engine)
		{
			
		}

		/// <summary>
		/// A new session provider is built for each call, bound to this director's engine.
		/// </summary>
		public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
		{
			return new CalnoRix.ZalriVio.SessionProviders.MonitorPrivateCloudSessionProvider(this.engine);
		}
	}
}
