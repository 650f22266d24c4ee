/*
 * A machine entry serialized as a NameOrIP XML attribute; a string converts to it implicitly, and
 * ToString falls back to "Machine" when the name is null or empty.
 */
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    public class paFixedMachineItem
    {
        private string _nameOrIP;

        public paFixedMachineItem()
        {
        }

        [XmlAttribute("NameOrIP")]
        public string NameOrIP
        {
            get { return _nameOrIP; }
            set { _nameOrIP = value; }
        }

        public static implicit operator paFixedMachineItem(string NameOrIP)
        {
            return new paFixedMachineItem() { NameOrIP = NameOrIP };
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(NameOrIP))
            {
                return "Machine";
            }

            return NameOrIP;
        }
    }
}
