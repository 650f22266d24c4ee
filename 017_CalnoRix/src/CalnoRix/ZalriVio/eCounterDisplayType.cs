namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// How a counter cell is drawn: as text, as a graph of its history, or as a bar.
    /// </summary>
    public enum eCounterDisplayType
    {
        Text,
        Graph,
        LineGraph,
        Bar,
        MeterBar,
        bar_horizontal_simple,
        eCounterDisplayStatus,
        Percentage
    }
}
