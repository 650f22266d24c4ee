/*
 * Builds, on construction, a list holding one EntityTypeModel per member of enum T that has a
 * description from IncidentEnumPropertyReader.GetEnumDescription. Members whose lookup returns
 * null or throws are left out but still advance the index, so OrderIndex keeps each member's
 * position in the enum's value order.
 */
using CalnoRix.ZalriVio.Incidents.Schema;
using System;
using System.Collections.Generic;

namespace paConsole.UI.ExportConfigUI.Mapper
{
    public class EnumMapper<T> : List<EntityTypeModel<T>> where T : Enum
    {
        public EnumMapper(bool ignoreNullDescription = false)
        {
            // The Enum constraint still admits System.Enum itself, which this check rejects.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            int index = 0;
            // Values come in ascending order of their underlying values.
            foreach (var entityType in typeof(T).GetEnumValues())
            {
                try
                {
                    var metadata = IncidentEnumPropertyReader.GetEnumDescription((Enum)entityType, ignoreNullDescription);
                    
                    if(metadata == null)
                    {
                        continue;
                    }
                    
                    var item = new EntityTypeModel<T>()
                    {
                        OrderIndex = index,
                        Description = metadata,
                        EnumValue = (T)entityType
                    };
                    Add(item);
                }
                catch
                {
                }

                // Runs for skipped members too: with members A, B and C where B has no
                // description, A gets OrderIndex 0 and C gets 2.
                index ++;
            }
        }
    }
}
