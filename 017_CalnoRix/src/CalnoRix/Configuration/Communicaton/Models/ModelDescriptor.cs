namespace CalnoRix.Configuration.Communicaton.Models
{
    /// <summary>
    /// Names a configuration model, the revisions of it that are understood, and the order in
    /// which its updates are applied (lower Priority first).
    /// </summary>
    public class ModelDescriptor
    {
        public string ModelName { get; set; }

        public int ModelRevision { get; set; }

        public int MinModelRevision { get; set; }

        public int Priority { get; set; }
    }
}
