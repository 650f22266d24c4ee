using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.API.apiNet
{
    /// <summary>
    /// A domain of the network browser, whose machines are listed on demand.
    /// </summary>
    public class sxDomainBrowser
    {
        public sxDomainBrowser(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The domain's machines that announce any of the given server types.
        /// </summary>
        public List<ServerInfo> Select(SV_101_TYPES types)
        {
            return NetApi.ServerEnum(types, Name).Select(info => new ServerInfo(info)).ToList();
        }
    }
}
