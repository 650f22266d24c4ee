/*
 * Represents an RDP connection held in the repository tree; its server address is its own name,
 * and it is renamed through the tree.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paRDPConnection : paRepositoryRecord, IRDPConnection
    {
        public paRDPConnection(RDPRecordCreationParams param):base(param)
        {
        }

        public override eEntityType EntityType { get { return eEntityType.RDPConnection; } }
        public bool Repositioning { get; set; }

        public async System.Threading.Tasks.Task SetRDPName(string sNewComputerName, TreeUpdateSource source)
        {
            try
            {
                // The comparison ignores case, so renaming "server01" to "SERVER01" skips the tree
                // call.
                if (!String.Equals(sName, sNewComputerName, StringComparison.OrdinalIgnoreCase))
                {
                    await tree.Rename(this, sNewComputerName, TreeUpdateSource.RDPView);
                }
            }
            catch (ItemAlreadyExistsException)
            {
                // Rethrown unwrapped so callers can still catch a name clash by its type; other
                // failures are wrapped, with the original kept as the inner exception.
                throw;
            }
            catch (Exception err)
            {
                throw new Exception("Error during set RDP name.", err);
            }
        }

        public string GetRDPServerAddress()
        {
            return sName;
        }
    }
}
