namespace CalnoRix.ZalriVio.Client.Controllers
{
    /// <summary>
    /// Base of the dashboard provider factories: keeps the console engine the factory was
    /// created for, through which the factories reach the UI manager, the action manager and
    /// the record cache.
    /// </summary>
    public class DashboardFactoryBase
    {
        protected paConsoleEngine _oEngine;

        public DashboardFactoryBase(paConsoleEngine engine)
        {
            _oEngine = engine;
        }
    }
}
