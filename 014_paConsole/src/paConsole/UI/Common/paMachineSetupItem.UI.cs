/*
 * Wraps the client machine-setup item for display by adding a test state, an error description and
 * an icon derived from the state. Changing the state raises a change notification for
 * TestStatusImage, so bound views can redraw the icon. The static ToBase and FromBase methods
 * convert whole lists between the UI type and the base type by copying properties one by one. The
 * test state and error text are not carried across in either direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace paConsole.UI.Common {
	class paMachineSetupItemUI : CalnoRix.ZalriVio.Client.paMachineSetupItem {
		private string _errorDescription;
		/// <summary>
		/// Starts at Skip, so a new item shows no icon.
		/// </summary>
		private CalnoRix.ZalriVio.Client.eTestState _testStatus = CalnoRix.ZalriVio.Client.eTestState.Skip;

		// define images
		public static readonly Image ResultSuccess = paConsole.UI.Properties.Resources.Vi;
		/// <summary>
		/// These images are static, so all instances share them and the getter returns these same
		/// Image objects.
		/// </summary>
		public static readonly Image ResultFail = paConsole.UI.Properties.Resources.Deny2_16;
		public static readonly Image ResultRunning = paConsole.UI.Properties.Resources.Waiting_16;

		public paMachineSetupItemUI() : base() { }


		public CalnoRix.ZalriVio.Client.eTestState eTestState {
			get { return _testStatus; }
			set {
				// Assigning the current value again returns early, so no redundant notification
				// fires. The notification names TestStatusImage, the property views bind to,
				// rather than eTestState itself.
				if ( _testStatus == value ) return;
				_testStatus = value;
				FirePropertyChanged( "TestStatusImage" );
			}
		}

		public string ErrorDescription {
			get { return _errorDescription; }
			set { _errorDescription = value; }
		}

		[Browsable( true )]
		public Image TestStatusImage {
			// Skip and any unknown state show no icon.
			get {
				switch ( _testStatus ) {
					case CalnoRix.ZalriVio.Client.eTestState.Skip:
						return null;

					case CalnoRix.ZalriVio.Client.eTestState.Waiting:
						return paMachineSetupItemUI.ResultRunning;

					case CalnoRix.ZalriVio.Client.eTestState.Success:
						return paMachineSetupItemUI.ResultSuccess;

					case CalnoRix.ZalriVio.Client.eTestState.Failed:
						return ResultFail;

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Builds a fresh base item holding only the listed properties. OperationType is not among
		/// them, while KeyChainItem is copied from the item.
		/// </summary>
		static private CalnoRix.ZalriVio.Client.paMachineSetupItem toBase( paMachineSetupItemUI ep ) {
			return new CalnoRix.ZalriVio.Client.paMachineSetupItem() {
				bDiferentVersionDiscovered = ep.bDiferentVersionDiscovered,
				bInstallMode = ep.bInstallMode,
				bReady = ep.bReady,
				CheckPing = ep.CheckPing,
				ComputerName = ep.ComputerName,
				Connection = ep.Connection,
				Description = ep.Description,
				DomainDnsName = ep.DomainDnsName,
				DotNet = ep.DotNet,
				FQDN = ep.FQDN,
				FrameworkVersion = ep.FrameworkVersion,
				Guid = ep.Guid,
				Install = ep.Install,
				KeyChainItem = ep.KeyChainItem,
				NetBios = ep.NetBios,
				oDiferentVersion = ep.oDiferentVersion,
				OperationSkipped = ep.OperationSkipped,
				OSVersion = ep.OSVersion,
				Ping = ep.Ping,
				Port = ep.Port,
				Progress = ep.Progress,
				Resolve = ep.Resolve,
				RPC = ep.RPC,
				Run = ep.Run,
				SkipPreRequisites = ep.SkipPreRequisites,
				Success = ep.Success,
				WMI = ep.WMI,
				SiteId =  ep.SiteId				
			};
		}

		/// <summary>
		/// Copies the base fields but uses the given key-chain item instead of the source's. Both
		/// ComputerName and FQDN are set from the source FQDN, so a source with ComputerName "pc1"
		/// and FQDN "pc1.example.local" yields "pc1.example.local" in both.
		/// </summary>
		static private paMachineSetupItemUI fromBase( CalnoRix.ZalriVio.Client.paMachineSetupItem ep, CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem kc ) {
			paMachineSetupItemUI ret = new paMachineSetupItemUI() {
				bDiferentVersionDiscovered = ep.bDiferentVersionDiscovered,
				bInstallMode = ep.bInstallMode,
				bReady = ep.bReady,
				CheckPing = ep.CheckPing
			};


			ret.ComputerName = ret.FQDN = ep.FQDN;

			ret.Connection = ep.Connection;
			ret.Description = ep.Description;
			ret.DomainDnsName = ep.DomainDnsName;
			ret.DotNet = ep.DotNet;
			ret.FrameworkVersion = ep.FrameworkVersion;
			ret.Guid = ep.Guid;
			ret.Install = ep.Install;
			ret.KeyChainItem = kc;
			ret.NetBios = ep.NetBios;
			ret.oDiferentVersion = ep.oDiferentVersion;
			ret.OperationSkipped = ep.OperationSkipped;
			ret.OperationType = ep.OperationType;
			ret.OSVersion = ep.OSVersion;
			ret.Ping = ep.Ping;
			ret.Port = ep.Port;
			ret.Progress = ep.Progress;
			ret.Resolve = ep.Resolve;
			ret.RPC = ep.RPC;
			ret.Run = ep.Run;
			ret.SkipPreRequisites = ep.SkipPreRequisites;
			ret.Success = ep.Success;
			ret.WMI = ep.WMI;
			ret.SiteId = ep.SiteId;
			return ret;
		}


		/// <summary>
		/// Keeps the input order. A null list throws when foreach starts enumerating it.
		/// </summary>
		static public BindingList<CalnoRix.ZalriVio.Client.paMachineSetupItem>
			ToBase( BindingList<paMachineSetupItemUI> l ) {
			BindingList<CalnoRix.ZalriVio.Client.paMachineSetupItem> ret = new BindingList<CalnoRix.ZalriVio.Client.paMachineSetupItem>();
			foreach ( paMachineSetupItemUI ep in l ) ret.Add( toBase( ep ) );
			return ret;
		}

		/// <summary>
		/// Every converted item receives the same kc.
		/// </summary>
		static public BindingList<paMachineSetupItemUI> FromBase(
			List<CalnoRix.ZalriVio.Client.paMachineSetupItem> l, CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem kc ) {
			BindingList<paMachineSetupItemUI> ret = new BindingList<paMachineSetupItemUI>();
			foreach ( CalnoRix.ZalriVio.Client.paMachineSetupItem ep in l ) {
				ret.Add( fromBase( ep, kc ) );
			}

			return ret;
		}
	}
}
