using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;
using Instructions = CalnoRix.ZalriVio.Instructions;

///<summary>
///     Contains the instructions and Automation Procedures,
///     grouped by type and by the entities they are allowed to execute on
///</summary>
namespace paConsole.UI.Procedures
{
    public class InstructionTreeModel
    {
        //A dictionary storing all instructions by their type
        private Dictionary<InstructionType, List<InstructionNodeInfo>> _instructionNodesByInstructionType;

        //A dictionary storing all instructions by their allowed entities
        private Dictionary<long, List<InstructionNodeInfo>> _instructionActionByAllowedEntities;

        //An image list for storing all the instruction images (of all instructions)
        private ImageList _instructionImages;

        //The default entity id
        private long _defaultEntityId = 4803839602528529L;

        public InstructionTreeModel()
        {
        }

        ///<summary>
        ///     Reads the instructions model
        ///</summary>
        public void ReadModel(ImageList imageList)
        {
            // The image list is kept and added to, never cleared, so icons from earlier calls
            // remain and are not fetched again.
            this._instructionImages = imageList;
            // Both groupings are rebuilt on every call, so calling this again drops the nodes from
            // earlier calls instead of duplicating them.
            this._instructionNodesByInstructionType = new Dictionary<InstructionType, List<InstructionNodeInfo>>();
            this._instructionActionByAllowedEntities = new Dictionary<long, List<InstructionNodeInfo>>();

            /**
             * Creating instruction representations (ActionConfig) of all the available instructions
             */
            var allInstructions = InstructionFactory.CreateFactory().GetInstructions(17895697L);
            foreach (var instruction in allInstructions)
            {
                var node = new InstructionNodeInfo()
                {
                    Id = instruction.ID,
                    Config = new ActionConfig(instruction.ID),
                    AllowedEntities = instruction.AllowedEntities,
                    Category = instruction.Category,
                    InstructionType = InstructionType.Instruction,
                    ImageKey = instruction.ID
                };
                this.AddInstruction(node);
            }

            /**
             * Importing Automation Procedures, using the InstructionFactory
             */
            var procedureConfigurations = InstructionFactory.CreateFactory().GetProcedures(17895697L);
            foreach (var procedure in procedureConfigurations)
            {
                var instruction = new InstructionNodeInfo()
                {
                    Id = procedure.ProcedureId,
                    Config = (ProcedureConfig)procedure.Clone(),
                    Category = procedure.Category,
                    AllowedEntities = procedure.AllowedEntities,
                    ImageKey = procedure.ProcedureId, //The images are stored using the guid as a key
                    InstructionType = InstructionType.Procedure
                };
                this.AddInstruction(instruction);
            }

        }

        /// <summary>
        /// Adds an instruction to the model
        /// </summary>
        private void AddInstruction(InstructionNodeInfo instruction)
        {
            // Adding the instruction configuration to the nodes by instruction type list
            List<InstructionNodeInfo> instructions;
            // Each group's list is created the first time a key is seen, so only kinds and entity
            // values that occur get entries.
            if (!this._instructionNodesByInstructionType.TryGetValue(instruction.InstructionType, out instructions))
            {
                instructions = new List<InstructionNodeInfo>();
                this._instructionNodesByInstructionType[instruction.InstructionType] = instructions;
            }
            // The same node object goes into both groupings, so a change made through one grouping
            // shows up in the other.
            instructions.Add(instruction);

            // Adding the instruction configuration to the nodes by allowed entities list
            if (!this._instructionActionByAllowedEntities.TryGetValue(instruction.AllowedEntities, out instructions))
            {
                // Nodes are grouped by the exact AllowedEntities value, so nodes whose values
                // differ in any way land in separate lists.
                instructions = new List<InstructionNodeInfo>();
                this._instructionActionByAllowedEntities[instruction.AllowedEntities] = instructions;
            }
            instructions.Add(instruction);

            //Adding the image icon to the instruction images list
            if (this._instructionImages.Images.IndexOfKey(instruction.ImageKey) < 0)
            {
                // Only keys missing from the shared list are fetched, so an instruction and a
                // procedure that share an id load one icon, and that icon comes from whichever was
                // added first.
                var iconImage = InstructionFactory.CreateFactory().ImageProvider.GetAnyImage(instruction.InstructionType, instruction.Id);
                if (iconImage != null)
                {
                    // The image is stored under the id, which matches the ImageKey set for both
                    // kinds of node. If no image is found, nothing is added and the key stays
                    // unresolved.
                    this._instructionImages.Images.Add(instruction.Id, iconImage);
                }
            }
        }

    }
}
