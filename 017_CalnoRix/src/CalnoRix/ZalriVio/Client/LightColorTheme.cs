/*
 * Supplies the light theme's colors and images for painting performance counters. Fixed properties
 * hand out single resource entries, and the Get methods pick one by a counter's severity level,
 * its CounterName text, a gray-scale flag or a selection flag. Every value is read from the static
 * LightColorThemeResources tables, and the class holds no fields of its own. GetSeverityColor,
 * GetSeverityIcon, GetTextColor and getScoringCounterBackgroundColor all test the gray-scale flag
 * first, so in gray-scale mode their result does not depend on the counter. Scoring counters get
 * their own background colors and per-category icons, keyed by the exact counter name.
 */
#region Namespaces

using System.Drawing;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Performance;
using static CalnoRix.ZalriVio.Client.StaticResources.LightColorThemeResources;

#endregion

namespace CalnoRix.ZalriVio.Client
{
    #region LightColorTheme

    /// <summary>
    /// Implements IColorTheme for the light look; with no fields, the same inputs map to the same
    /// resource lookup on every call.
    /// </summary>
    public class LightColorTheme : IColorTheme
    {
        #region Constructors

        /// <summary>
        /// Needs no setup, because each value is looked up in the static resources only when a
        /// member is called.
        /// </summary>
        public LightColorTheme()
        {
            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The fixed properties below each return one resource entry and take no counter, for
        /// callers that need a color or icon without a severity lookup.
        /// </summary>
        public Color CounterDefaultBackgroundColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.CounterDefaultBackgroundColor; }
        }

