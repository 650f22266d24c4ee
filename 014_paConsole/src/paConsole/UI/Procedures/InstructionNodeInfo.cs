using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.Procedures
{
    /// <summary>
    /// One instruction or procedure of the instruction tree: its configuration, the entities it
    /// may run on, its category and the key of its icon in the tree's image list.
    /// </summary>
    public class InstructionNodeInfo
    {
        public string Id { get; set; }
        public ActionConfigBase Config { get; set; }
        public long AllowedEntities { get; set; }
        public string Category { get; set; }
        public InstructionType InstructionType { get; set; }
        public string ImageKey { get; set; }
    }
}
