using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    public class NodesInfoCollection : Collection<NodeInfo>
    {
		/// <summary/>
        public NodesInfoCollection()
            : base()
        {

        }

		/// <summary/>
        public NodesInfoCollection(IEnumerable<NodeInfo> items)
            : base(items.ToList())
        {

        }
    }
}
