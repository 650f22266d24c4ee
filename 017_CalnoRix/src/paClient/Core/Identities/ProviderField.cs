/*
 * Describes one provider field by its key, an optional header and a visibility flag.
 */
namespace paClient.Core.Identities
{
    public class ProviderField
    {
        private readonly string key;
        private readonly string header;
        private readonly bool visible;

        public ProviderField(string key, string header = null, bool? visible = null)
        {
            this.key = key;
            this.header = header;
            // With no explicit value, a field is visible only when it has a header: ("mail") is
            // hidden, while ("mail", "Email") is shown.
            this.visible = visible ?? !string.IsNullOrEmpty(header);
        }

        public string Key => key;
        public string Header => header;
        public bool Visible => visible;
    }
}
