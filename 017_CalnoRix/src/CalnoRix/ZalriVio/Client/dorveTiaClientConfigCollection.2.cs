/*
 * Holds dorveTiaClientConfig items in a keyed configuration collection. Default builds a new empty
 * collection on every read, so each caller gets its own instance and changes to one are not seen
 * through another.
 */
using CalnoRix.Configuration;
using CalnoRix.Configuration.Render.Xml;
using CalnoRix.Configuration.Render.Protobuf;
using CalnoRix.Configuration.Render.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration.MetaData;
using CalnoRix.Configuration.Common;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Json.Models;

namespace CalnoRix.ZalriVio.Client
{
    public class dorveTiaClientConfigCollection : KeyedConfigurationCollection<dorveTiaClientConfig>
    {
        public dorveTiaClientConfigCollection() { }
        
        public static dorveTiaClientConfigCollection Default
        {
            get
            {
                return new dorveTiaClientConfigCollection();
            }
        }
    }
}
