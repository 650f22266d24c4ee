// Stands in for Microsoft.PowerShell.Commands.JsonObject: JSON text to PowerShell values, an
// object as a PSObject of note properties and an array as object[].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Web.Script.Serialization;

namespace Microsoft.PowerShell.Commands
{
    public static class JsonObject
    {
        /// <summary>
        /// Gives null and an error record for text that is not JSON.
        /// </summary>
        public static object ConvertFromJson(string input, out ErrorRecord error)
        {
            error = null;
            try
            {
                var serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                return ToPowerShell(serializer.DeserializeObject(input));
            }
            catch (ArgumentException e)
            {
                error = new ErrorRecord(e, "System.ArgumentException", ErrorCategory.ParserError, null);
                return null;
            }
        }

        private static object ToPowerShell(object value)
        {
            switch (value)
            {
                case IDictionary<string, object> properties:
                    var result = new PSObject();
                    foreach (var property in properties)
                    {
                        result.Properties.Add(new PSNoteProperty(property.Key, ToPowerShell(property.Value)));
                    }
                    return result;
                case object[] items:
                    return items.Select(ToPowerShell).ToArray();
                default:
                    return value;
            }
        }
    }
}
