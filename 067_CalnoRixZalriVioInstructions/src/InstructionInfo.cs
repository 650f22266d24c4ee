using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// An instruction's catalogue entry: its data and the classes that run it (ActionHandler) and
    /// handle its events in the console (EventHandler).
    /// </summary>
    [DataContract]
    public class InstructionInfo : InstructionData
    {
        public InstructionInfo()
        {
        }

        [DataMember]
        public ComponentInfo ActionHandler { get; set; }

        [DataMember]
        public ComponentInfo EventHandler { get; set; }

        /// <summary>
        /// A copy that shares nothing with this entry, the handlers included.
        /// </summary>
        public InstructionInfo CreateFullCopy()
        {
            var copy = new InstructionInfo();
            foreach (var property in typeof(InstructionData).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(copy, property.GetValue(this));
            }
            copy.AllowedEntityTypes = (ulong[])AllowedEntityTypes?.Clone();
            copy.ActionHandler = Copy(ActionHandler);
            copy.EventHandler = Copy(EventHandler);
            return copy;
        }

        private static ComponentInfo Copy(ComponentInfo component)
        {
            if (component == null)
                return null;
            return new ComponentInfo(component.ClassName)
            {
                AssemblyPath = component.AssemblyPath,
                AssemblyContent = component.AssemblyContent
            };
        }
    }
}
