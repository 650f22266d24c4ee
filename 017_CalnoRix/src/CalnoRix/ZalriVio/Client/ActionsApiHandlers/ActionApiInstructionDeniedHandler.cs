/*
 * Decides whether an instruction id is allowed by checking it against a fixed deny list of id
 * strings, compared without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ActionApiInstructionDeniedHandler
    {
        // List of actions to deny.
        private static readonly string[] _actionIdsToDeny = new string[]
        {
    "9f638d60-3f9f-47b5-b8e2-940c19156793",
    "fdef37b6-9433-42b3-bf6f-3765d376a30c",
    "6ea010be-f248-462b-bcbe-c29939b6712e",
    "66e72716-ee35-4c4e-bf0b-a0bf36eb855f",
    "b205edce-493c-49a4-a7b0-5832ab97d687",
    "25B64EBA-B1BF-11DF-812E-12B6DFD72085",
    "143799e3-3775-4710-8284-b0a63dd52268"
        };

        /// <summary>
        /// Static and filled only by the constructor, so it exists whenever IsValidInstruction runs
        /// on an instance; each new instance rebuilds it from the same list.
        /// </summary>
        private static HashSet<string> _instructionsToDeny;

        public ActionApiInstructionDeniedHandler()
        {
            // The case-insensitive comparer lets the upper-case entry match a lower-case request
            // and vice versa.
            _instructionsToDeny = new HashSet<string>(_actionIdsToDeny, StringComparer.InvariantCultureIgnoreCase); 
        }

        public bool IsValidInstruction(string instruction)
        {
            // True if instruction is not denied
            return !_instructionsToDeny.Contains(instruction);
        }
    }
}
