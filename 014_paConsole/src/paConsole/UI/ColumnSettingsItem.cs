using System;
using System.ComponentModel;
using CalnoRix.ZalriVio;

namespace paConsole.UI
{
    public class ColumnSettingsItem
    {
        [Browsable(false)]
        public string TableName { get; set; }

        [Browsable(false)]
        public string ColumnName { get; set; }

        [Browsable(false)]
        public int Index { get; set; }

        public string Title { get; set; }

        public bool Visible { get; set; }

        [Browsable(false)]
        public int DisplayIndex { get; set; }

        [Browsable(false)]
        public CounterConfig CounterConfig { get; set; }

        [Browsable(false)]
        public CounterConfig NewCounterConfig { get; set; }

        /// <summary>
        /// Copies the pending configuration into the current one through SetValues, and only when
        /// both are set; otherwise it does nothing.
        /// </summary>
        public void ApplyChanges()
        {
            if (CounterConfig != null && NewCounterConfig != null)
            {
                CounterConfig.SetValues(NewCounterConfig);
            }
        }
    }
}
