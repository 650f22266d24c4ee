/*
 * Formats a property's string value for writing to the database, based on the viewer type of its
 * column in the current schema. Dates are normalised to "yyyy-MM-dd HH:mm:ss", and float and
 * double values get four decimals. Any other type, an unknown property name or a failed number
 * parse returns the raw value unchanged.
 */
using System;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.ZalriVio.Incidents.Schema;
using System.Globalization;

namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class DefaultIncidentDBWriter : IIncidentDBWriter
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public object ParsePropertyForDB(IncidentDBWriterEventArgs e)
        {  
            IncidentsTableDescriptor tab = IncidentsSchema.Current.GetTableDescriptor(e.IncidentType);
            IncidentPropertyDescriptor p = null;

            // A property missing from this incident type's schema is written exactly as given.
            if(!tab.Columns.TryGetValue(e.Property.PropertyName, out p))
            {
                return e.Property.Value;
            }
            if (p.ViewerType == typeof(DateTime))
            {
                try
                {
                    // Starting from SqlDateTime.MinValue (1 January 1753) means a value that fails
                    // both parses is written as that minimum date instead of raising an error.
                    DateTime retVal = (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue;
                    try
                    {
                        // DateTime.Parse uses the current culture. If it fails, the exact
                        // day-first pattern with invariant culture is tried next, and a second
                        // failure only logs a warning.
                        retVal = DateTime.Parse(e.Property.Value);
                    }
                    catch (Exception exx)
                    {
                        try
                        {
                            //Lest do try DateTime parse
                            retVal = DateTime.ParseExact(e.Property.Value,"d/M/yyyy hh:mm:ss",CultureInfo.InvariantCulture);
                    
                        }
                        catch { logger.Warn("Error during parsing Date time value for SP.", exx); }
                    }
                    // Output uses the 24-hour "HH", so a parsed 2:05 PM becomes "… 14:05:00"
                    // whatever the input form.
                    return retVal.ToString( "yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception ex)
                {
                    logger.Error("Error during parse date time for SP.", ex); 
                }

            }
            if (p.ViewerType == typeof(float))
            {
                try
                {
                    // Parses with the current culture and rounds to four places, so "3.14159"
                    // becomes "3.1416". On failure the error is logged and control falls through
                    // to return the raw value.
                    return float.Parse(e.Property.Value).ToString("0.0000");
                }
                catch (Exception ex)
                {
                    logger.Error("Error during parse float for SP.", ex); 
                }
            }
            if (p.ViewerType == typeof(Double ))
            {
                try
                {
                    return Double.Parse(e.Property.Value).ToString("0.0000");
                }
                catch (Exception ex)
                {
                    logger.Error("Error during parse double for SP.", ex); 
                }
            }
            return e.Property.Value;
        }
    }
}
