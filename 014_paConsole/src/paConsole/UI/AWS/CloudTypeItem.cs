using ZalriVio.Common.Enums;

namespace paConsole.UI.AWS
{
    //this AWS object is different because both Cloud Extension and VDI Extensions are different Extensions (with different Types)
    public class CloudTypeItem
    {
        /// <summary>
        /// Display text; also what ToString returns, so list controls show it.
        /// </summary>
        private readonly string _text;
        public string Text => _text;
        public ExtensionTypes Type { get; }
        /// <summary>
        /// Null when the item needs no connection type, which is the constructor default.
        /// </summary>
        private readonly int? _cloudConnectionType;
        public int? CloudConnectionType => _cloudConnectionType;
        /// <summary>
        /// Uses the enum's numeric value as the image list index, so the image list must be ordered
        /// to match ExtensionTypes values.
        /// </summary>
        public int ImageIndex => (int)Type;

        public CloudTypeItem(string text, ExtensionTypes type, int? cloudConnectionType = null)
        {
            _text = text;
            Type = type;
            _cloudConnectionType = cloudConnectionType;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
