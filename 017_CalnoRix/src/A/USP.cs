/*
 * Builds the interactive operations that can be offered for a set of entity types. Only sets
 * containing the interactive operation invoker type yield any. Instructions for that type come
 * from the instruction factory, are filtered, and each one kept is copied into an action
 * operation.
 */
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace A
{
    class USP : IInteractiveOperationProvider
    {
        public USP()
        {

        }

        public CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection GetAssociatedOperations(CalnoRix.ZalriVio.EntityTypeSet entityTypes)
        {
            // If the set lacks the invoker type, the result is an empty collection rather than
            // null.
            if (!entityTypes.Contains((CalnoRix.ZalriVio.eEntityType)CalnoRix.ZalriVio.EntityTypeSet.eEntityType2.InteractiveOperationInvokerV))
                return new InteractiveOperationCollection();

            // The query always uses a set holding only the invoker type, whatever else the
            // caller's set contains.
            List<CalnoRix.ZalriVio.Instructions.Instruction> instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(CalnoRix.ZalriVio.EntityTypeSet.For((CalnoRix.ZalriVio.eEntityType)CalnoRix.ZalriVio.EntityTypeSet.eEntityType2.InteractiveOperationInvokerV));
            InteractiveOperationCollection ioc = new InteractiveOperationCollection();

            foreach (Instruction instruction in instructions)
            {
                // An instruction is kept only if it is SBA, is browsable and does not run in the
                // service execution context.
                if (instruction.IsSBA
                    && instruction.ExecutionContext != CalnoRix.ZalriVio.Instructions.eActionExecutionContext.Service
                    && instruction.Browsable)
                {
                    // The instruction ID serves as both the operation id and the image key.
                    InteractiveOperation io = new InteractiveOperation()
                    {
                        iOperationType = CalnoRix.ZalriVio.Instructions.InstructionType.Action,
                        oOperationId = instruction.ID,
                        sTitle = instruction.Title,
                        sDescription = instruction.Description,
                        ImageKey = instruction.ID,
                        Category = instruction.Category,
                        IsSBA = instruction.IsSBA,
                        RegDisplayName = instruction.RegDisplayName
                    };

                    ioc.Add(io);
                }
            }

            return ioc;
        }
    }
}
