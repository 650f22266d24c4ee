/*
 * Tracks which license limits are currently crossed as settable flags, derives two summary checks
 * from them, and clears all four flags on Reset.
 */
using License.WS.Shared.DataContracts;

namespace ZalriVio.WCFConnector.Engines
{
    public class CrossedLicense
    {
        public CrossedLicense()
        {
        }

        public bool IsSessionsCrossedLicense { get; set; }

        public bool IsCrossedNetScaler { get; set; }

        public bool IsCrossedLinux { get; set; }

        public bool IsCrossedGPServersLimit { get; set; }

        /// <summary>
        /// Covers sessions, Linux and NetScaler only, so a crossed GP servers limit on its own
        /// leaves this false.
        /// </summary>
        public bool IsAnyCrossedLicense
        {
            get
            {
                return (IsSessionsCrossedLicense || IsCrossedLinux || IsCrossedNetScaler);
            }
        }

        public bool IsSeparateLicenseCrossed
        {
            get
            {
                return (IsCrossedNetScaler || IsCrossedLinux);
            }
        }

        public void Reset()
        {
            IsSessionsCrossedLicense = IsCrossedLinux = IsCrossedGPServersLimit = IsCrossedNetScaler = false;
        }
        
    }
}
