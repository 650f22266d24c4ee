/*
 * Keeps the current common configuration and a loaded flag, and raises events when the
 * configuration is loaded or unloaded. HandleConfigLoad stores the configuration and sets the flag
 * before it notifies anyone. The loaded event is raised on the UI thread: directly if the caller
 * is already on it, otherwise it is queued through BeginInvoke. Exceptions from loaded handlers
 * are caught and traced. The unloaded event is raised synchronously on the caller's thread, and
 * nothing catches its exceptions.
 */
using AppLoadTimeTracing;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration;
using CalnoRix.General;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using CalnoRix.ZalriVio.Common;
using System.Web;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Encapsulates the common configuration management
    /// </summary>
    public class CommonConfigurationManager : ICommonConfigurationManager, ICommonConfiguration
    {
        #region ICommonConfigurationManager membres

        /// <summary>
        /// Gets the common configuration.
        /// </summary>
        /// <value>The common configuration.</value>
        public CommonConfiguration CommonConfig { get; private set; }

        /// <summary>
        /// Set to true by HandleConfigLoad and to false by HandleUnload.
        /// </summary>
        public bool IsCommonConfigurationLoaded { get; private set; }

        /// <summary>
        /// Occurs when [common configuration loaded].
        /// </summary>
        public event EventHandler<ConfigurationEventArgs<CommonConfiguration>> CommonConfigurationLoaded;

        /// <summary>
        /// Occurs when the common configuration unloaded.
        /// </summary>
        public event EventHandler<ConfigurationEventArgs<CommonConfiguration>> CommonConfigurationUnloaded;

        /// <summary>
        /// Handles the config load.
        /// </summary>
        /// <param name="commonConfiguration">The common configuration.</param>
        public void HandleConfigLoad(CommonConfiguration commonConfiguration)
        {
            // State is set before notifying, so handlers that read CommonConfig or
            // IsCommonConfigurationLoaded already see the new values.
            CommonConfig = commonConfiguration;
            IsCommonConfigurationLoaded = true;
            NotifyCommonConfigurationLoaded();
        }

        /// <summary>
        /// Handles the unload.
        /// </summary>
        public void HandleUnload()
        {
            // The old configuration is captured before it is cleared, so unload handlers still get
            // it in their event args.
            CommonConfiguration currConfig = CommonConfig;
            CommonConfig = null;
            IsCommonConfigurationLoaded = false;

            // This is not marshalled to the UI thread, so an exception from a handler reaches the
            // caller of HandleUnload.
            CommonConfigurationUnloaded?.Invoke(this, new ConfigurationEventArgs<CommonConfiguration>(currConfig));

        }

        #endregion

        private void NotifyCommonConfigurationLoaded()
        {
            if (ApplicationRunner.Current.IsUIThread)
            {
                RaiseEvent();
            }
            else
            {
                // BeginInvoke only queues the call. RaiseEvent reads CommonConfig when it runs, so
                // if an unload happens first, handlers receive the later value, which can be null.
                ApplicationRunner.Current.BeginInvoke(new MethodInvoker(RaiseEvent));
            }
        }

        private void RaiseEvent()
        {
            // If one handler throws, the handlers after it in the invocation list are not called,
            // and the error is only written to the trace.
            try
            {
                CommonConfigurationLoaded?.Invoke(this, new ConfigurationEventArgs<CommonConfiguration>(CommonConfig));
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Configuration",
                    0,
                    "An error occurred while loading common configuration:\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }
    }
}
