/*
 * Builds dictionaries that map incident property names to values, seeded from the current
 * incidents schema. The keys come either from one incident type's table descriptor or from the
 * shared type schema. Only columns flagged IsInViewer are kept, and each starts with a null value.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Incidents
{
    public class IncidentPropertyCollection : SynchronizedDictionary<string,object >
    {
        public static IncidentPropertyCollection FromIncidentType(eIncidentType type)
        {
            return newFromSchema(IncidentsSchema.Current.GetTableDescriptor(type));      
        }

        public static IncidentPropertyCollection CreateT0Properties()
        {
            return newFromSchema(IncidentsSchema.Current.GetSchemaForTypes());      
        }

        private static IncidentPropertyCollection newFromSchema(IncidentsTableDescriptor des)
        {
            IncidentPropertyCollection retVal = new IncidentPropertyCollection();
            foreach (var item in des.Columns)
            {
                if (item.Value.IsInViewer)
                {
                    // Keys come from the descriptor's Dictionary, so they are already unique and
                    // this Add never sees a duplicate name; the values stay null until callers
                    // fill them.
                    retVal.Add(item.Key, null);
                }
            }
            return retVal;
        }
    }
}
