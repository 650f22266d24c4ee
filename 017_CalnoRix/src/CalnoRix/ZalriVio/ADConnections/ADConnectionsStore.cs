using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using libSecureStream;

using CalnoRix.DS;

namespace CalnoRix.ZalriVio.ADConnections
{
    /// <summary>
    /// Stores a list of AD connections.
    /// </summary>
    public class ADConnectionsStore
    {
        /// <summary>
        /// Constructor for AD connections store
        /// </summary>
        public ADConnectionsStore()
        {
            this.ADConnections = new List<ADConnection>();
        }

        /// <summary>
        /// Gets or sets the list of AD connections.
        /// </summary>
        public List<ADConnection> ADConnections { get; set; }

        /// <summary>
        /// Loads the store from the specified path.
        /// </summary>
        /// <param name="sPath">The path of the store file.</param>
        /// <returns>The loaded store, or an empty store if the file is missing or cannot be read.</returns>
        public static ADConnectionsStore Load(string sPath)
        {
            // Any failure after line 45, including a bad or unreadable file, drops into the catch
            // and returns the empty store already made, so callers never get null.
            ADConnectionsStore oStore = null;
            try
            {
                oStore = new ADConnectionsStore();
                if (!System.IO.File.Exists(sPath))
                    return oStore;
                // XmlSerializer needs the public parameterless constructor and a settable
                // ADConnections list to rebuild the store.
                System.Xml.Serialization.XmlSerializer Formatter = new System.Xml.Serialization.XmlSerializer(typeof(ADConnectionsStore));
                // The file is read through SecureStream, so it is expected in the protected format
                // that Save writes, not as plain XML.
                StreamReader oFile = SecureStream.GetStreamReader(sPath);
                oStore = ((ADConnectionsStore)Formatter.Deserialize(oFile));
                // If Deserialize throws, this Close is skipped and the reader is left open until
                // finalized.
                oFile.Close();
                return oStore;
            }
            catch (Exception)
            {
            }
            return oStore;
        }

        /// <summary>
        /// Saves the connections store to the specified file
        /// </summary>
        /// <param name="sPath">File to save the connections store to</param>
        public void Save(string sPath)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer Formatter = new System.Xml.Serialization.XmlSerializer(GetType());
                StreamWriter oFile = SecureStream.GetStreamWriter(sPath, false);
                Formatter.Serialize(oFile, this);
                oFile.Close();
            }
            catch (Exception ex)
            {
                // Unlike Load, Save does not swallow errors; failures reach the caller wrapped
                // with the original as the inner exception.
                throw new Exception("Error during Save ADConnectionsCollection to file. ", ex);
            }
        }

        /// <summary>
        /// Sets or replaces the list of AD connections in this store with the provided set.
        /// </summary>
        /// <param name="list">The list of AD connections to set.</param>
        public void Set(ADConnection[] list)
        {
            this.ADConnections.Clear();
            // A null or empty array still clears the store, leaving it empty.
            if (list == null || list.Length == 0) { return; }
            this.ADConnections.AddRange(list);
        }

        /// <summary>
        /// Returns a list of the stored AD connections.
        /// </summary>
        /// <returns>The list of stored AD connections.</returns>
        public List<ADConnection> GetADConnections()
        {
            // This returns the live list itself, so changes made by the caller change the store.
            return this.ADConnections;
        }
    }
}
