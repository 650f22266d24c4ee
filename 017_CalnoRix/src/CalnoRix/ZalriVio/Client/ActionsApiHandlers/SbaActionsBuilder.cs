/*
 * Builds actions only from instructions that are browsable, SBA and currently in use. It
 * subscribes to the instruction factory's SBA add, remove and update events and its shared-add
 * event, and reports each one through ActionChanged. Dispose detaches the same four handlers
 * before disposing the base.
 */
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using static CalnoRix.Extentions;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
	public class SbaActionsBuilder : ActionBuilderBase
	{
		public SbaActionsBuilder()
		{
			var factory = InstructionFactory.CreateFactory();
			factory.SBAInstructionAdded += SbaInstructionChanged;
			factory.SBAInstructionRemoved += SbaInstructionChanged;
			factory.SBAInstructionUpdated += SbaInstructionChanged;

			factory.SharedSBAInstructionAdded += SbaInstructionChanged;
		}
		
		private void SbaInstructionChanged(object sender, SBAInstructionEventArgs e)
		{
			// The message is the instruction title followed by "has been" and the update type
			// name.
			this.ActionChanged(new InstructionEventArgs(e.Info.Title + " has been " + e.UpdateType.ToString()));
		}

		protected override bool ActionFilter(Instruction i)
		{
			// Short-circuiting means SBA.IsInUse runs only for non-null, browsable SBA
			// instructions.
			return i != null 
			       && i.Browsable
			       && i.IsSBA && //done only for SBA for now. there is an issue with DFOs that has no ID
			       SBA.IsInUse(i.ID);
		}

		public override void Dispose()
		{
			var factory = InstructionFactory.CreateFactory();
			factory.SBAInstructionAdded -= SbaInstructionChanged;
			factory.SBAInstructionRemoved -= SbaInstructionChanged;
			factory.SBAInstructionUpdated -= SbaInstructionChanged;

			factory.SharedSBAInstructionAdded -= SbaInstructionChanged;
			base.Dispose();
		}
	}
}
