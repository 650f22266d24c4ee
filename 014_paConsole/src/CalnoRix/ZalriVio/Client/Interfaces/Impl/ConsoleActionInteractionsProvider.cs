/*
 * Supplies the fixed console set of action interaction handlers, with each handler built for
 * exactly one instruction id.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
	public class ConsoleActionInteractionsProvider : IActionInteractionsProvider
	{
		public IEnumerable<IActionInteractionHandler> GetActionInteractionHandlers()
		{
			// Every call builds a new list of new handler instances, so one call's instances are
			// never shared with another's. Several handler types appear under more than one id,
			// with one instance per id. The ids are passed in exactly as written: most are GUID
			// strings in mixed letter case, and one is a plain key name rather than a GUID.
			return new List<IActionInteractionHandler>
					   {
						   new SendSuperMessageUIHandler("CD820B0E-C22A-11DF-8481-E10FDFD72085"),
						   new RemoteAssistanceUIHandler("8d6897cf-e889-40d4-9323-ebb3b9c3db13"),

						   new WOLUIHandler("6fd861e8-31db-4575-8240-1ba370f0899e"),
						   new SendWOLUIHandler("94bdb464-eff4-413f-94e8-d9a45545beee"),

						   new AddMachineExtensionUIHandler("7968A467-582B-4FD2-919E-90E4967F9091"),
						   new AddMachineExtensionUIHandler("EA288821-FBBB-465D-91FE-3557F50182D2"),
						   new AddMachineExtensionUIHandler("DAB1E784-2A6E-4FA0-82FA-316237445B4C"),
						   new AddMachineExtensionUIHandler("E67DC0D3-ED09-4E80-852D-705DDCEF6B6B"),

						   new ShadowUIHandler("b121975e-5c08-4b44-86c2-507acb2cda68"),

						   new KillUIHandler("B810D420-BF0B-11DF-9131-F59CDFD72085"),
						   new KillUIHandler("0296BDD8-B1CF-11DF-A813-F3CBDFD72085"),
						   new KillUIHandler("1ea97f67-c687-4c24-a751-86fa6a2a7d70"),
						   new KillUIHandler("195fd390-6720-4d5c-b65e-bc9a3908ba0f"),

						   new SBAActionUIHandler("SBAUIComponentKey"),
						   new ShutdownUIHandler("E3ECA21A-B4EB-11DF-B7C2-1614DFD72085"),
						   new PsShutdownUIHandler("ea4ccc3f-630d-4853-884e-091d71d58838"),

						   new ShutdownUIHandler("cf94f129-415d-4752-abab-2cf2354ec85e"),
						   new PsShutdownUIHandler("b90cb33b-ef50-4f73-9ae0-aff498da60da"),
						   new PsShutdownUIHandler("5916d3f3-77c6-48a6-941c-38c517b12a25"),
						   new ShutdownUIHandler("2456eb07-d2be-47dd-92cb-704754a28f55"),

						   new SnapshotUIHandler("3960FD95-6436-49DA-BAE4-79BC98F16613"),
						   new SnapshotUIHandler("21851A02-5E4D-4BC6-94CA-BB741F279E5B"),
						   new SnapshotUIHandler("acc3e95f-cf34-4f75-a919-075b5a7e2f43"),
						   new AdditionalActionUIHandler("3593d799-a200-472b-a97b-5160a7e759cf"),
					   };
		}
	}
}
