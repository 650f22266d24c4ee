/*
 * Carries an info line and an optional warning line for a trigger export or import, and joins them
 * into one text.
 */
using System.Text;

namespace paConsole.UI.IncidentTriggers.TriggersPorting
{
    public class TriggersPortingResult
    {
        private string _info;
        private string _warning;

        public TriggersPortingResult()
        {
        }

        public string Info { get => _info; set => _info = value; }

        public string Warning { get => _warning; set => _warning = value; }

        /// <summary>
        /// Null or blank parts are skipped, so an empty result returns an empty string; each kept
        /// part ends with a newline.
        /// </summary>
        public string GetInfo()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Info))
                sb.AppendLine(Info);
            if (!string.IsNullOrWhiteSpace(Warning))
                sb.AppendLine(Warning);

            return sb.ToString();
        }
    }
}
