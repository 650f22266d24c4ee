/*
 * Exception that carries the ZalriVioInformationSource involved, readable through a property whose
 * setter only this class uses.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public class InformationSourceAlreayConnectedException:Exception
    {
        private ZalriVioInformationSource fInformationSource;

        /// <summary>
        /// The parameterless base constructor runs implicitly, so Message holds only the default
        /// text and the source is the sole payload.
        /// </summary>
        public InformationSourceAlreayConnectedException(ZalriVioInformationSource source)
        {
            InformationSource = source;
        }

        public ZalriVioInformationSource InformationSource { get { return fInformationSource;} private set { fInformationSource = value; } }
    }
}
