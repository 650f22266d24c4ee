/*
 * Defines a color theme's fixed colors and icons, and counter-based lookups for icons, text,
 * background and severity. Most of these lookups take a grayScale flag. The ColorTheme enum has
 * Dark as 0, its default, and Light as 1.
 */
namespace CalnoRix.ZalriVio.Client
{
    using paCommon.Core;
    using CalnoRix.ZalriVio.Performance;
    using System.Drawing;

    public interface IColorTheme
    {
        Color DisconnectedColor { get; }
        Color CounterDefaultBackgroundColor { get; }
        Color GrayScaleTextColor { get; }
        Color GrayScaleSeverityColor { get; }
        Color GreenTextColor { get; }
        Color GrrenSeverityColor { get; }
        Color BorderColor { get; }
        Image SeverityIconGray { get; }
        Image SeverityIconGreen { get; }

        Image GetScoringIcon(PerfCounter counter, bool grayScale);
        Color getScoringCounterBackgroundColor(PerfCounter counter, bool grayScale);
        Color GetTextColor(PerfCounter counter, bool grayScale);
        /// <summary>
        /// Takes only the grayScale and selection flags, not a counter.
        /// </summary>
        Color GetCounterBKG(bool grayScale, bool isSelected);
        Color GetSeverityColor(PerfCounter counter, bool grayScale);
        Image GetSeverityIcon(PerfCounter counter, bool grayScale);
        /// <summary>
        /// Whether a graph is painted depends on whether the severity is none.
        /// </summary>
        bool ShouldPaintGraph(bool isSeverityNone);
        bool ShouldPaintFocusCue();
    }

    public enum ColorTheme
    {
        Dark = 0,
        Light = 1
    }
}
