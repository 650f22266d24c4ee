using System;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    /// <summary>
    /// A change of the best-practice configuration: what was done, and the ids of the checklist,
    /// record and GARVIDEX template it concerns (those that apply).
    /// </summary>
    public class BPConfigurationUpdateEventArgs : EventArgs
    {
        public BPConfigurationUpdateType UpdateType { get; set; }

        public string CLId { get; set; }

        public string RecordId { get; set; }

        public string GARVIDEXId { get; set; }
    }
}
