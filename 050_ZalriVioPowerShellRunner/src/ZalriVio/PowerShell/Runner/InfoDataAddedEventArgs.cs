using System;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// One line a script wrote to its host; Prefix names the stream, as "WARNING: ".
    /// </summary>
    public class InfoDataAddedEventArgs : EventArgs
    {
        public string Prefix { get; set; }

        public string Message { get; set; }
    }
}
