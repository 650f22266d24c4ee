/*
 * Turns an XML document of export-automation settings into ExportAutomaticConfig objects. Each
 * child of the root element becomes one config. That child's own elements are read by local name
 * into a name-to-text dictionary. Each known name is then parsed and assigned through
 * TryGetAndActionValue, which skips absent names and discards parse failures. A missing or
 * malformed value therefore leaves that property as a new ExportAutomaticConfig holds it. Days is
 * a space-separated list of DayOfWeekSelection names combined into one flag value.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.ADConnections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalnoRix.Configuration.Convertes
{
    public class Ver7XmlToVer8ExportAutomaticConfigConverter
    {
        public Ver7XmlToVer8ExportAutomaticConfigConverter()
        {
        }

        /// <summary>
        /// The XML is parsed eagerly, so malformed XML throws here. The Select is lazy, so configs
        /// are built during enumeration, and every enumeration creates new objects. Namespaces play
        /// no part in matching because keys use LocalName.
        /// </summary>
        public static IEnumerable<ExportAutomaticConfig> Convert(string xmlInput)
        {
            var doc = XDocument.Parse(xmlInput);
            var collectionNode = doc.Elements().FirstOrDefault();

            // An empty root element, such as a root with no children, gives an empty sequence
            // rather than null.
            if (collectionNode == null || !collectionNode.Elements().Any())
            {
                return Enumerable.Empty<ExportAutomaticConfig>();
            }

            return
                 collectionNode.
                 Elements().
                 Select(e =>
                 {
                     var result = new ExportAutomaticConfig();

                     // ToDictionary throws ArgumentException when an item repeats a child name,
                     // and that surfaces during enumeration. Value joins all descendant text of
                     // the child.
                     var dict = e.Elements().ToDictionary(x => x.Name.LocalName,x => x.Value);

                     //EntityType
                     TryGetAndActionValue(
                        "EntityType",
                        dict,
                        value => result.EntityTypeEnum = (eEntityType)Enum.Parse(typeof(eEntityType), value));

                     //IsExportAutomatic
                       TryGetAndActionValue(
                       "IsExportAutomatic",
                       dict,
                       value => result.IsExportAutomatic = Boolean.Parse(value));

                     //StartTime
                     TryGetAndActionValue(
                       "StartTime",
                       dict,
                       value => result.StartTime = DateTime.Parse(value));

                     //EndTime
                     TryGetAndActionValue(
                       "EndTime",
                       dict,
                       value => result.EndTime = DateTime.Parse(value));

                     //Interval
                     TryGetAndActionValue(
                       "Interval",
                       dict,
                       value => result.Interval = Int32.Parse(value));

                     //IntervalType
                     TryGetAndActionValue(
                       "IntervalType",
                       dict,
                       value => result.IntervalType = (TimePeriodType)Enum.Parse(typeof(TimePeriodType), value));

                     //ExportPath
                     TryGetAndActionValue(
                       "ExportPath",
                       dict,
                       value => result.ExportPath = value);

                     //IsDeleteOlderThan
                     TryGetAndActionValue(
                       "IsDeleteOlderThan",
                       dict,
                       value => result.IsDeleteOlderThan = Boolean.Parse(value));

                     //OldExportsPeriod
                     TryGetAndActionValue(
                       "OldExportsPeriod",
                       dict,
                       value => result.OldExportsPeriod = Int32.Parse(value));

                     //PeriodType
                     TryGetAndActionValue(
                       "PeriodType",
                       dict,
                       value => result.PeriodType = (TimePeriodType)Enum.Parse(typeof(TimePeriodType), value));

                     //Days
                     TryGetAndActionValue(
                       "Days",
                       dict,
                       value => result.Days = GetDaysFromString(value));

                     return result;
                 });
        }

        private static DayOfWeekSelection GetDaysFromString(string str)
        {
            // Splitting on a single space means an empty string yields one empty name, and a
            // double space yields an empty entry. Enum.Parse throws on these, and the caller's
            // catch leaves Days unset. For input "A B", the two parsed members are ORed into one
            // value.
            var dayNames = str.Split(' ');
            return dayNames.Select(item => (DayOfWeekSelection)Enum.Parse(typeof(DayOfWeekSelection), item)).
                Aggregate((item1, item2) => (item1 | item2));
        }

        private static void TryGetAndActionValue(string key,Dictionary<string,string> dictionary,Action<string> action)
        {
            string value;
            // A missing key does nothing. Any exception from the action, such as FormatException
            // or ArgumentException from a Parse call, is discarded, so one bad field does not stop
            // the remaining fields from being read.
            if (dictionary.TryGetValue(key,out value))
            {
                try
                {
                    action(value);
                }
                catch
                {
                }
            }
            
        }
    }
}
