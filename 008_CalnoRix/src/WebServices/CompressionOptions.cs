using System;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Which SOAP message bodies are compressed (when beyond the envelope's size boundary).
    /// </summary>
    [Flags]
    public enum CompressionOptions : ushort
    {
        None = 0,
        RequestCompressed = 1,
        ResponseCompressed = 2
    }
}
