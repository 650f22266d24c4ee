/*
 * Builds a text summary of how many records in one table hold each AssociationMask value. The
 * caller sets AssocName, calls GetAssocMaskDistribution with the records database, then reads
 * TheDistribution. TheDistribution is left empty when the name is missing or there is nothing to
 * count.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class AssociationMaskDistribution
    {
        public AssociationMaskDistribution()
        {
            this.TheDistribution = "";
        }

        public string TheDistribution
        {
            get;
            set;
        }

        public string AssocName
        {
            get;
            set;
        }

        public void GetAssocMaskDistribution(IRecordsDB mainDB)
        {
            if (string.IsNullOrEmpty(this.AssocName))
            {
                this.TheDistribution = "";
                return;
            }
            IEnumerable<paRecord> records = mainDB.GetTableRecords(AssocName).Values;

            if ((records == null) || (records.Any() == false))
            {
                this.TheDistribution = "";
                return;
            }

            // A null record or a missing property counts as mask 0. The stored value is unboxed
            // directly to int.
            Dictionary<int,int> masks =  records?.Select(r => (int)(r?.GetPropertyData("AssociationMask") ?? (object)0))?.GroupBy(x => x)?.ToDictionary(g => g.Key, g => g.Count());

            if(masks == null || masks.Count < 1)
            {
                this.TheDistribution = "";
                return;
            }
            List<string> def = new List<string>();
            foreach(var m in masks)
            {
                def.Add(m.Key.ToString() + ":" + m.Value.ToString());
            }
            // For masks 1, 1 and 3 this gives "1:2,3:1". Pairs follow the dictionary's enumeration
            // order, not a sorted order.
            this.TheDistribution = String.Join(",", def);
        }
    }
}
