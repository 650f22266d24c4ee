/*
 * Stores raw response bytes as text on a model's EventLogData, decoding with the platform default
 * encoding; a null model is ignored, and decode failures go to debug output and are swallowed.
 */
using AzureCloud.API.Models;
using System;

namespace AzureCloud.API.Extensions
{
    public static class JsonSerializerExtensions
    {
        public static void HandleErrors(this BaseModel model, byte[] data)
        {
            if (model == null) { return; }

            try
            {
                var stringData = System.Text.Encoding.Default.GetString(data);
                model.EventLogData = stringData;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Failed to deserialize audit_logs content.");
                System.Diagnostics.Debug.Indent();
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                System.Diagnostics.Debug.Unindent();
            }
        }
    }
}
