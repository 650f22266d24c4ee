/*
 * Builds the summary text shown after trigger export or import. Export compares the triggers
 * present in the porting data with how many were selected. Import compares the loaded counts with
 * the imported counts and, outside common configuration manager mode, adds a warning when template
 * or schedule counts differ.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.IncidentTriggers.TriggersPorting
{
    public static class TriggersPortingUtils
    {
        /// <summary>
        /// With 3 of 5 triggers the result is "3 out of 5 triggers exported."; an empty list gives
        /// the zero message.
        /// </summary>
        public static TriggersPortingResult GetTriggersExportResult(TriggersPortingData portingData, int selectedTriggersCount)
        {
            return new TriggersPortingResult
            {
                Info = portingData.Triggers.Any() ?
                $"{portingData.Triggers.Count} out of {selectedTriggersCount} triggers exported." :
                "0 triggers exported"
            };
        }

        public static TriggersPortingResult GetTriggersImportResult(bool isCommonConfigurationManagerMode, TriggersPortingInfo loadedData, TriggersPortingInfo importData)
        {
            return new TriggersPortingResult
            {
                Info = importData.TriggersCount != 0 ?
                $"{importData.TriggersCount} out of {loadedData.TriggersCount} triggers imported." : "0 triggers imported",
                Warning = isCommonConfigurationManagerMode ? string.Empty : GetWarningMessage(loadedData, importData)
            };
        }

        private static string GetWarningMessage(TriggersPortingInfo loadedData, TriggersPortingInfo importData)
        {
            var isLoadedTemplatesSameCount = importData.TemplatesCount == loadedData.TemplatesCount;
            var isLoadedSchedulesSameCount = importData.SchedulesCount == loadedData.SchedulesCount;
            // Any count mismatch is read as skipped definitions. The both-mismatch case is checked
            // first so the single-mismatch messages cannot hide it.
            if (!isLoadedTemplatesSameCount && !isLoadedSchedulesSameCount)
                return "Warning: cannot import template and schedule definitions as name is not unique. statements ignored";
            if (!isLoadedTemplatesSameCount)
                return "Warning: cannot import template definition as name is not unique. statement ignored";
            if (!isLoadedSchedulesSameCount)
                return "Warning: cannot import schedule definition as name is not unique. statement ignored";
            return string.Empty;
        }
    }
}
