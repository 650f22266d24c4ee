/*
 * Providers here each turn a selection of entity types into an InteractiveOperationCollection.
 * Most of them query InstructionFactory for instructions or procedures of some entity type, keep
 * the entries that pass their filters (Browsable, script-action flag, execution context) and map
 * each one to an InteractiveOperation. The two repository providers instead read installed script
 * actions from the shared or personal repository of a paConsoleEngine. When a provider's
 * entity-type check fails, it returns a new empty collection rather than null, so the caller
 * always gets a collection.
 */
namespace FolderTreeSync
{
    using CalnoRix.ZalriVio;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interactive;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
    using CalnoRix.ZalriVio.Instructions;
    using System.Collections.Generic;
    internal class InstructionOperationProvider : IInteractiveOperationProvider
    {
        /// <summary>
        /// Asks the factory for instructions matching the whole selection and keeps only Browsable
        /// ones; InteractiveOperationFactory fills in the operation fields here, unlike the
        /// providers below, which copy fields by hand.
        /// </summary>
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            List<Instruction> _instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(entityTypes);
            InteractiveOperationCollection _list = new InteractiveOperationCollection();

            foreach (Instruction _instruction in _instructions)
            {
                if (_instruction.Browsable)
                {
                    InteractiveOperation _operation = InteractiveOperationFactory.OperationFromInstruction(_instruction);
                    _list.Add(_operation);
                }
            }

