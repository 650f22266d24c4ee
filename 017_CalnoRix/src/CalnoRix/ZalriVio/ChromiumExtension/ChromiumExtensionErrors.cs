using System.Collections.Generic;

namespace CalnoRix.ZalriVio.ChromiumExtension
{
    /// <summary>
    /// The errors a computer's browser extension reported, as the JSON document stored in its
    /// ChromiumExtensionError property: those of collecting tab data and those of exposing the
    /// agent's listening service to the extension.
    /// </summary>
    public class ChromiumExtensionErrors
    {
        public List<string> CollectionErrors { get; set; } = new List<string>();

        public List<string> ExposeServiceErrors { get; set; } = new List<string>();
    }
}
