/*
 * Gathers the client's theme assets into static lookup classes: a dark set and a light set, each
 * with a preview bitmap, per-metric scoring icons, severity icons and nested color tables, plus
 * theme-independent bitmaps and string constants for a theme setting's path and key names. Bitmaps
 * are read from ClientResources into private static fields when each nested class is initialized,
 * and read-only properties hand out those same objects. Colors are rebuilt on every call. The two
 * themes are not mirror images: the light set has gray icons and extra color groups the dark set
 * lacks.
 */
using System;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client
{
    public class StaticResources
    {
        #region Logic
        /// <summary>
        /// These are static readonly rather than const, so callers in other assemblies read the
        /// value at run time instead of compiling in a copy. The doubled backslashes are C#
        /// escapes, leaving single backslashes between the four path segments.
        /// </summary>
        public static readonly string ColorThemeRegPath = "Software\\CalnoRix\\ZalriVio\\Console";
        /// <summary>
        /// These two names are separate entries under that path. Nothing in this file reads or
        /// writes them, so their meaning is set by whichever code uses them.
        /// </summary>
        public static readonly string LightColorKeyName = "LightColorScheme";
        public static readonly string ColorThemeKeyName = "SelectedTheme";

        #region DarkColorThemeResources

        /// <summary>
        /// Dark-theme assets are grouped as nested classes with only static members. Each nested
        /// class is its own type and fills its static fields on its own initialization, so reading
        /// PreviewImage need not load the scoring or severity bitmaps.
        /// </summary>
        public class DarkColorThemeResources
        {
            #region Common Resources

            /// <summary>
            /// This field is set from ClientResources when the type's static initializers run, at
            /// or before the first access to one of its static fields. An exception thrown there
            /// surfaces as TypeInitializationException and leaves the type unusable for the rest of
            /// the process.
            /// </summary>
            private static System.Drawing.Bitmap previewImage = ClientResources.DarkTheme;

            /// <summary>
            /// The getter returns the one Bitmap held in the field, not a copy, so all callers
            /// share it. Disposing it or drawing onto it affects every later reader, because
            /// nothing in this file replaces the field.
            /// </summary>
            public static System.Drawing.Bitmap PreviewImage { get => previewImage; }

            #region ScoringColumnsIcons            

            /// <summary>
            /// Covers seven metrics (CPU, disk, network, RAM, resource score, UX, client metrics),
            /// each with green, yellow and red variants, for 21 bitmaps. Unlike the light set,
            /// there is no gray variant here.
            /// </summary>
            public class ScoringColumnsIcons
            {
                private static System.Drawing.Bitmap cpuGreen = ClientResources.CPU_Green_s;
                private static System.Drawing.Bitmap cpuYellow = ClientResources.CPU_Yellow_s;
                private static System.Drawing.Bitmap cpuRed = ClientResources.CPU_Red_s;
                private static System.Drawing.Bitmap diskGreen = ClientResources.Disk_Green_s;
                private static System.Drawing.Bitmap diskYellow = ClientResources.Disk_Yellow_s;
                private static System.Drawing.Bitmap diskRed = ClientResources.Disk_Red_s;
                private static System.Drawing.Bitmap networkGreen = ClientResources.Network_Green_s;
                private static System.Drawing.Bitmap networkYellow = ClientResources.Network_Yellow_s;
                private static System.Drawing.Bitmap networkRed = ClientResources.Network_Red_s;
                private static System.Drawing.Bitmap ramGreen = ClientResources.RAM_Green_s;
                private static System.Drawing.Bitmap ramYellow = ClientResources.RAM_Yellow_s;
                private static System.Drawing.Bitmap ramRed = ClientResources.RAM_Red_s;
                private static System.Drawing.Bitmap resourceScoreGreen = ClientResources.ResourceScore_Green_s;
                private static System.Drawing.Bitmap resourceScoreYellow = ClientResources.ResourceScore_Yellow_s;
                private static System.Drawing.Bitmap resourceScoreRed = ClientResources.ResourceScore_Red_s;
                private static System.Drawing.Bitmap uxGreen = ClientResources.UX_Green_s;
                private static System.Drawing.Bitmap uxYellow = ClientResources.UX_Yellow_s;
                private static System.Drawing.Bitmap uxRed = ClientResources.UX_Red_s;
                private static System.Drawing.Bitmap clientMetricsGreen = ClientResources.ClientMetrics_Green_s;
                private static System.Drawing.Bitmap clientMetricsYellow = ClientResources.ClientMetrics_Yellow_s;
                private static System.Drawing.Bitmap clientMetricsRed = ClientResources.ClientMetrics_Red_s;

                /// <summary>
                /// Every getter below is a read-only wrapper over its private field, so adding a
                /// metric or a level needs both a field and a property.
                /// </summary>
                public static System.Drawing.Bitmap CPU_Green { get => cpuGreen; }
                public static System.Drawing.Bitmap CPU_Yellow { get => cpuYellow; }
                public static System.Drawing.Bitmap CPU_Red { get => cpuRed; }
                public static System.Drawing.Bitmap Disk_Green { get => diskGreen; }
                public static System.Drawing.Bitmap Disk_Yellow { get => diskYellow; }
                public static System.Drawing.Bitmap Disk_Red { get => diskRed; }
                public static System.Drawing.Bitmap Network_Green { get => networkGreen; }
                public static System.Drawing.Bitmap Network_Yellow { get => networkYellow; }
                public static System.Drawing.Bitmap Network_Red { get => networkRed; }
                public static System.Drawing.Bitmap RAM_Green { get => ramGreen; }
                public static System.Drawing.Bitmap RAM_Yellow { get => ramYellow; }
                public static System.Drawing.Bitmap RAM_Red { get => ramRed; }
                public static System.Drawing.Bitmap ResourceScore_Green { get => resourceScoreGreen; }
                public static System.Drawing.Bitmap ResourceScore_Yellow { get => resourceScoreYellow; }
                public static System.Drawing.Bitmap ResourceScore_Red { get => resourceScoreRed; }
                public static System.Drawing.Bitmap UX_Green { get => uxGreen; }
                public static System.Drawing.Bitmap UX_Yellow { get => uxYellow; }
                public static System.Drawing.Bitmap UX_Red { get => uxRed; }
                public static System.Drawing.Bitmap ClientMetrics_Green { get => clientMetricsGreen; }
                public static System.Drawing.Bitmap ClientMetrics_Yellow { get => clientMetricsYellow; }
                public static System.Drawing.Bitmap ClientMetrics_Red { get => clientMetricsRed; }
            }

            #endregion

            #region SeverityIcons            

            /// <summary>
            /// Four severity levels: gray, plus the green, yellow and red used by the scoring
            /// icons. The member names match the light set, so either class can be chosen by theme.
            /// </summary>
            public class SeverityIcons
            {
                private static System.Drawing.Bitmap severityGray = ClientResources.cross_10_10_gray;
                /// <summary>
                /// Green is paired with the unsuffixed cross bitmap, while the other levels use
                /// color-suffixed ones; keep that pairing if the resource names change.
                /// </summary>
                private static System.Drawing.Bitmap severityGreen = ClientResources.cross_10_10;
                private static System.Drawing.Bitmap severityYellow = ClientResources.cross_10_10_yellow;
                private static System.Drawing.Bitmap severityRed = ClientResources.cross_10_10_red;

                public static System.Drawing.Bitmap Severity_Gray { get => severityGray; }
                public static System.Drawing.Bitmap Severity_Green { get => severityGreen; }
                public static System.Drawing.Bitmap Severity_Yellow { get => severityYellow; }
                public static System.Drawing.Bitmap Severity_Red { get => severityRed; }
            }

            #endregion

            #region Colors           
            /// <summary>
            /// Expression-bodied getters build each Color on every call. System.Drawing.Color is a
            /// struct, so each caller gets its own value and nothing here is cached or shared.
            /// </summary>
            public class Colors
            {
                /// <summary>
                /// FromArgb with three arguments takes red, green and blue and sets alpha to 255;
                /// for example, BorderColor below yields A=255, R=31, G=143, B=219.
                /// </summary>
                public static System.Drawing.Color DisconnectedColor { get => System.Drawing.Color.FromArgb(252, 252, 252); }
                public static System.Drawing.Color CounterDefaultBackgroundColor { get => System.Drawing.Color.Black; }
                public static System.Drawing.Color BorderColor { get => System.Drawing.Color.FromArgb(31, 143, 219); }

                #region SeverityColor

                /// <summary>
                /// Colors for each severity level, using the same level names as SeverityIcons. In
                /// this theme they are the named colors Black, Lime, Orange and Red.
                /// </summary>
                public class SeverityColor
                {
                    public static System.Drawing.Color GrayScaleColor { get => System.Drawing.Color.Black; }
                    public static System.Drawing.Color Green { get => System.Drawing.Color.Lime; }
                    public static System.Drawing.Color Yellow { get => System.Drawing.Color.Orange; }
                    public static System.Drawing.Color Red { get => System.Drawing.Color.Red; }
                }
                
                #endregion
            }
            #endregion
            #endregion
        }
        #endregion

        #region LightColorThemeResources

        /// <summary>
        /// This is the light-theme counterpart of the dark set, with the same PreviewImage,
        /// ScoringColumnsIcons, SeverityIcons and Colors members. It adds gray scoring icons,
        /// SelectionBackgroundColor, DisconnectedMetaDataColor, and the ScoringBackgroundColor and
        /// TextColor groups. Code that reads any of these extras has no dark equivalent to fall
        /// back on.
        /// </summary>
        public class LightColorThemeResources
        {
            #region Common Resources

            private static System.Drawing.Bitmap previewImage = ClientResources.LightTheme;

            public static System.Drawing.Bitmap PreviewImage { get => previewImage; }

            #region ScoringColumnsIcons            

            /// <summary>
            /// The same seven metrics as the dark set, each with green, yellow, red and gray
            /// variants, for 28 bitmaps in all.
            /// </summary>
            public class ScoringColumnsIcons
            {
                private static System.Drawing.Bitmap cpuGreen = ClientResources.CPU_Green_s_light;
                private static System.Drawing.Bitmap cpuYellow = ClientResources.CPU_Yellow_s_light;
                private static System.Drawing.Bitmap cpuRed = ClientResources.CPU_Red_s_light;
                /// <summary>
                /// Gray variants use the resource name without a color word, e.g. CPU_s_light for
                /// CPU_Gray; the same rule holds for every metric below.
                /// </summary>
                private static System.Drawing.Bitmap cpuGray = ClientResources.CPU_s_light;
                private static System.Drawing.Bitmap diskGreen = ClientResources.Disk_Green_s_light;
                private static System.Drawing.Bitmap diskYellow = ClientResources.Disk_Yellow_s_light;
                private static System.Drawing.Bitmap diskRed = ClientResources.Disk_Red_s_light;
                private static System.Drawing.Bitmap diskGray = ClientResources.Disk_s_light;
                private static System.Drawing.Bitmap networkGreen = ClientResources.Network_Green_s_light;
                private static System.Drawing.Bitmap networkYellow = ClientResources.Network_Yellow_s_light;
                private static System.Drawing.Bitmap networkRed = ClientResources.Network_Red_s_light;
                private static System.Drawing.Bitmap networkGray = ClientResources.Network_s_light;
                private static System.Drawing.Bitmap ramGreen = ClientResources.RAM_Green_s_light;
                private static System.Drawing.Bitmap ramYellow = ClientResources.RAM_Yellow_s_light;
                private static System.Drawing.Bitmap ramRed = ClientResources.RAM_Red_s_light;
                private static System.Drawing.Bitmap ramGray = ClientResources.RAM_s_light;
                private static System.Drawing.Bitmap resourceScoreGreen = ClientResources.ResourceScore_Green_s_light;
                private static System.Drawing.Bitmap resourceScoreYellow = ClientResources.ResourceScore_Yellow_s_light;
                private static System.Drawing.Bitmap resourceScoreRed = ClientResources.ResourceScore_Red_s_light;
                private static System.Drawing.Bitmap resourceScoreGray = ClientResources.ResourceScore_s_light;
                private static System.Drawing.Bitmap uxGreen = ClientResources.UX_Green_s_light;
                private static System.Drawing.Bitmap uxYellow = ClientResources.UX_Yellow_s_light;
                private static System.Drawing.Bitmap uxRed = ClientResources.UX_Red_s_light;
                private static System.Drawing.Bitmap uxGray = ClientResources.UX_s_light;
                private static System.Drawing.Bitmap clientMetricsGreen = ClientResources.ClientMetrics_Green_s_light;
                private static System.Drawing.Bitmap clientMetricsYellow = ClientResources.ClientMetrics_Yellow_s_light;
                private static System.Drawing.Bitmap clientMetricsRed = ClientResources.ClientMetrics_Red_s_light;
                private static System.Drawing.Bitmap clientMetricsGray = ClientResources.ClientMetrics_s_light;

                public static System.Drawing.Bitmap CPU_Green { get => cpuGreen; }
                public static System.Drawing.Bitmap CPU_Yellow { get => cpuYellow; }
                public static System.Drawing.Bitmap CPU_Red { get => cpuRed; }
                public static System.Drawing.Bitmap CPU_Gray { get => cpuGray; }
                public static System.Drawing.Bitmap Disk_Green { get => diskGreen; }
                public static System.Drawing.Bitmap Disk_Yellow { get => diskYellow; }
                public static System.Drawing.Bitmap Disk_Red { get => diskRed; }
                public static System.Drawing.Bitmap Disk_Gray { get => diskGray; }
                public static System.Drawing.Bitmap Network_Green { get => networkGreen; }
                public static System.Drawing.Bitmap Network_Yellow { get => networkYellow; }
                public static System.Drawing.Bitmap Network_Red { get => networkRed; }
                public static System.Drawing.Bitmap Network_Gray { get => networkGray; }
                public static System.Drawing.Bitmap RAM_Green { get => ramGreen; }
                public static System.Drawing.Bitmap RAM_Yellow { get => ramYellow; }
                public static System.Drawing.Bitmap RAM_Red { get => ramRed; }
                public static System.Drawing.Bitmap RAM_Gray { get => ramGray; }
                public static System.Drawing.Bitmap ResourceScore_Green { get => resourceScoreGreen; }
                public static System.Drawing.Bitmap ResourceScore_Yellow { get => resourceScoreYellow; }
                public static System.Drawing.Bitmap ResourceScore_Red { get => resourceScoreRed; }
                public static System.Drawing.Bitmap ResourceScore_Gray { get => resourceScoreGray; }
                public static System.Drawing.Bitmap UX_Green { get => uxGreen; }
                public static System.Drawing.Bitmap UX_Yellow { get => uxYellow; }
                public static System.Drawing.Bitmap UX_Red { get => uxRed; }
                public static System.Drawing.Bitmap UX_Gray { get => uxGray; }
                public static System.Drawing.Bitmap ClientMetrics_Green { get => clientMetricsGreen; }
                public static System.Drawing.Bitmap ClientMetrics_Yellow { get => clientMetricsYellow; }
                public static System.Drawing.Bitmap ClientMetrics_Red { get => clientMetricsRed; }
                public static System.Drawing.Bitmap ClientMetrics_Gray { get => clientMetricsGray; }
            }

            #endregion

            #region SeverityIcons            

            public class SeverityIcons
            {
                /// <summary>
                /// The same four levels as the dark SeverityIcons, each taken from the
                /// _light-suffixed resource with the same base name.
                /// </summary>
                private static System.Drawing.Bitmap severityGray = ClientResources.cross_10_10_gray_light;
                private static System.Drawing.Bitmap severityGreen = ClientResources.cross_10_10_light;
                private static System.Drawing.Bitmap severityYellow = ClientResources.cross_10_10_yellow_light;
                private static System.Drawing.Bitmap severityRed = ClientResources.cross_10_10_red_light;

                public static System.Drawing.Bitmap Severity_Gray { get => severityGray; }
                public static System.Drawing.Bitmap Severity_Green { get => severityGreen; }
                public static System.Drawing.Bitmap Severity_Yellow { get => severityYellow; }
                public static System.Drawing.Bitmap Severity_Red { get => severityRed; }
            }

            #endregion

            #region Colors           
            /// <summary>
            /// The shared members keep the dark set's names so theme code can swap classes.
            /// DisconnectedColor, CounterDefaultBackgroundColor and BorderColor exist in both
            /// themes with different values.
            /// </summary>
            public class Colors
            {
                /// <summary>
                /// This differs slightly from the dark value: (250, 250, 250) here against (252,
                /// 252, 252) there.
                /// </summary>
                public static System.Drawing.Color DisconnectedColor { get => System.Drawing.Color.FromArgb(250, 250, 250); }
                public static System.Drawing.Color SelectionBackgroundColor { get => System.Drawing.Color.FromArgb(205, 233, 238); }
                public static System.Drawing.Color CounterDefaultBackgroundColor { get => System.Drawing.Color.White; }
                public static System.Drawing.Color DisconnectedMetaDataColor { get => System.Drawing.Color.FromArgb(243, 243, 243); }
                public static System.Drawing.Color BorderColor { get => System.Drawing.Color.FromArgb(27, 58, 86); }

                #region SeverityColor

                public class SeverityColor
                {
                    public static System.Drawing.Color GrayScaleColor { get => System.Drawing.Color.FromArgb(87, 113, 137); }
                    public static System.Drawing.Color Green { get => System.Drawing.Color.FromArgb(0, 121, 63); }
                    public static System.Drawing.Color Yellow { get => System.Drawing.Color.FromArgb(215, 120, 0); }
                    public static System.Drawing.Color Red { get => System.Drawing.Color.FromArgb(195, 0, 0); }
                }

                #endregion

                #region ScoringBackgroundColor
                /// <summary>
                /// Background fill for each scoring level. GrayScaleColor is White, the same as
                /// CounterDefaultBackgroundColor above, so a gray-level background matches the
                /// default counter background.
                /// </summary>
                public class ScoringBackgroundColor
                {
                    public static System.Drawing.Color GrayScaleColor { get => System.Drawing.Color.White; }
                    public static System.Drawing.Color Green { get => System.Drawing.Color.FromArgb(213, 240, 227); }
                    public static System.Drawing.Color Yellow { get => System.Drawing.Color.FromArgb(255, 237, 204); }
                    public static System.Drawing.Color Red { get => System.Drawing.Color.FromArgb(251, 228, 228); }
                }
                #endregion

                #region TextColor

                /// <summary>
                /// Foreground for each level. GrayScaleColor equals SeverityColor.GrayScaleColor
                /// (87, 113, 137), while green, yellow and red are slightly different shades from
                /// their SeverityColor namesakes; e.g. Green is (0, 100, 45) here against (0, 121,
                /// 63) there.
                /// </summary>
                public class TextColor
                {
                    public static System.Drawing.Color GrayScaleColor { get => System.Drawing.Color.FromArgb(87, 113, 137); }
                    public static System.Drawing.Color Green { get => System.Drawing.Color.FromArgb(0, 100, 45); }
                    public static System.Drawing.Color Yellow { get => System.Drawing.Color.FromArgb(200, 110, 0); }
                    public static System.Drawing.Color Red { get => System.Drawing.Color.FromArgb(220, 0, 0); }
                }
                
                #endregion
            }
            #endregion
            #endregion
        }
        #endregion

        #region CommonResources
        /// <summary>
        /// These bitmaps do not vary by theme and are cached and shared the same way as the theme
        /// sets' bitmaps.
        /// </summary>
        public class CommonResources
        {
            private static System.Drawing.Bitmap virtualExpertFocus = ClientResources.VirtualExpertFocus;
            private static System.Drawing.Bitmap virtualExpertPopup = ClientResources.VirtualExpertPopup;

            public static System.Drawing.Bitmap VirtualExpertFocus { get => virtualExpertFocus; }
            public static System.Drawing.Bitmap VirtualExpertPopup { get => virtualExpertPopup; }
        }

        #endregion
        #endregion
    }
}
