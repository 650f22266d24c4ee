/*
 * An RDP connection record whose server address is simply its name. Renaming goes through the tree
 * with the RDP view as the update source.
 */
using CalnoRix.ConfigPluginPkg.Connection.Model;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paRDPConnection : paRepositoryRecord, IRDPConnection
    {
        private bool m_bRepositioning;

        public paRDPConnection(RDPRecordCreationParams param)
            : base(param)
        {
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.RDPCnnection;
            }
        }

        public bool Repositioning
        {
            get
            {
                return this.m_bRepositioning;
            }

            set
            {
                this.m_bRepositioning = value;
            }
        }

        public async Task SetRDPName(string sNewComputerName, TreeUpdateSource source)
        {
            try
            {
                // A change of letter case only counts as no change and returns without renaming.
                if (String.Equals(sName, sNewComputerName, StringComparison.OrdinalIgnoreCase))
                    return;

                await tree.Rename(this, sNewComputerName, TreeUpdateSource.RDPView);

            }

            catch (ItemAlreadyExistsException)
            {
                // Duplicate names are rethrown unchanged so callers can catch them by type. Any
                // other failure is wrapped below, with the original kept as the inner exception.
                throw;
            }

            catch (Exception ex)
            {
                throw new Exception("Error during set RDP name.", ex);
            }
        }

        /// <summary>
        /// Returns the record name, so renaming the record also changes the address.
        /// </summary>
        public string GetRDPServerAddress()
        {
            return sName;
        }
    }
}
