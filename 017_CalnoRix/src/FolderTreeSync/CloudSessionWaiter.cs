/*
 * Lets a caller block until a cloud session is created. The constructor registers the instance
 * with the session provider found through the service directory. The OnSessionCreated callback
 * sets a manual-reset event, and WaitForSession waits on that event for up to Timeout.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
using System.Threading;
using System;

#nullable enable

namespace FolderTreeSync
{
    /// <summary>
    /// <see cref="ICloudServicesConsumer"/>.
    /// </summary>
    internal class CloudSessionWaiter : ICloudServicesConsumer
    {
        /// <summary>
        /// Starts unsignalled and is never reset, so once a session has been created every later
        /// wait returns true at once.
        /// </summary>
        private ManualResetEvent _waitHandle = new ManualResetEvent(false);
        public ManualResetEvent WaitHandle {
            get => _waitHandle;
            private set => _waitHandle = value;
        }

        private TimeSpan _timeout = TimeSpan.FromMinutes(2);
        public TimeSpan Timeout {
            get => _timeout;
            set => _timeout = value;
        }

        public CloudSessionWaiter() 
        {
            IZalriVioSessionProvider? sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();

            if (sessionProvider is null)
            {
                // With no provider registered nothing can set the event, so WaitForSession returns
                // false after the full timeout.
                return;
            }

            sessionProvider.AddServicesConsumer(this);
        }

        /// <summary>
        /// Returns true if a session was created before Timeout elapsed, otherwise false; the
        /// two-minute default applies unless Timeout is changed before the call.
        /// </summary>
        public bool WaitForSession() => WaitHandle.WaitOne(Timeout);

        /// <see cref="ICloudServicesConsumer.OnSessionInitialized(ZalriVioSession)"/>.
        public void OnSessionInitialized(ZalriVioSession session) { }

        /// <see cref="ICloudServicesConsumer.OnSessionCreated(ZalriVioSession)"/>.
        void ICloudServicesConsumer.OnSessionCreated(ZalriVioSession session) => WaitHandle.Set();

        /// <see cref="ICloudServicesConsumer.OnSessionEnded(ZalriVioSession)"/>.
        void ICloudServicesConsumer.OnSessionEnded(ZalriVioSession session) { }

        /// <see cref="ICloudServicesConsumer.UpdateAvailableServers(ZalriVioSession)"/>.
        void ICloudServicesConsumer.UpdateAvailableServers(ZalriVioSession session) { }
    }
}
