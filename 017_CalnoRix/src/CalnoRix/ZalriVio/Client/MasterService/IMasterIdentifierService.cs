/*
 * Combines the master info, service start and cloud consumer roles with this client's identity. It
 * also reports whether this client is master, the current master descriptor, and connection and
 * identification times. BeginInitServiceDescriptor takes a session. Connect,
 * ReadNewServiceProvider and CheckConnection manage the link, and NotifierCheckout shuts it down.
 * MasterChanged and MasterServiceStarted report transitions.
 */
using System;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Communication.Services;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public interface IMasterIdentifierService : IMasterInfo, IMasterServiceStarter, ICloudServicesConsumer
	{
		Identifier Identifier { get; }
		bool IsMaster { get; }
		Guid ClientCallerId { get;  }
		NotifierDescriptor CurrentMasterDescriptor { get;  }
		string DBFriendlyName { get; }
        int  SyncLoopInterval { get; set; }
        bool IsOnline { get; }

        event EventHandler<MasterChangedEventArgs> MasterChanged;
		event EventHandler MasterServiceStarted;

		void BeginInitServiceDescriptor(ZalriVioSession session);

		void Dispose();

		void Connect();
		void ReadNewServiceProvider();
		bool CheckConnection(IMasterServiceClient givenConnection, out string err);

        DateTime LastIdentificationTime { get; }
		
        /// <summary>
        /// This is nullable, so null is a valid value and callers must check HasValue before
        /// reading it.
        /// </summary>
        DateTime? LastTimeAsMaster { get; }

        /// <summary>
        /// Shuts down the current connection in a clean manner. 
        /// </summary>
		void NotifierCheckout();

        bool IsSitesModeInternalState { get; }

		/// <summary>
		/// sync the internal clustermode state with a external value.
		/// </summary>
		void RefreshClusterMode();
	}
}
