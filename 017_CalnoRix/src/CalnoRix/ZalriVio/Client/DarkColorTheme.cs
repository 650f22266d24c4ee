/*
 * Supplies the dark theme's colors and icons for painting performance counters, reading every
 * value from StaticResources.DarkColorThemeResources. Each lookup method checks the grayScale flag
 * first and, when it is set, returns the gray or disconnected resource without looking at the
 * counter. Otherwise GetSeverityColor and GetSeverityIcon map a counter's severity level to the
 * green, yellow or red resource. GetScoringIcon also keys on the counter's name to pick a
 * per-category icon. GetTextColor and getScoringCounterBackgroundColor only delegate to
 * GetSeverityColor and GetCounterBKG, so a change to either of those also changes what the
 * delegating methods return.
 */
using CalnoRix.ZalriVio.Performance;
using System.Drawing;

namespace CalnoRix.ZalriVio.Client
{
    public class DarkColorTheme : IColorTheme
    {
        public DarkColorTheme() { }


        #region prop

        public Color CounterDefaultBackgroundColor
        {
            get { return StaticResources.DarkColorThemeResources.Colors.CounterDefaultBackgroundColor; }
        }

        public Color DisconnectedColor
        {
            get { return StaticResources.DarkColorThemeResources.Colors.DisconnectedColor; }
        }

        public Color GrayScaleSeverityColor
        {
            get { return StaticResources.DarkColorThemeResources.Colors.SeverityColor.GrayScaleColor; }
        }

        /// <summary>
        /// Returns the same resource as GrayScaleSeverityColor, so gray text and gray severity
        /// marks use one color.
        /// </summary>
        public Color GrayScaleTextColor
        {
            get { return StaticResources.DarkColorThemeResources.Colors.SeverityColor.GrayScaleColor; }
        }

        /// <summary>
        /// Shares the green severity resource with GrrenSeverityColor below.
        /// </summary>
        public Color GreenTextColor
        {

            get { return StaticResources.DarkColorThemeResources.Colors.SeverityColor.Green; }
        }

        public Color GrrenSeverityColor
        {
            get { return StaticResources.DarkColorThemeResources.Colors.SeverityColor.Green; }
        }

        public Color BorderColor
        {

            get { return StaticResources.DarkColorThemeResources.Colors.BorderColor; }
        }

        public Image SeverityIconGray
        {

            get { return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Gray; }
        }
        public Image SeverityIconGreen
        {

            get { return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Green; }
        }
        #endregion



        /// <summary>
        /// With grayScale set, the background is the disconnected color, so a grayed counter looks
        /// like one from a disconnected source. Otherwise the default counter background is
        /// returned; isSelected does not change either result.
        /// </summary>
        public Color GetCounterBKG(bool grayScale, bool isSelected)
        {
            if (grayScale)
                return StaticResources.DarkColorThemeResources.Colors.DisconnectedColor;
            return StaticResources.DarkColorThemeResources.Colors.CounterDefaultBackgroundColor;
        }

        /// <summary>
        /// The counter argument does not affect the result, and selection is passed as false, so
        /// the scoring background depends only on grayScale.
        /// </summary>
        public Color getScoringCounterBackgroundColor(PerfCounter counter, bool grayScale)
        {
            return GetCounterBKG(grayScale, false);
        }

        /// <summary>
        /// Returns null for any counter name not listed in the switch. Names are matched exactly,
        /// including case, so "cpuscore" gets no icon.
        /// </summary>
        public Image GetScoringIcon(PerfCounter counter, bool grayScale)
        {
            // This check comes before the name switch, so a grayed counter gets the gray icon even
            // when its name would otherwise yield null.
            if (grayScale)
                return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Gray;

            switch (counter.CounterName)
            {
                case "CPUScore":
                    // Only Normal, Warning and Error have icons here; None or any other level
                    // breaks out and yields null, unlike GetSeverityIcon.
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.CPU_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.CPU_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.CPU_Red;
                    }
                    // The break leaves the outer switch, so the method reaches the final return
                    // null.
                    break;
                case "DiskScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Disk_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Disk_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Disk_Red;
                    }
                    break;
                case "NetworkScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Network_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Network_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.Network_Red;
                    }
                    break;
                case "RAMScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.RAM_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.RAM_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.RAM_Red;
                    }
                    break;
                case "ResourceConsumptionScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ResourceScore_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ResourceScore_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ResourceScore_Red;
                    }
                    break;
                case "UXScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.UX_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.UX_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.UX_Red;
                    }
                    break;
                case "ClientDeviceScore":
                    switch (counter.SeverityLevel)
                    {
                        case CalnoRix.Common.eSeverityLevel.Normal:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ClientMetrics_Green;
                        case CalnoRix.Common.eSeverityLevel.Warning:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ClientMetrics_Yellow;
                        case CalnoRix.Common.eSeverityLevel.Error:
                            return StaticResources.DarkColorThemeResources.ScoringColumnsIcons.ClientMetrics_Red;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// None is drawn like Normal, so a counter without data looks healthy.
        /// </summary>
        public Color GetSeverityColor(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
                return StaticResources.DarkColorThemeResources.Colors.SeverityColor.GrayScaleColor;
            switch (counter.SeverityLevel)
            {
                case CalnoRix.Common.eSeverityLevel.None:
                case CalnoRix.Common.eSeverityLevel.Normal:
                    return StaticResources.DarkColorThemeResources.Colors.SeverityColor.Green;
                case CalnoRix.Common.eSeverityLevel.Warning:
                    return StaticResources.DarkColorThemeResources.Colors.SeverityColor.Yellow;
                case CalnoRix.Common.eSeverityLevel.Error:
                    return StaticResources.DarkColorThemeResources.Colors.SeverityColor.Red;
                // Any level outside the four listed yields the library's Color.Lime rather than a
                // theme resource.
                default:
                    return Color.Lime;
            }
        }

        /// <summary>
        /// Uses the same level mapping as GetSeverityColor but returns icons, and the gray check
        /// again comes first.
        /// </summary>
        public Image GetSeverityIcon(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
                return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Gray;
            switch (counter.SeverityLevel)
            {
                case CalnoRix.Common.eSeverityLevel.None:
                case CalnoRix.Common.eSeverityLevel.Normal:
                    return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Green;
                case CalnoRix.Common.eSeverityLevel.Warning:
                    return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Yellow;
                case CalnoRix.Common.eSeverityLevel.Error:
                    return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Red;
                // Unlisted levels fall back to the green icon, matching the None and Normal
                // case.
                default:
                    return StaticResources.DarkColorThemeResources.SeverityIcons.Severity_Green;
            }
        }

        /// <summary>
        /// Text is drawn in the severity color; for example, a Warning counter's text uses the
        /// Yellow severity resource, and any grayed counter uses the gray one.
        /// </summary>
        public Color GetTextColor(PerfCounter counter, bool grayScale)
        {
            return GetSeverityColor(counter, grayScale);
        }


        /// <summary>
        /// The dark theme always asks for the focus cue to be painted.
        /// </summary>
        public bool ShouldPaintFocusCue()
        {
            return true;
        }

        /// <summary>
        /// The graph is painted only when the severity is None; for example,
        /// ShouldPaintGraph(false) returns false.
        /// </summary>
        public bool ShouldPaintGraph(bool isSeverityNone)
        {
            return isSeverityNone;
        }

    }
}
