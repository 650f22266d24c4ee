/*
 * Turns an integer column into a value of the descriptor's enum ViewerType through Enum.ToObject.
 * In Advanced mode the property name picks the result: IncidentType is read from the row, while
 * CategoryId and "Serverity" get fixed values whose underlying numbers are cast into ViewerType.
 * Any other name gives null. In normal mode, a missing column gives null. Every exception is
 * swallowed, leaving null. The static helpers read a DescriptionAttribute, or any other attribute,
 * from an enum member.
 */
using System;
using System.Linq;
using System.ComponentModel;
using CalnoRix.Common;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentEnumPropertyReader : IIncidentPropertyReader
    {
        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            object retVal = null;
            try
            {
                Type viewerType = e.Property.ViewerType;

                #region * Advanced parsing *

                // The Advanced path skips the row, table and column checks, so a null row here
                // throws and is caught, returning null.
                if (e.Advanced)
                {
                
                    switch (e.Property.Name)
                    {   
                        case "IncidentType":
                            {
                                retVal = Enum.ToObject(viewerType,Convert.ToInt32(e.IncidentDataRow[e.Property.Name]));
                                break;
                            }
                        case "CategoryId":
                            {
                                retVal = Enum.ToObject(viewerType, Convert.ToInt32(eRecordSeverityLevel.ResolutionSummary));
                                break;
                            }
                        case "Serverity":
                            {
                                retVal = Enum.ToObject(viewerType, Convert.ToInt32(eSeverityLevel.Resolved));
                                break;
                            }
                    }
                    return retVal;

                }
                #endregion * Advanced parsing *
           
                if (e.IncidentDataRow != null && e.IncidentDataRow.Table != null)
                {
                    if (!e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                        return null;

                    retVal = Enum.ToObject(viewerType, Convert.ToInt32(e.IncidentDataRow[e.Property.Name]));
                }
            }
            catch { }
            
            return retVal;
        }


        #region * Static Members For Enum Description Type *

        /// <summary>
        /// The value must name exactly one defined member, because GetMember is indexed at [0].
        /// Returns the first T attribute on that member, or null for reference types when it has
        /// none.
        /// </summary>
        public static T GetEnumAttribute<T>(Enum value) where T : Attribute
        {
            object[] attribs = value.GetType().GetMember(value.ToString())[0].GetCustomAttributes(typeof (T), false);
            if (attribs.Length == 0)
            {
                return default(T);
            }
            return (T) attribs[0];
        }

        /// <summary>
        /// Returns the Description text if present. Otherwise it returns null when
        /// ignoreNullDescription is false, or the member name (value.ToString()) by default.
        /// </summary>
        public static string GetEnumDescription(Enum value, bool ignoreNullDescription = true)
        {
            DescriptionAttribute desc = GetEnumAttribute<DescriptionAttribute>(value);
            if (desc != null)
            {
                return desc.Description;
            }

            if (!ignoreNullDescription)
                return null;

            return value.ToString();
        }

        #endregion * Static Members For Enum Description Type *
    }
}
