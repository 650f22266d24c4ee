/*
 * Turns a list of group-by names into the ordered values that key an incident group, read either
 * from a DataRow's columns or from an incident's property dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;

namespace CalnoRix.ZalriVio.IncidentsViewer.DataManger
{
    public class IncidentsGroupBuilder : IncidentsBuilderBase
    {
        public IncidentsGroupBuilder()
        {

        }
        public static List<Object> GetGroupByItems(List<string> groupBy, DataRow row)
        {
            List<Object> res = new List<object>();
            foreach (string group in groupBy)
            {
                res.Add(row[group]);
            }
            return res;
        }

        public static List<Object> GetGroupByItems(List<string> groupBy, IncidentBase instance)
        {
            List<Object> res = new List<object>();
            foreach (string group in groupBy)
            {
                object item;
                // Names absent from Properties are skipped rather than added as null, so the
                // result can be shorter than groupBy.
                if (instance.Properties.TryGetValue(group, out item))
                {
                    res.Add(item);
                }
            }
            return res;
        }

    }
}
