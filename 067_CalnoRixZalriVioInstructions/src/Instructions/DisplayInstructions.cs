/*
 * Maps display keys to numeric places. The keys are instruction ID strings and category names, all
 * in one dictionary. The constructor fills the map at once, and BuildDisplayInstructions can be
 * called again to replace it with a fresh one. The places fall into bands: general and registry
 * entries from 0, categories from 100, agent control from 201 and session entries from 301, with
 * gaps left unused.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions.Instructions
{
    public class DisplayInstructions
    {
        public DisplayInstructions()
        {
            // Fills the map during construction, so the property is non-null unless a caller later
            // sets it to null through the public setter.
            BuildDisplayInstructions();
        }
        /// <summary>
        /// Uses the default string comparer, which is ordinal and case-sensitive, so an ID looked
        /// up in a different letter case from the constant is not found.
        /// </summary>
        public Dictionary<string,int> DisplayInstructionsPlace
        {
            get;set;
        }

        public void BuildDisplayInstructions()
        {
            // Allocating a new dictionary first lets repeated calls succeed. Adding to the old one
            // would throw ArgumentException on the first key that is already present.
            DisplayInstructionsPlace = new Dictionary<string, int>();

            DisplayInstructionsPlace.Add(Instruction.ConnectComputersInstruction, 0);
            DisplayInstructionsPlace.Add(Instruction.DisconnectComputersInstruction, 1);
            // Places 2 and 3 are not assigned here, and neither are 17 and 18.
            DisplayInstructionsPlace.Add(Instruction.RegistryRequestsInstruction,4);

            DisplayInstructionsPlace.Add(Instruction.RegistryCreateKeyMachineInstruction, 5);
            DisplayInstructionsPlace.Add(Instruction.RegistryCreateKeyUserInstruction, 6);

            DisplayInstructionsPlace.Add(Instruction.RegistryDeleteKeyMachineInstruction, 7);
            DisplayInstructionsPlace.Add(Instruction.RegistryDeleteKeyUserInstruction, 8);

            DisplayInstructionsPlace.Add(Instruction.RegistryCreateValueMachineInstruction, 9);
            DisplayInstructionsPlace.Add(Instruction.RegistryCreateValueUserInstruction, 10);

            DisplayInstructionsPlace.Add(Instruction.RegistryDeleteValueMachineInstruction,11);
            DisplayInstructionsPlace.Add(Instruction.RegistryDeleteValueUserInstruction,12);

            DisplayInstructionsPlace.Add(Instruction.RegistryRenameKeyMachineInstruction,13);
            DisplayInstructionsPlace.Add(Instruction.RegistryRenameKeyUserInstruction, 14);

            DisplayInstructionsPlace.Add(Instruction.ExportRegistryInstruction,15);
            DisplayInstructionsPlace.Add(Instruction.ImportRegistryUserInstruction, 16);
            // The service entries are ordered start, restart, pause, stop, not in the order the
            // constants are declared.
            DisplayInstructionsPlace.Add(Instruction.StartService, 19);
            DisplayInstructionsPlace.Add(Instruction.RestartService, 20);
            DisplayInstructionsPlace.Add(Instruction.PauseService, 21);
            DisplayInstructionsPlace.Add(Instruction.StopService, 22);


            DisplayInstructionsPlace.Add(Instruction.RDPToMachineInstruction,23);

            //Controllers
            

            DisplayInstructionsPlace.Add("Controllers", 100);
            // Category names share the dictionary with instruction IDs. A category name that
            // matched an ID string would make Add throw.
            DisplayInstructionsPlace.Add("Terminal Services", 101);
            DisplayInstructionsPlace.Add("Power Management", 102);
            DisplayInstructionsPlace.Add("Group Policy", 103);
            DisplayInstructionsPlace.Add("Files", 104);
            DisplayInstructionsPlace.Add("File System", 105);
            DisplayInstructionsPlace.Add("Registry", 106);
            DisplayInstructionsPlace.Add("Services", 107);
            DisplayInstructionsPlace.Add("Processes", 108);
            DisplayInstructionsPlace.Add("Processes Execution Control", 109);
            DisplayInstructionsPlace.Add("Agent Control", 110);


            // Agent control entries take places 201 to 207, leaving 206 unassigned.
            DisplayInstructionsPlace.Add(Instruction.RemoveRemoteAgentInstruction, 201);
            DisplayInstructionsPlace.Add(Instruction.UpgradeRemoteAgentInstruction, 202);
            DisplayInstructionsPlace.Add(Instruction.StartRemoteAgentInstruction, 203);
            DisplayInstructionsPlace.Add(Instruction.StopRemoteAgentInstruction, 204);
            DisplayInstructionsPlace.Add(Instruction.RestartRemoteAgentInstruction, 205);
            DisplayInstructionsPlace.Add(Instruction.ListeningPortRemoteAgentInstruction, 207);

            // Session entries take places 301 to 305.
            DisplayInstructionsPlace.Add(Instruction.LogOffSessionInstruction, 301);
            DisplayInstructionsPlace.Add(Instruction.ShadowInstruction, 302);
            DisplayInstructionsPlace.Add(Instruction.DisconnectSessionInstruction, 303);
            DisplayInstructionsPlace.Add(Instruction.SendSuperMessageInstruction, 304);
            DisplayInstructionsPlace.Add(Instruction.SendMessageInstruction, 305);
        }

        
    }
}