        public Color DisconnectedColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.DisconnectedColor; }
        }

        public Color GrayScaleSeverityColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.SeverityColor.GrayScaleColor; }
        }

        public Color GrayScaleTextColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.SeverityColor.GrayScaleColor; }
        }

        public Color GreenTextColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.TextColor.Green; }
        }

        public Color GrrenSeverityColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.SeverityColor.Green; }
        }

        public Color BorderColor
        {
            get { return StaticResources.LightColorThemeResources.Colors.BorderColor; }
        }

        public Image SeverityIconGray
        {
            get { return StaticResources.LightColorThemeResources.SeverityIcons.Severity_Gray; }
        }

        public Image SeverityIconGreen
        {
            get { return StaticResources.LightColorThemeResources.SeverityIcons.Severity_Green; }
        }

        /// <summary>
        /// Picks a counter background by priority, with selection first and then color mode. For
        /// example, isSelected true with grayScale true still returns the selection color.
        /// isSelected false with grayScale false returns the default counter background, and
        /// isSelected false with grayScale true returns the disconnected color, so gray-scale
        /// counters share the disconnected look.
        /// </summary>
        public Color GetCounterBKG(bool grayScale, bool isSelected)
        {
            if (isSelected)
            {
                return StaticResources.LightColorThemeResources.Colors.SelectionBackgroundColor;
            }

            if (!grayScale)
            {
                return StaticResources.LightColorThemeResources.Colors.CounterDefaultBackgroundColor;
            }

            return StaticResources.LightColorThemeResources.Colors.DisconnectedColor;
        }

        /// <summary>
        /// Background for scoring counters. Gray-scale mode returns the gray entry without reading
        /// the counter, so counter may be null only in that mode. Otherwise Normal, Warning and
        /// Error map to green, yellow and red, and any other level, None included, falls to the
        /// same gray entry.
        /// </summary>
        public Color getScoringCounterBackgroundColor(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
            {
                return StaticResources.LightColorThemeResources.Colors.ScoringBackgroundColor.GrayScaleColor;
            }

            switch (counter.SeverityLevel)
            {
                case eSeverityLevel.Normal:
                {
                    return Colors.ScoringBackgroundColor.Green;
                }
                case eSeverityLevel.Warning:
                {
                    return Colors.ScoringBackgroundColor.Yellow;
                }
                case eSeverityLevel.Error:
                {
                    return Colors.ScoringBackgroundColor.Red;
                }
                default:
                {
                    return Colors.ScoringBackgroundColor.GrayScaleColor;
                }
            }
        }

        /// <summary>
        /// Chooses an icon first by CounterName, which must equal one of seven fixed score names
        /// exactly, since a string switch is case-sensitive, and then by severity. A counter at
        /// None gets its category's gray icon. An unknown name, or a severity outside the four
        /// handled levels, reaches the null return, so callers must cope with a missing icon.
        /// </summary>
        public Image GetScoringIcon(PerfCounter counter, bool grayScale)
        {
            switch (counter.CounterName)
            {
                case "CPUScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.CPU_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.CPU_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.CPU_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.CPU_Gray;
                        }
                    }

                    // Reached only when the severity is none of the four handled levels; it leaves
                    // the outer switch and ends in the null return.
                    break;
                }
                case "DiskScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.Disk_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.Disk_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.Disk_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.Disk_Gray;
                        }
                    }
                    break;
                }
                case "NetworkScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.Network_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.Network_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.Network_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.Network_Gray;
                        }
                    }
                    break;
                }
                case "RAMScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.RAM_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.RAM_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.RAM_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.RAM_Gray;
                        }
                    }
                    break;
                }
                case "ResourceConsumptionScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.ResourceScore_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.ResourceScore_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.ResourceScore_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.ResourceScore_Gray;
                        }
                    }
                    break;
                }
                case "UXScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.UX_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.UX_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.UX_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.UX_Gray;
                        }
                    }
                    break;
                }
                case "ClientDeviceScore":
                {
                    switch (counter.SeverityLevel)
                    {
                        case eSeverityLevel.Normal:
                        {
                            return ScoringColumnsIcons.ClientMetrics_Green;
                        }
                        case eSeverityLevel.Warning:
                        {
                            return ScoringColumnsIcons.ClientMetrics_Yellow;
                        }
                        case eSeverityLevel.Error:
                        {
                            return ScoringColumnsIcons.ClientMetrics_Red;
                        }
                        case eSeverityLevel.None:
                        {
                            return ScoringColumnsIcons.ClientMetrics_Gray;
                        }
                    }
                    break;
                }
            }

            // Returned for an unrecognized CounterName or an unhandled severity level.
            return null;
        }

        /// <summary>
        /// The gray-scale flag wins over severity. Otherwise None is shown like Normal in green,
        /// Warning in yellow, Error in red, and any unlisted level also in green. For example, a
        /// counter at None in color mode gets the green severity color, while
        /// getScoringCounterBackgroundColor gives the same counter its gray background.
        /// </summary>
        public Color GetSeverityColor(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
            {
                return StaticResources.LightColorThemeResources.Colors.SeverityColor.GrayScaleColor;
            }

            switch (counter.SeverityLevel)
            {
                case eSeverityLevel.None:
                case eSeverityLevel.Normal:
                {
                    return Colors.SeverityColor.Green;
                }
                case eSeverityLevel.Warning:
                {
                    return Colors.SeverityColor.Yellow;
                }
                case eSeverityLevel.Error:
                {
                    return Colors.SeverityColor.Red;
                }
                default:
                {
                    return StaticResources.LightColorThemeResources.Colors.SeverityColor.Green;
                }
            }
        }

        /// <summary>
        /// Same mapping as GetSeverityColor, but for icons. Gray-scale mode returns Severity_Gray;
        /// None, Normal and any unlisted level share Severity_Green; Warning and Error get the
        /// yellow and red icons.
        /// </summary>
        public Image GetSeverityIcon(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
            {
                return SeverityIcons.Severity_Gray;
            }

            switch (counter.SeverityLevel)
            {
                case eSeverityLevel.None:
                case eSeverityLevel.Normal:
                {
                    return SeverityIcons.Severity_Green;
                }
                case eSeverityLevel.Warning:
                {
                    return SeverityIcons.Severity_Yellow;
                }
                case eSeverityLevel.Error:
                {
                    return SeverityIcons.Severity_Red;
                }
                default:
                {
                    return SeverityIcons.Severity_Green;
                }
            }
        }

        /// <summary>
        /// Follows the same rule using the text table. Its gray entry is used in gray-scale mode;
        /// otherwise None, Normal and unlisted levels get green, Warning gets yellow and Error gets
        /// red.
        /// </summary>
        public Color GetTextColor(PerfCounter counter, bool grayScale)
        {
            if (grayScale)
            {
                return StaticResources.LightColorThemeResources.Colors.TextColor.GrayScaleColor;
            }

            switch (counter.SeverityLevel)
            {
                case eSeverityLevel.None:
                case eSeverityLevel.Normal:
                {
                    return Colors.TextColor.Green;
                }
                case eSeverityLevel.Warning:
                {
                    return Colors.TextColor.Yellow;
                }
                case eSeverityLevel.Error:
                {
                    return Colors.TextColor.Red;
                }
                default:
                {
                    return Colors.TextColor.Green;
                }
            }
        }

        /// <summary>
        /// Returns false on every call, so this theme never asks for a focus cue.
        /// </summary>
        public bool ShouldPaintFocusCue()
        {
            return false;
        }

        /// <summary>
        /// Returns false for both values of isSeverityNone, so this theme asks for no graph
        /// whatever the counter's severity.
        /// </summary>
        public bool ShouldPaintGraph(bool isSeverityNone)
        {
            return false;
        }

        #endregion
    }
    #endregion
}
