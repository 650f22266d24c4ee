/*
 * Base for handlers that reach the console engine, giving access to the UI manager, the engine and
 * two of its providers.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract class EngineActionUIHandlerBase : ConsoleUIHandlerBase
    {
        private IUIManager _uiManager;
        protected EngineActionUIHandlerBase(string instructionId)
            : base(instructionId)
        {
        }

        public IUIManager UIManager
        {
            get
            {
                if (_uiManager == null)
                {
                    // The UI manager is fetched once from the factory's stored objects; if the
                    // entry is missing or is not an IUIManager, the field stays null and the
                    // lookup runs again on the next access.
                    _uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
                }
                return _uiManager;
            }
        }

        public paConsoleEngine Engine
        {
            get
            {
                // The engine is resolved from the service director on every access and is null if
                // the registered ISystem is not a paConsoleEngine.
                return Services.ServiceDirector.GetService<ISystem>() as paConsoleEngine;
            }
        }

        protected IRecordsDB recordsDB
        {
            get
            {
                // This and repositoryTree both dereference Engine, so they need the engine service
                // to be registered.
                return Engine.GetProvider<IRecordsDB>();
            }
        }

        protected IRepositoryTree repositoryTree
        {
            get
            {
                return Engine.GetProvider<IRepositoryTree>();
            }
        }
    }
}
