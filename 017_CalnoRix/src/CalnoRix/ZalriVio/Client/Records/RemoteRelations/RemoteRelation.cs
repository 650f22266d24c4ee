/*
 * A mutable map from cluster node ids to lists of record ids, tagged with the entity type those
 * ids belong to. Relation finders fill it in, and Add merges one relation into another, one id at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.RemoteRelations
{
    public class RemoteRelation
    {

        /// <summary>
        /// Starts with an empty map and the zero value of eEntityType. So a relation that nothing
        /// filled in reports no nodes and that default type.
        /// </summary>
        public RemoteRelation()
        {
            Nodes2IDs = new Dictionary<string, List<string>>();
            InputEntityType = (eEntityType)0;

        }

        public Dictionary<string, List<string>> Nodes2IDs { get; set; }
        public eEntityType InputEntityType { get; set; }


        /// <summary>
        /// Keeps each node's id list free of repeats. It appends to the node's existing list, or
        /// starts a one-item list for a node not seen before.
        /// </summary>
        private void AddId(string node,string id)
        {
            if (this.Nodes2IDs.ContainsKey(node))
            {
                if (!this.Nodes2IDs[node].Contains(id))
                {
                    this.Nodes2IDs[node].Add(id);
                }
            }
            else
            {
                this.Nodes2IDs.Add(node, new List<string> { id });
            }
        }


        /// <summary>
        /// Merges rr into this relation. A null or empty rr changes nothing, not even the entity
        /// type. Otherwise rr's entity type replaces this one, and its ids are added through AddId,
        /// so repeats are dropped per node. Example: this {"n1":["a"]} merged with
        /// {"n1":["a","b"],"n2":["c"]} becomes {"n1":["a","b"],"n2":["c"]}.
        /// </summary>
        public void Add(RemoteRelation rr)
        {
            if(rr == null || rr.Nodes2IDs.Count == 0)
            {
                return;
            }
  
            this.InputEntityType = rr.InputEntityType;
            foreach (string key in rr.Nodes2IDs.Keys)
            {
                foreach (string id in rr.Nodes2IDs[key])
                {
                    this.AddId(key,id);
                }
            }

        }

    }
}
