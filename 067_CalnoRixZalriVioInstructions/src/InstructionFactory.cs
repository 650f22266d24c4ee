using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalnoRix.ZalriVio.Instructions.SBA;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The one instruction factory of the process: the catalogue of instructions and procedures,
    /// the objects that handlers share by name, and the manager that action messages go to.
    /// </summary>
    public class InstructionFactory
    {
        /// <summary>
        /// The product name, which names the action pipe and the persistent folder.
        /// </summary>
        public const string ProductName = "ZalriVio";

        private static readonly object s_factoryLock = new object();
        private static InstructionFactory s_factory;

        private readonly object _lock = new object();
        private readonly Dictionary<string, object> _storedObjects = new Dictionary<string, object>();
        private InstructionCollection _instructions;
        private ProcedureCollection _procedures;
        private IInstructionImageProvider _imageProvider;
        private IInsructionManager _manager;
        private IInstructionsService _service;

        /// <summary>
        /// Raised when an atomic action of a procedure ends with an error.
        /// </summary>
        public event Action<paAction> AtomicActionEndedWithError;

        /// <summary>
        /// Raised when an action's report form is opened, closed or hidden.
        /// </summary>
        public event EventHandler<ActionReportEventArgs> ReportFormOpened;
        public event EventHandler<ActionReportEventArgs> ReportFormClosed;
        public event EventHandler<ActionReportEventArgs> ReportFormHided;

        /// <summary>
        /// Raised when a script action's instruction is added to, removed from or updated in the
        /// catalogue, and when a shared script action's instruction is added or replaced.
        /// </summary>
        public event EventHandler<SBAInstructionEventArgs> SBAInstructionAdded;
        public event EventHandler<SBAInstructionEventArgs> SBAInstructionRemoved;
        public event EventHandler<SBAInstructionEventArgs> SBAInstructionUpdated;
        public event EventHandler<SBAInstructionEventArgs> SharedSBAInstructionAdded;

        private InstructionFactory()
        {
        }

        /// <summary>
        /// Returns the factory of the process, creating it on the first call.
        /// </summary>
        public static InstructionFactory CreateFactory()
        {
            lock (s_factoryLock)
            {
                if (s_factory == null)
                {
                    s_factory = new InstructionFactory();
                }

                return s_factory;
            }
        }

        /// <summary>
        /// The folder that holds the product's configuration and plug-ins, under the machine's
        /// common application data.
        /// </summary>
        public static string PersistentFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductName); }
        }

        /// <summary>
        /// The catalogue, built-in and plug-in instructions, loaded on first use.
        /// </summary>
        private InstructionCollection Instructions
        {
            get
            {
                lock (_lock)
                {
                    if (_instructions == null)
                    {
                        _instructions = new InstructionCollection();
                    }

                    return _instructions;
                }
            }
        }

        private ProcedureCollection Procedures
        {
            get
            {
                lock (_lock)
                {
                    if (_procedures == null)
                    {
                        _procedures = new ProcedureCollection();
                    }

                    return _procedures;
                }
            }
        }

        /// <summary>
        /// Gets the provider of the instructions' images.
        /// </summary>
        public IInstructionImageProvider ImageProvider
        {
            get
            {
                lock (_lock)
                {
                    if (_imageProvider == null)
                    {
                        _imageProvider = new DefaultImageProvider();
                    }

                    return _imageProvider;
                }
            }
        }

        /// <summary>
        /// Closes the console's windows on machines that an action shuts down or restarts; null
        /// where no console window manager is set.
        /// </summary>
        public IMachineWindowCloser MachineWindowCloser { get; set; }

        /// <summary>
        /// Gets an instruction by its id, or null when the catalogue has none.
        /// </summary>
        public Instruction GetInstruction(string sInstructionId)
        {
            Instruction oInstruction;
            TryGetInstruction(sInstructionId, out oInstruction);
            return oInstruction;
        }

        public bool TryGetInstruction(string sInstructionId, out Instruction oInstruction)
        {
            oInstruction = null;
            if (sInstructionId == null)
            {
                return false;
            }

            return Instructions.TryGetValue(sInstructionId, out oInstruction);
        }

        /// <summary>
        /// The instructions that may run on at least one of the given entity types.
        /// </summary>
        public List<Instruction> GetInstructionsByEntity(EntityTypeSet entityTypes)
        {
            return Instructions.Values.Where(oInstruction => entityTypes.ContainsAny(oInstruction.AllowedEntityTypes.ToArray())).ToList();
        }

        public static Instruction GetInstructionByID(string sInstructionId)
        {
            return CreateFactory().GetInstruction(sInstructionId);
        }

        public bool Contains(string sInstructionId)
        {
            Instruction oInstruction;
            return TryGetInstruction(sInstructionId, out oInstruction);
        }

        /// <summary>
        /// Adds a script action's instruction to the catalogue (replacing one of the same id) and
        /// tells the listeners.
        /// </summary>
        public Instruction AddSBAInstruction(InstructionInfo oInfo)
        {
            Instruction oInstruction = PutInstruction(oInfo);
            SBAInstructionAdded?.Invoke(this, new SBAInstructionEventArgs(oInfo, eSBAUpdateType.SBAInstructionAdded));
            return oInstruction;
        }

        /// <summary>
        /// Adds (or replaces) the instruction of shared credentials; the caller tells its listeners.
        /// </summary>
        public Instruction AddCredentialsInstruction(InstructionInfo oInfo)
        {
            return PutInstruction(oInfo);
        }

        /// <summary>
        /// Adds (or replaces) the instruction of a script action shared with the organization.
        /// </summary>
        public void AddSharedSBAInstruction(InstructionInfo oInfo)
        {
            PutInstruction(oInfo);
            SharedSBAInstructionAdded?.Invoke(this, new SBAInstructionEventArgs(oInfo, eSBAUpdateType.SBAInstructionAdded));
        }

        public void UpdateSBAInstruction(InstructionInfo oInfo)
        {
            PutInstruction(oInfo);
            SBAInstructionUpdated?.Invoke(this, new SBAInstructionEventArgs(oInfo, eSBAUpdateType.SBAInstructionUpdated));
        }

        /// <summary>
        /// Removes a script action's instruction; nothing happens (and no one is told) when the
        /// catalogue has none of that id.
        /// </summary>
        public void RemoveSBAInstruction(string sInstructionId)
        {
            Instruction oInstruction;
            lock (_lock)
            {
                if (!Instructions.TryGetValue(sInstructionId, out oInstruction))
                {
                    return;
                }

                Instructions.Remove(sInstructionId);
            }

            SBAInstructionRemoved?.Invoke(this, new SBAInstructionEventArgs(oInstruction.InstructionInfo, eSBAUpdateType.SBAInstructionRemoved));
        }

        /// <summary>
        /// Adds (or replaces) a custom instruction in the catalogue, which saves it to the plug-in
        /// file; an id of a built-in instruction is left as it is.
        /// </summary>
        public void AddInstruction(InstructionInfo oInfo)
        {
            lock (_lock)
            {
                Instructions.AddInstruction(oInfo);
            }
        }

        private Instruction PutInstruction(InstructionInfo oInfo)
        {
            Instruction oInstruction = new Instruction(oInfo);
            lock (_lock)
            {
                Instructions[oInfo.ID] = oInstruction;
            }

            return oInstruction;
        }

        /// <summary>
        /// Gets the instructions that may run on any of the entities of the filter (a mask of
        /// entity bits).
        /// </summary>
        public List<Instruction> GetInstructions(long filter)
        {
            lock (_lock)
            {
                return Instructions.GetInstructions((uint)filter);
            }
        }

        /// <summary>
        /// Gets the procedures that may run on any of the entities of the filter.
        /// </summary>
        public List<ProcedureConfig> GetProcedures(long filter)
        {
            lock (_lock)
            {
                return Procedures.GetProcedures((uint)filter);
            }
        }

        /// <summary>
        /// Gets the event handler of an instruction, or null when the instruction is unknown or
        /// has none.
        /// </summary>
        public ActionEventHandler GetActionEventHandler(string sInstructionId)
        {
            Instruction oInstruction = GetInstruction(sInstructionId);
            return oInstruction == null ? null : oInstruction.GetActionEventHandler();
        }

        /// <summary>
        /// Gets a procedure by its id, or null when there is none.
        /// </summary>
        public ProcedureConfig GetProcedure(string sProcedureId)
        {
            ProcedureConfig oConfig;
            if (sProcedureId != null && Procedures.TryGetValue(sProcedureId, out oConfig))
            {
                return oConfig;
            }

            return null;
        }

        /// <summary>
        /// Keeps an object under a name for the handlers that ask for it later; a second object
        /// of the same name replaces the first.
        /// </summary>
        public void StoreObject(string sKey, object oValue)
        {
            lock (_storedObjects)
            {
                _storedObjects[sKey] = oValue;
            }
        }

        /// <summary>
        /// Gets the object stored under a name, or null.
        /// </summary>
        public object GetStoredObject(string sKey)
        {
            lock (_storedObjects)
            {
                object oValue;
                _storedObjects.TryGetValue(sKey, out oValue);
                return oValue;
            }
        }

        public void RemoveStoredObjet(string sKey)
        {
            lock (_storedObjects)
            {
                _storedObjects.Remove(sKey);
            }
        }

        /// <summary>
        /// Sets the manager that runs the actions and receives their messages.
        /// </summary>
        public void RegisterManager(IInsructionManager oManager)
        {
            _manager = oManager;
        }

        /// <summary>
        /// The cloud instructions service, once its provider has found and registered it; null
        /// until then.
        /// </summary>
        public IInstructionsService InstructionsService
        {
            get { return _service; }
        }

        /// <summary>
        /// Sets the instructions service that InstructionsService returns.
        /// </summary>
        public void RegisterService(IInstructionsService oService)
        {
            _service = oService;
        }

        /// <summary>
        /// Posts an action's message to the registered manager.
        /// </summary>
        public void PostActionMessage(paAction oActionMessage)
        {
            IInsructionManager oManager = _manager;
            if (oManager == null)
            {
                throw new InvalidOperationException("No instruction manager is registered to post the action message to.");
            }

            oManager.PostActionMessage(oActionMessage);
        }

        public void NotifyAtomicActionEndedWithError(paAction oAction)
        {
            AtomicActionEndedWithError?.Invoke(oAction);
        }

        public void NotifyReportFormOpened(ActionReportEventArgs e)
        {
            ReportFormOpened?.Invoke(this, e);
        }

        public void NotifyReportFormClosed(ActionReportEventArgs e)
        {
            ReportFormClosed?.Invoke(this, e);
        }

        public void NotifyReportFormHided(ActionReportEventArgs e)
        {
            ReportFormHided?.Invoke(this, e);
        }
    }
}
