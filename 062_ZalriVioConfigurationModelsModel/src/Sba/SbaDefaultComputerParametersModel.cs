/*
 * Immutable pair of an FQDN string and a computer Guid, set once in the constructor; nothing
 * checks that the two match or are non-empty.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.Sba
{
    public class SbaDefaultComputerParametersModel
    {
        private readonly string _fqdn;
        private readonly Guid _computerGuid;

        public SbaDefaultComputerParametersModel(string fqdn, Guid computerGuid)
        {
            _fqdn = fqdn;
            _computerGuid = computerGuid;
        }

        public string Fqdn => _fqdn;

        public Guid ComputerGuid => _computerGuid;
    }
}
