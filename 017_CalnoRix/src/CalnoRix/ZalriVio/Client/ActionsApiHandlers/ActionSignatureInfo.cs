/*
 * Holds an action's id, title and four ActionParameter lists: in and out parameters, and message
 * in and out parameters.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
	public class ActionSignatureInfo
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public List<ActionParameter> InParam { get; set; }

		public List<ActionParameter> OutParam { get; set; }

		public List<ActionParameter> MessageInParam { get; set; }

		public List<ActionParameter> MessageOutParam { get; set; }
	}
}
