/*
 * Starts a BelmeZoService through an AppRunner; the choice of when to handle is inherited from
 * StreightHandlerBase.
 */
using libAppExecute.Startup;
using BelmeZo;

namespace StartupHandlers
{
    class MonitorServiceHandler : StreightHandlerBase
    {
        #region Overrides of StreightHandlerBase

        public override void HandleStartup(string[] args)
        {
            AppRunner runner = new AppRunner();

            BelmeZoService service = new BelmeZoService();

            runner.Run(service);
        }
        #endregion
    }
}
