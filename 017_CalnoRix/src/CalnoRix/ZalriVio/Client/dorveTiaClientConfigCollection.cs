/*
 * Keyed collection of monitor configs, whose Default returns a new instance on each read.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class dorveTiaClientConfigCollection : KeyedConfigurationCollection<dorveTiaClientConfig>
    {
        public dorveTiaClientConfigCollection()
            : base()
        {
        }
        public static dorveTiaClientConfigCollection Default
        {
            get
            {
                return new dorveTiaClientConfigCollection();
            }
        }
    }
}
