/*
 * Tracks whether public configuration has been loaded from two sources. The legacy load supplies
 * the configuration and revision, while the core load only sets a flag, and
 * IsPublicConfigurationLoaded reports both together. HandleConfigLoad raises the loaded and
 * loaded-finished events on the UI thread. HandleUnload resets state to its initial values before
 * raising the unloaded event. PublicConfig can be read only after HandleLegacyConfigLoad has run.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public class PublicConfigurationManager : IPublicConfigurationManager, IPublicConfiguration
    {
        PublicConfiguration _publicConfig;
        bool _isPublicConfigurationLoaded;

        /// <summary>
        /// This is the initial revision, and HandleUnload restores this same value.
        /// </summary>
        int _revision = 2;

        private bool _isCorePublicConfigurationLoaded;

        private static readonly ILog log = LogManager.GetLogger("PublicConfigurationManager");

        #region IPublicConfiguration Members

        public PublicConfiguration PublicConfig
        {
            get
            {
                if (IsLegacyPublicConfigurationLoaded)
                {
                    return _publicConfig;
                }
                // Reading before the legacy load, or after HandleUnload, throws rather than
                // returning null.
                throw new InvalidOperationException("Trying to access public configuration when it's still not loaded!");
            }
            private set { _publicConfig = value; }
        }

        public int Revision
        {
            get { return _revision; }
            private set { _revision = value; }
        }

        public bool IsPublicConfigurationLoaded
        {
            // True only once both HandleLegacyConfigLoad and HandleCoreConfigLoad have run since
            // the last unload.
            get { return IsLegacyPublicConfigurationLoaded & IsCorePublicConfigurationLoaded; }
        }

        public bool IsLegacyPublicConfigurationLoaded
        {
            get { return _isPublicConfigurationLoaded; }
            set { _isPublicConfigurationLoaded = value; }
        }

        private bool IsCorePublicConfigurationLoaded
        {
            get { return _isCorePublicConfigurationLoaded; }
            set { _isCorePublicConfigurationLoaded = value; }
        }

        public event EventHandler<ConfigurationEventArgs<PublicConfiguration>> PublicConfigurationLoaded;
        public event EventHandler<ConfigurationEventArgs<PublicConfiguration>> PublicConfigurationUnloaded;
        #endregion

        #region IPublicConfigurationManager Members

        public event EventHandler PublicConfigurationLoadedFinished;

        public void HandleConfigLoad()
        {
            if (ApplicationRunner.Current.IsUIThread)
            {
                HandleConfigLoadOnUIThread();
            }
            else
            {
                // From another thread, the call is queued to the UI thread and the caller blocks
                // on the wait handle until it has run. In both branches, HandleConfigLoad returns
                // only after the handlers finish.
                ApplicationRunner.Current.BeginInvoke(new MethodInvoker(HandleConfigLoadOnUIThread)).AsyncWaitHandle.WaitOne();
            }
        }

        private void HandleConfigLoadOnUIThread()
        {
            // If the legacy configuration is not loaded, reading PublicConfig throws here. That
            // exception, or one from any handler, is caught and traced, and
            // PublicConfigurationLoadedFinished is then not raised.
            try
            {
                if (PublicConfigurationLoaded != null)
                    PublicConfigurationLoaded(this, new ConfigurationEventArgs<PublicConfiguration>(this.PublicConfig));

                if (this.PublicConfigurationLoadedFinished != null)
                    this.PublicConfigurationLoadedFinished(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0, "An error occurred while loading public configuration:\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public void HandleLegacyConfigLoad(PublicConfiguration publicConfiguration, int revision)
        {
            log.Debug($"event_name=HandleLegacyConfigLoad revision={revision}");
            PublicConfig = publicConfiguration;
            Revision = revision;
            IsLegacyPublicConfigurationLoaded = true;
         
        }

        public void HandleCoreConfigLoad()
        {
            log.Debug($"event_name=HandleCoreConfigLoad");
            IsCorePublicConfigurationLoaded = true;
        }

        public void ChangeRevision(int revision)
        {
            log.Debug($"Revision has been switched from {Revision} to {revision}");
            Revision = revision;
        }

        /*
           Call the handlers for config unloading and remove the references
         */
        public void HandleUnload()
        {
            // The old configuration is kept aside so unload handlers still receive it through the
            // event args, since PublicConfig throws once the flags below are cleared.
            var publicConfig = _publicConfig;
            _publicConfig = null;
            _revision = 2;
            this.IsLegacyPublicConfigurationLoaded = false;
            this.IsCorePublicConfigurationLoaded = false;

            if (PublicConfigurationUnloaded != null)
                PublicConfigurationUnloaded(this, new ConfigurationEventArgs<PublicConfiguration>(publicConfig));
        }


        #endregion
    }
}
