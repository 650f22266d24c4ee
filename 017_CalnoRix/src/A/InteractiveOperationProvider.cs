/*
 * Implements several interactive operation providers that turn entity types into an
 * InteractiveOperationCollection for the client to show. Some build operations from instruction
 * definitions, one from procedure definitions, and two from the script entries stored in a
 * repository. Each provider filters by its own rules: the entity types it accepts, the Browsable
 * flag, the execution context, or whether a usable version is installed. When the entity types do
 * not match, a provider returns an empty collection rather than null, so callers can always
 * enumerate the result.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Offers every browsable instruction for the given entity types, whatever its category.
    /// </summary>
    internal class CSP : IInteractiveOperationProvider
    {
        public CSP()
        {
        }

        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // Grab all instructions relevant to this entity regardless of category

            List<Instruction> instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(entityTypes);
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (Instruction instruction in instructions)
            {
                if (instruction.Browsable)
                {
                    InteractiveOperation operation = InteractiveOperationFactory.OperationFromInstruction(instruction);
                    operations.Add(operation);
                }
            }

            return operations;
        }
    }

    /// <summary>
    /// Handles only a set that is exactly Machine. A set that also holds other types gets nothing
    /// from this provider.
    /// </summary>
    internal class YSP : IInteractiveOperationProvider
    {
        public YSP()
        {
        }
        #region IInteractiveOperationProvider Members

        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            if (!entityTypes.MatchesExactly(eEntityType.Machine))
            {
                return new InteractiveOperationCollection();
            }

            // Grab all instructions relevant to this entity regardless of category
            List<Instruction> instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypes.Machine);
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (Instruction instruction in instructions)
            {
                // The ID comparison ignores case, so that one instruction ID is left out however
                // its letters are cased.
                if (instruction.Browsable &&
                    string.Compare(instruction.ID, "D43F8FB2-71DD-46F3-9C11-85E02884D865", true) != 0)
                {
                    InteractiveOperation operation = InteractiveOperationFactory.OperationFromInstruction(instruction);
                    operations.Add(operation);
                }
            }

            return operations;
        }
        #endregion

    }

    internal class ZSP : IInteractiveOperationProvider
    {
        public ZSP()
        {
        }
    }

    internal class ISP : IInteractiveOperationProvider
    {
        public ISP()
        {
        }
        #region IInteractiveOperationProvider Members

        /// <summary>
        /// Accepts a set holding Process or Service. Either way it asks for Process instructions,
        /// so a Service-only set still gets the Process operations.
        /// </summary>
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            if (!entityTypes.ContainsAny(eEntityType.Process, eEntityType.Service))
            {
                return new InteractiveOperationCollection();
            }

            // Grab all instructions relevant to this entity regardless of category
            List<Instruction> instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypeSet.For(eEntityType.Process));
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (Instruction instruction in instructions)
            {
                // Keeps only browsable script-based instructions that do not run in the Controller
                // or BackupController context. Each one is built field by field as an External
                // operation instead of through InteractiveOperationFactory.
                if (instruction.IsSBA && instruction.ExecutionContext != eActionExecutionContext.Controller && instruction.ExecutionContext != eActionExecutionContext.BackupController && instruction.Browsable)
                {
                    InteractiveOperation operation = new InteractiveOperation();
                    operation.iOperationType = InstructionType.External;
                    operation.oOperationId = instruction.ID;
                    operation.sTitle = instruction.Title;
                    operation.sDescription = instruction.Description;
                    operation.ImageKey = instruction.ID;
                    operation.Category = instruction.Category;
                    operation.IsSBA = instruction.IsSBA;
                    operation.RegDisplayName = instruction.RegDisplayName;

                    operations.Add(operation);
                }
            }

            return operations;
        }
        #endregion
    }

    internal class NSP : IInteractiveOperationProvider
    {
        public NSP()
        {
        }

        /// <summary>
        /// Turns every procedure configured for the entity types into a Procedure operation, with
        /// no further filtering. The procedure ID serves as both the operation ID and the image
        /// key.
        /// </summary>
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
            List<ProcedureConfig> procedures = instructionFactory.GetProceduresByEntity(entityTypes);
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (ProcedureConfig procedure in procedures)
            {
                InteractiveOperation operation = new InteractiveOperation();
                operation.iOperationType = InstructionType.Procedure;
                operation.ImageKey = procedure.ProcedureId;
                operation.sTitle = procedure.sName;
                operation.sDescription = procedure.sDescription;
                operation.oOperationId = procedure.ProcedureId;
                operation.Category = procedure.Category;

                operations.Add(operation);
            }

            return operations;
        }
    }

    internal partial class DSP : IInteractiveOperationProvider
    {
        protected paConsoleEngine consoleEngine;
        protected string categoryName;
        public DSP(paConsoleEngine ctrlUpEngine)
        {
            this.consoleEngine = ctrlUpEngine;
            this.instructionType = InstructionType.SBA_TYPE;
            this.categoryName = "Script Actions";
        }

        /// <summary>
        /// Lists script actions from the repository that GetRepository returns, ignoring the entity
        /// types. It uses the latest installed version of each action.
        /// </summary>
        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (var sba in this.GetRepository().SBACollection.Values)
            {
                var latestVersion = sba.LatestInstalledVersion;
                // Actions with no installed version, an unusable version, or a version without a
                // descriptor are skipped.
                if (latestVersion == null || !latestVersion.MayBeUsed) continue;
                var descriptor = latestVersion.SBADescriptor;
                if (descriptor == null) continue;
                InteractiveOperation operation = new InteractiveOperation()
                {
                    iOperationType = InstructionType.SBA_TYPE,
                    oOperationId = latestVersion.SBAId,
                    sTitle = descriptor.Name,
                    sDescription = descriptor.Description,
                    Category = this.FormatCategory(descriptor.Category),
                    ImageKey = latestVersion.SBAId,
                };
                operations.Add(operation);
            }
            return operations;
        }

        /// <summary>
        /// Returns the shared repository here. XSP overrides this so the same listing logic reads
        /// the personal repository instead.
        /// </summary>
        protected virtual RepositoryBase GetRepository()
        {
            return consoleEngine.ZalriVioStore.SharedRepository;
        }

        /// <summary>
        /// Prefixes the category with categoryName. For example, "Disk" becomes "Script
        /// Actions.Disk" here and "Script Actions (Draft).Disk" in XSP. An empty or null category
        /// gives just the prefix.
        /// </summary>
        private string FormatCategory(string category)
        {
            if (string.IsNullOrEmpty(category)) return this.categoryName;
            return string.Format("{0}.{1}", this.categoryName, category);
        }
    }

    internal class XSP : DSP
    {
        public XSP(paConsoleEngine ctrlUpEngine) : base(ctrlUpEngine)
        {
            // This runs after the base constructor, so the suffix is added to "Script Actions" and
            // gives "Script Actions (Draft)".
            this.categoryName += " (Draft)";
            this.instructionType = InstructionType.Draft_SBA_TYPE;
        }

        protected override RepositoryBase GetRepository()
        {
            return consoleEngine.ZalriVioStore.PersonalRepository;
        }
    }

    internal class QSP : IInteractiveOperationProvider
    {
        public QSP()
        {
        }

        public InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes)
        {
            // Only sets that contain Windows get operations. Those operations come from
            // LogicalDisk instructions, not Windows ones.
            if (!entityTypes.Contains(eEntityType.Windows))
            {
                return new InteractiveOperationCollection();
            }
            List<Instruction> instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypeSet.For(eEntityType.LogicalDisk));
            InteractiveOperationCollection operations = new InteractiveOperationCollection();
            foreach (Instruction instruction in instructions)
            {
                // Unlike ISP, this excludes only the Controller context, so BackupController
                // instructions stay in the list.
                if (instruction.IsSBA && instruction.ExecutionContext != eActionExecutionContext.Controller && instruction.Browsable)
                {
                    InteractiveOperation operation = new InteractiveOperation();
                    operation.iOperationType = InstructionType.External;
                    operation.oOperationId = instruction.ID;
                    operation.sTitle = instruction.Title;
                    operation.sDescription = instruction.Description;
                    operation.ImageKey = instruction.ID;
                    operation.Category = instruction.Category;
                    operation.IsSBA = instruction.IsSBA;
                    operation.RegDisplayName = instruction.RegDisplayName;

                    operations.Add(operation);
                }
            }
            return operations;
        }
    }
}