            return _list;
        }
    }

    internal class MachineInstructionOperationProvider : IInteractiveOperationProvider
    {
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // Only a selection for which MatchesExactly(entTAG) holds gets operations, and the
            // list offered is then the machine instructions, not tag instructions.
            if (!entityTypes.MatchesExactly(eEntityType.entTAG))
            {
                return new InteractiveOperationCollection();
            }
            else
            {
                List<Instruction> _instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypes.Machine);
                InteractiveOperationCollection _list = new InteractiveOperationCollection();

                foreach (Instruction _instruction in _instructions)
                {
                    if (_instruction.Browsable)
                    {
                        // The case-insensitive comparison drops the single instruction with this
                        // ID; all other Browsable machine instructions are kept.
                        if (string.Compare(_instruction.ID, "D43F8FB2-71DD-46F3-9C11-85E02884D865", true) != 0)
                        {
                            InteractiveOperation _operation = InteractiveOperationFactory.OperationFromInstruction(_instruction);
                            _list.Add(_operation);
                        }
                    }
                }

                return _list;
            }
        }
    }

    internal partial class EmptyOperationProvider : IInteractiveOperationProvider
    {
        // Offers no operations for any selection.
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            return new InteractiveOperationCollection();
        }
    }

    internal class ScriptActionOperationProvider : IInteractiveOperationProvider
    {
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // A selection containing either management or workspace entities gets operations, and
            // in both cases the management instruction list is used.
            if (!entityTypes.ContainsAny(eEntityType.entMANAGEMENT, eEntityType.entWORKSPACE))
            {
                return new InteractiveOperationCollection();
            }
            else
            {
                List<Instruction> _instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypeSet.For(eEntityType.entMANAGEMENT));
                InteractiveOperationCollection _list = new InteractiveOperationCollection();

                foreach (Instruction _instruction in _instructions)
                {
                    if (_instruction.IsSBA)
                    {
                        // Only script actions with a known execution context other than Process
                        // pass, so this provider excludes Process-context actions, unlike the
                        // assignment and alarm providers.
                        if ((_instruction.ExecutionContext != eActionExecutionContext.Unknown)
                            && (_instruction.ExecutionContext != eActionExecutionContext.Process))

                        {
                            if (_instruction.Browsable)
                            {
                                // Fields are copied by hand here, so a field added to Instruction
                                // shows up in these operations only if it is also mapped here.
                                InteractiveOperation _operation = new InteractiveOperation();
                                _operation.iOperationType = InstructionType.SBA;
                                _operation.oOperationId = _instruction.ID;
                                _operation.sTitle = _instruction.Title;
                                _operation.sDescription = _instruction.Description;
                                _operation.ImageKey = _instruction.ID;
                                _operation.Category = _instruction.Category;
                                _operation.IsSBA = _instruction.IsSBA;
                                _operation.RegDisplayName = _instruction.RegDisplayName;
                                _list.Add(_operation);
                            }
                        }
                    }
                }

                return _list;
            }
        }
    }

    internal class ProcedureOperationProvider : IInteractiveOperationProvider
    {
        /// <summary>
        /// There is no entity check or filter: every procedure the factory returns for the
        /// selection becomes a CMSP operation whose id and image key are both the ProcedureId.
        /// </summary>
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            InstructionFactory _factory = InstructionFactory.CreateFactory();
            List<ProcedureConfig> _procedures = _factory.GetProceduresByEntity(entityTypes);
            InteractiveOperationCollection _list = new InteractiveOperationCollection();

            foreach (ProcedureConfig _procedure in _procedures)
            {
                InteractiveOperation _operation = new InteractiveOperation();
                _operation.iOperationType = InstructionType.CMSP;
                _operation.ImageKey = _procedure.ProcedureId;
                _operation.sTitle = _procedure.sName;
                _operation.sDescription = _procedure.sDescription;
                _operation.oOperationId = _procedure.ProcedureId;
                _operation.Category = _procedure.Category;
                _list.Add(_operation);
            }
            return _list;
        }
    }

    /// <summary>
    /// Lists script actions from a repository rather than from instruction definitions; subclasses
    /// choose the repository by overriding GetRepository and change the category root in their
    /// constructor.
    /// </summary>
    internal class SbaRepositoryOperationProvider : IInteractiveOperationProvider
    {
        protected paConsoleEngine engine;
        protected string categoryName;
        protected InstructionType operationType;

        public SbaRepositoryOperationProvider(paConsoleEngine engine)
        {
            this.engine = engine;
            operationType = InstructionType.SBA_MULTI;
            // Root of every category this provider produces; see GetCategory.
            categoryName = "Script Actions";
        }

        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            InteractiveOperationCollection _list = new InteractiveOperationCollection();

            // Each script action contributes at most one operation, built from its latest
            // installed version, and only when that version exists, MayBeUsed is true and it
            // carries a descriptor.
            foreach (var _sba in GetRepository().SBACollection.Values)
            {
                var _version = _sba.LatestInstalledVersion;

                if (_version != null)
                {
                    if (_version.MayBeUsed)
                    {
                        var _descriptor = _version.SBADescriptor;

                        if (_descriptor != null)
                        {
                            InteractiveOperation _operation = new InteractiveOperation();
                            _operation.iOperationType = InstructionType.SBA_MULTI;
                            // The SBA id, not the descriptor name, identifies the operation and
                            // its image.
                            _operation.oOperationId = _version.SBAId;
                            _operation.sTitle = _descriptor.Name;
                            _operation.sDescription = _descriptor.Description;
                            _operation.Category = GetCategory(_descriptor.Category);
                            _operation.ImageKey = _version.SBAId;

                            _list.Add(_operation);
                        }
                    }
                }
            }
            return _list;
        }

        /// <summary>
        /// Virtual so that the draft provider can substitute the personal repository; the engine
        /// given to the constructor supplies both repositories.
        /// </summary>
        protected virtual RepositoryBase GetRepository()
        {
            return engine.ZalriVioStore.SharedRepository;
        }

        /// <summary>
        /// Nests the descriptor category under the provider root with a dot: with root "Script
        /// Actions" and category "Network" the result is "Script Actions.Network", while a null or
        /// empty category gives just "Script Actions".
        /// </summary>
        string GetCategory(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                return categoryName;
            }
            else
            {
                return string.Format("{0}.{1}", categoryName, category);
            }
        }
    }

    /// <summary>
    /// Same listing as the base class but over the personal repository, with categories under
    /// "Script Actions (Draft)".
    /// </summary>
    internal class DraftSbaOperationProvider : SbaRepositoryOperationProvider
    {
        public DraftSbaOperationProvider(paConsoleEngine engine)
            : base(engine)
        {
            // Runs after the base constructor has set the root, so the suffix is appended to
            // "Script Actions" and draft items land in categories such as "Script Actions
            // (Draft).Network".
            categoryName += " (Draft)";
            operationType = InstructionType.SBA_MULTI_DRAFT;
        }

        protected override RepositoryBase GetRepository()
        {
            return engine.ZalriVioStore.PersonalRepository;
        }
    }

    internal class SbaInstructionOperationProvider : IInteractiveOperationProvider
    {
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // Selections containing assignments get operations, drawn from the machine instruction
            // list.
            if (!entityTypes.Contains(eEntityType.entASSIGNMENT))
            {
                return new InteractiveOperationCollection();
            }
            else
            {
                List<Instruction> _instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypeSet.For(eEntityType.entMACHINE));
                InteractiveOperationCollection _list = new InteractiveOperationCollection();

                foreach (Instruction _instruction in _instructions)
                {
                    if (_instruction.IsSBA)
                    {
                        // Unlike the management provider, this one accepts Process-context script
                        // actions and rejects only an Unknown context.
                        if (_instruction.ExecutionContext != eActionExecutionContext.Unknown)
                        {
                            if (_instruction.Browsable)
                            {
                                InteractiveOperation _operation = new InteractiveOperation();
                                _operation.iOperationType = InstructionType.SBA;
                                _operation.oOperationId = _instruction.ID;
                                _operation.sTitle = _instruction.Title;
                                _operation.sDescription = _instruction.Description;
                                _operation.ImageKey = _instruction.ID;
                                _operation.Category = _instruction.Category;
                                _operation.IsSBA = _instruction.IsSBA;
                                _operation.RegDisplayName = _instruction.RegDisplayName;
                                _list.Add(_operation);
                            }
                        }
                    }
                }

                return _list;
            }
        }
    }

    internal class ExtendedSbaOperationProvider : IInteractiveOperationProvider
    {
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // Selections containing alarms get the alarm-level script actions, filtered the same
            // way as in the assignment provider: script action, known execution context and
            // Browsable.
            if (!entityTypes.Contains(eEntityType.entALARM))
            {
                return new InteractiveOperationCollection();
            }
            else
            {
                List<Instruction> _instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypeSet.For(eEntityType.entALARM));
                InteractiveOperationCollection _list = new InteractiveOperationCollection();

                foreach (Instruction _instruction in _instructions)
                {
                    if (_instruction.IsSBA)
                    {
                        if ((_instruction.ExecutionContext != eActionExecutionContext.Unknown) && (_instruction.Browsable))
                        {
                            // Mapped by hand with the same fields as the other instruction-based
                            // script-action providers.
                            InteractiveOperation _operation = new InteractiveOperation();
                            _operation.iOperationType = InstructionType.SBA;
                            _operation.oOperationId = _instruction.ID;
                            _operation.sTitle = _instruction.Title;
                            _operation.sDescription = _instruction.Description;
                            _operation.ImageKey = _instruction.ID;
                            _operation.Category = _instruction.Category;
                            _operation.IsSBA = _instruction.IsSBA;
                            _operation.RegDisplayName = _instruction.RegDisplayName;
                            _list.Add(_operation);
                        }
                    }
                }

                return _list;
            }
        }
    }
}
