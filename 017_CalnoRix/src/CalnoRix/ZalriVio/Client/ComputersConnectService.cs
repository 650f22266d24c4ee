/*
 * Single-instance service that connects the information source manager to the root folder of the
 * repository tree, or disconnects everything. ConnectComputers reads the root folder at call time
 * and passes it to the manager. DisconnectComputers calls DisconnectAll with a null first argument
 * and false. Both catch, log and swallow every exception, so callers never see a failure, and the
 * one instance handles calls one at a time.
 */
using log4net;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Services;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    [System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single, InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class ComputersConnectService : IComputersConnectService
    {
        IInformationSourceManager _manager;
        IRepositoryTree _repositoryTree;

        public ComputersConnectService(IInformationSourceManager manager, IRepositoryTree repositoryTree)
        {
            _manager = manager;
            _repositoryTree = repositoryTree;
        }

        private static readonly ILog _Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ComputersConnectService");

        #region IComputersConnectService Members

        public void ConnectComputers()
        {
            try
            {
                var rootFolder = _repositoryTree.GetRootFolder();

                // With no root folder yet, the call returns without connecting and without logging
                // anything.
                if (rootFolder != null)
                {
                    _manager.Connect(rootFolder);
                }
            }
            catch (Exception ex)
            {
                _Log.Error("Unexpected error occurred during Connect to machines.", ex);
            }
        }

        public void DisconnectComputers()
        {
            try
            {
                _manager.DisconnectAll(null, false);
            }
            catch (Exception ex)
            {
                _Log.Error("Unexpected error occurred during disconnect machines.", ex);
            }
        }
        #endregion IComputersConnectService Members
    }
}
