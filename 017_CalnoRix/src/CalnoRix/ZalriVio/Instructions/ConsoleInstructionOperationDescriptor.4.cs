using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Store.Records;
using CalnoRix.ZalriVio.Instructions.Extensions;
using CalnoRix.ZalriVio.Instructions.Validators;

namespace CalnoRix.ZalriVio.Instructions
{
	/// <summary>
	///     Represents the complete details of an instruction operation
	/// </summary>
	public class ConsoleInstructionOperationDescriptor : InstructionOperationDescriptor
	{
		#region Public Instance Constructors/Destructors

		public ConsoleInstructionOperationDescriptor(IEnumerable<paRecord> selectedRecords,
			paConsoleEngine consoleEngine) : base(selectedRecords)
		{
			S = new Dictionary<int, List<paRecord>>();

			ConsoleEngine = consoleEngine;
		}

		#endregion

		#region Public Instance Properties

		public paConsoleEngine ConsoleEngine { get; private set; }

		#endregion
	}
}
