/*
 * Paints one counter cell of a grid with GDI+ and manages the light or dark colour theme that
 * supplies its colours, icons and hatch tones. The static constructor reads the saved theme from
 * the current user's registry (moving a legacy value to the current key first) and builds the
 * shared theme object; every paint helper then asks that object for colours and icons, so it must
 * exist before any painting. PaintCounter is the entry point: it picks a scoring icon view, a text
 * view with a value bar, a sparkline graph view, or plain formatted text. DrawTextWithIcon splits
 * the cell into a text spot and a bar or graph area that the views then fill.
 */
using System;
using System.Drawing.Drawing2D;
using paCommon.Core;
using System.Drawing;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System.Text;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Client
{
    public class CounterRenderer
    {
        #region Fields

        /// <summary>
        /// Used by DrawTextWithIcon as the minimum spare space, in pixels, needed beside or below
        /// the text before a bar or graph area is laid out.
        /// </summary>
        private const float oSeparatorLeft = 15.0f;
        private const float oSeparatorRight = 15.0f;

        /// <summary>
        /// Shared display settings; the Font property below hands out its text font to every
        /// text-drawing path here.
        /// </summary>
        public static readonly CountersDisplaySettings GeneralSettings = CountersDisplaySettings.Default;

        #endregion

        #region Static Constructors

        /// <summary>
        /// Runs before first use of the class, so a theme object always exists when painting
        /// starts. It passes false for saving because LoadSelectedColorThemeFromRegistry has
        /// already written back any migrated value.
        /// </summary>
        static CounterRenderer()
        {
            CreateColorTheme((ColorTheme)LoadSelectedColorThemeFromRegistry(), false);
        }
        #endregion Static Constructors

        #region Properties

        /// <summary>
        /// Backing field paired with _CurrentColorThemeManager; CreateColorTheme compares against
        /// it to skip rebuilding an unchanged theme.
        /// </summary>
        private static ColorTheme _SelectedColorTheme;
        /// <summary>
        /// Currently selected color theme i.e light or dark
        /// </summary>
        public static ColorTheme SelectedColorTheme
        {
            get
            {
                return _SelectedColorTheme;

            }
            set
            {
                _SelectedColorTheme = value;
            }
        }

        /// <summary>
        /// Shared by all static paint helpers; every colour, icon and focus-cue decision is
        /// delegated to this object, so a null value would fail the first paint call.
        /// </summary>
        private static IColorTheme _CurrentColorThemeManager;

        /// <summary>
        /// An instance of a color theme to retirieve colors, icons and fonts from.
        /// </summary>
        public static IColorTheme CurrentColorThemeManager
        {
            get { return _CurrentColorThemeManager; }
            set { _CurrentColorThemeManager = value; }
        }

        #endregion Properties
        #region Methods


        /// <summary>
        /// The early return needs both a built manager and the same theme, so the first call always
        /// builds one. Enum values other than Dark and Light leave the manager as it was but still
        /// record the new SelectedColorTheme. Only when shouldSaveColorTheme is true does the
        /// choice reach the registry.
        /// </summary>
        public static void CreateColorTheme(ColorTheme colorTheme, bool shouldSaveColorTheme=false)
        {
            if (CurrentColorThemeManager != null && colorTheme == SelectedColorTheme) //Color theme is already set. Don't do anything.
            {
                return;
            }
            switch (colorTheme)
            {
                case ColorTheme.Dark:
                    CurrentColorThemeManager = new DarkColorTheme();
                    break;
                case ColorTheme.Light:
                    CurrentColorThemeManager = new LightColorTheme();

                    break;
            }
            SelectedColorTheme = colorTheme;

            if (shouldSaveColorTheme)
            {
                SaveSelectedColorThemeToRegistry((int)colorTheme);
            }
        }

        /// <summary>
        /// Migration is tried first; if a legacy value was found, its converted number is written
        /// under the current key name, so the next start takes the plain read path instead.
        /// </summary>
        static int LoadSelectedColorThemeFromRegistry()
        {
            int colorScheme;
            if (TryMigrateColorThemeRegistryKeys(out colorScheme))
            {
                SaveSelectedColorThemeToRegistry(colorScheme);
            }
            else
            {
                colorScheme = LoadColorThemeFromRegistry();
            }

            return colorScheme;
        }

        /// <summary>
        /// Opens the subkey writable because a found legacy value is deleted after reading. Returns
        /// true whenever the legacy value parses as an integer, even if the enum parse leaves
        /// colorScheme at its default of 1. Any registry exception is swallowed and reported as no
        /// migration.
        /// </summary>
        private static bool TryMigrateColorThemeRegistryKeys(out int colorScheme)
        {
            bool result = false;
            colorScheme = 1;

            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StaticResources.ColorThemeRegPath, true))
                {
                    if (key != null)
                    {
                        // Reading nothing (missing key or value) leaves result false, so the
                        // caller falls back to LoadColorThemeFromRegistry.
                        var lightColorValue = key.GetValue(StaticResources.LightColorKeyName);
                        if (lightColorValue != null)
                        {
                            //Value is exists
                            int lightColor;
                            if (int.TryParse(lightColorValue.ToString(), out lightColor))
                            {
                                result = true;

                                ColorTheme colorValueAsEnum;
                                // For a numeric string Enum.TryParse succeeds and casts the
                                // number, so colorScheme becomes that integer; the preceding int
                                // check means only numeric text gets here.
                                if (Enum.TryParse(lightColorValue.ToString(), out colorValueAsEnum))
                                {
                                    colorScheme = (int) colorValueAsEnum;
                                }
                                // Deleting the legacy value makes this migration happen once;
                                // later starts find nothing and read the current key.
                                key.DeleteValue(StaticResources.LightColorKeyName);
                            }
                        }
                    }
                }
            }
            catch
            {
                
            }
            return result;
        }

        /// <summary>
        /// Read-only counterpart of the migration: returns the stored number when the value exists
        /// and parses, otherwise 1. A missing subkey, missing value, non-numeric text or registry
        /// exception all yield 1.
        /// </summary>
        private static int LoadColorThemeFromRegistry()
        {
            int colorScheme = 1;
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StaticResources.ColorThemeRegPath))
                {
                    if (key != null)
                    {
                        var colorSchemeValue = key.GetValue(StaticResources.ColorThemeKeyName);
                        if (colorSchemeValue != null)
                        {
                            //Value is exists
                            int value;
                            if (int.TryParse(colorSchemeValue.ToString(), out value))
                            {
                                ColorTheme colorValueAsEnum;
                                if (Enum.TryParse(colorSchemeValue.ToString(), out colorValueAsEnum))
                                {
                                    colorScheme = (int)colorValueAsEnum;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return colorScheme;
        }

        /// <summary>
        /// OpenSubKey does not create the subkey, so when it is absent nothing is written;
        /// exceptions are swallowed, leaving the in-memory theme as the only record of the choice.
        /// </summary>
        private static void SaveSelectedColorThemeToRegistry(int colorScheme)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StaticResources.ColorThemeRegPath, true))
                {
                    if (key != null)
                    {
                        key.SetValue(StaticResources.ColorThemeKeyName, colorScheme, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
            catch
            {
            }
        }


        #region internal methods

        public static System.Drawing.Font Font { get { return GeneralSettings.oTextFont; } }

        /// <summary>
        /// A null style falls back to the text view. ScoringCounter instances ignore style
        /// entirely: the theme decides, given whether severity is None, between a graph (with no
        /// focus-cue or menu space reserved) and an icon on a background. Other counters follow
        /// style.DisplayType, and any display type other than Text or Graph ends in plain formatted
        /// text. A null counter is not a ScoringCounter, so it reaches the style branch.
        /// </summary>
        public static void PaintCounter(Graphics g, CounterPaintStyle style, PerfCounter counter, Rectangle rect, bool grayScale, bool isSelected, bool ignoreFocusCue, bool paintMenu, bool hasThreeDots)
        {
            if (style == null)
                style = DefaultCounterPaintStyle;
            if (counter is ScoringCounter)
            {
                if (CurrentColorThemeManager.ShouldPaintGraph((eSeverityLevel)counter.SeverityLevel == eSeverityLevel.None))
                    PaintPerfGraphDataView(g, counter, rect, grayScale, isSelected, ignoreFocusCue, false, false);
                else
                    PaintScoringValueView(g, counter, rect, grayScale);
            }
            else
            {
                if (style.DisplayType == eCounterDisplayType.Text)
                    PaintTextPerfCounterView(g, counter, rect, grayScale, isSelected);
                else if (style.DisplayType == eCounterDisplayType.Graph)
                    PaintPerfGraphDataView(g, counter, rect, grayScale, isSelected, ignoreFocusCue, paintMenu, hasThreeDots);
                else
                    PaintNonPerformanceCounter(g, counter, rect);
            }
        }


        /// <summary>
        /// Always paints a white background and black text, independent of the theme. The
        /// background is filled before the null check, so a null counter still clears the cell.
        /// </summary>
        private static void PaintNonPerformanceCounter(Graphics graphics,PerfCounter counter, Rectangle bounds)
        {
            string text = null;
            using (var backgroundBrush = new SolidBrush(Color.White))
                graphics.FillRectangle(backgroundBrush, bounds);
            if (counter == null)
                return;
            var font = new Font("Microsoft Sans Serif", 9.25f);
            StringFormat format = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center
            };
            // The dictionary indexer throws KeyNotFoundException if the counter's formatter name
            // is not registered.
            text = ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(counter);
            using (var brush = new SolidBrush(Color.Black))
            {
                graphics.DrawString(text, font, brush, bounds, format);
            }
            // Clears any transform left on the Graphics so later drawing in the same paint pass
            // starts from identity.
            graphics.ResetTransform();
        }
        /// <summary>
        /// Converts to float coordinates and hands off to the private RoundedRect, which also
        /// handles the zero-radius and over-large-radius cases.
        /// </summary>
        public static GraphicsPath GetRoundedRect(Rectangle baseRect, float radius, eRectangleCorner corner)
        {
            return RoundedRect(new RectangleF(baseRect.X, baseRect.Y, baseRect.Width, baseRect.Height), radius, corner);
        }

        /// <summary>
        /// Counters without a record or a name get the default text style. Otherwise the schema
        /// field is found by the table name derived from the record's entity type plus the counter
        /// name, and its paint style is read through the descriptor overload.
        /// </summary>
        public static CounterPaintStyle GetCounterPaintStyle(PerfCounter counter)
        {
            var record = counter.Record;
            if (record == null || string.IsNullOrEmpty(counter.CounterName)) //old perf data information, put in default style
                return DefaultCounterPaintStyle;
            return GetCounterPaintStyle(ZalriVioSchemaFactory.Schema.GetField(ZalriVioSchema.EntityTypeToTableName(record.EntityType), counter.CounterName));
        }

        /// <summary> For special columns </summary>
        public static CounterPaintStyle DefaultCounterPaintStyle { get { return new CounterPaintStyle() { DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.CurrentValue, DisplayType = eCounterDisplayType.Text }; } }

        /// <summary>
        /// In addition to the focuscue, it is simultaneously possible to draw the menu as well
        /// </summary>     
        /// <param name="graphics"></param>
        /// <param name="bounds"></param>
        /// <param name="isCounter"></param>
        /// <param name="grayScale"></param>
        public static void PaintFocuseCue(Graphics graphics, Rectangle bounds, bool isCounter, bool grayScale, bool scoringColumn, bool isMenuOpen, Color openMenuColor, eCellMenuPaintStyle cellMenuPaintStyle, bool isGray = true)
        {
            // Order matters: an open menu shows only the triangle, overriding cellMenuPaintStyle;
            // None draws nothing; GreyDots draws dots; any other style draws three lines. The bool
            // flags other than isMenuOpen do not change which branch runs.
            if (isMenuOpen)
            {
                PaintTrigangle(graphics, bounds, openMenuColor);
                return;
            }
            if (cellMenuPaintStyle == eCellMenuPaintStyle.None)
            {
                return;
            }
                
            if (cellMenuPaintStyle == eCellMenuPaintStyle.GreyDots)
            {
                PaintThreeDots(graphics, bounds);
            }
            else
            {
                PaintThreeLines(graphics, bounds, isCounter, grayScale, scoringColumn, cellMenuPaintStyle);
            }
        }

        /// <summary>
        /// Bounds with isGray and hasMenu true and the menu closed give the 9-pixel strip at the
        /// right edge. Dots are 3 pixels wide at strip X + 1.5 and at Y + 6, Y + 10 and Y + 14.
        /// </summary>
        public static void PaintThreeDots(Graphics graphics, Rectangle bounds)
        {
            Rectangle focusCueRectMenu = GetCounterFocuseCueBounds(bounds, true, true);
            Brush grayBrush = Brushes.Gray;
            const float triangleSideLength = 10;
            
            float innerVerticalStartTriangulePoint = focusCueRectMenu.X + 1.5f; //V
            float innerHorizontalStartTriangulePoint = focusCueRectMenu.Y + triangleSideLength-4f; //H
            float ellipseSize = 3;
            for (int count = 0; count < 3; count++)
            {
                graphics.FillEllipse(grayBrush, innerVerticalStartTriangulePoint, innerHorizontalStartTriangulePoint, ellipseSize, ellipseSize);
                innerHorizontalStartTriangulePoint += 4; //move to next dot
            }
        }

        /// <summary>
        /// Draws in the 19-pixel menu strip. Each line runs 8 pixels from strip X + 5.5, with
        /// 2-pixel pens at Y + 8, Y + 11 and Y + 14; BlueLines picks the blue colour, every other
        /// style the light gray.
        /// </summary>
        public static void PaintThreeLines(Graphics graphics, Rectangle bounds, bool isCounter, bool grayScale, bool scoringColumn, eCellMenuPaintStyle paintStyle)
        {
            Rectangle focusCueRectMenu = GetCounterFocuseCueBounds(bounds, false, true);
            const float triangleSideLength = 10;
            float innerVerticalStartTriangulePoint = focusCueRectMenu.X + 5.5f; //V
            float innerHorizontalStartTriangulePoint = focusCueRectMenu.Y + triangleSideLength -2; //H
            Brush grayBrush = Brushes.Gray;
            var useGradiant = paintStyle == eCellMenuPaintStyle.BlueLines;
            
            for (int count = 0; count < 3; count++)
            {
                const float linesLength = 8;
                using (var solidBrush = new SolidBrush(useGradiant ? Color.FromArgb(69, 151, 219) : Color.FromArgb(200, 200, 200)))
                {
                    Pen skinnyPen = new Pen(solidBrush, 2f);
                    graphics.DrawLine(skinnyPen, innerVerticalStartTriangulePoint, innerHorizontalStartTriangulePoint, innerVerticalStartTriangulePoint + linesLength, innerHorizontalStartTriangulePoint);
                }
                innerHorizontalStartTriangulePoint += 3;//move to next line
            }
        }

        /// <summary>
        /// Fills a right-pointing triangle in the 19-pixel menu strip. For strip origin (X, Y) the
        /// corners are (X+5.5, Y+6), (X+5.5, Y+16) and (X+14.9, Y+11): a 10-pixel vertical side
        /// with its tip at mid-height.
        /// </summary>
        public static void PaintTrigangle(Graphics graphics, Rectangle bounds, Color triangleColor)
        {
            Rectangle focusCueRectMenu = GetCounterFocuseCueBounds(bounds, false, true);
            using (var solidBrush = new SolidBrush(triangleColor))
            {
                using (GraphicsPath triangleFilledPath = new GraphicsPath())
                {
                    float startTriangleVertical = focusCueRectMenu.X + 5.5f; //V
                    float startTriangleHorizontal = focusCueRectMenu.Y + 6; //H
                    float triangleWidth = 10;
                    float maxHorizontalTriangleSide = 9.4f;
                    triangleFilledPath.AddLine(startTriangleVertical, startTriangleHorizontal,
                        startTriangleVertical, startTriangleHorizontal + triangleWidth);
                    triangleFilledPath.AddLine(startTriangleVertical, startTriangleHorizontal + triangleWidth,
                        startTriangleVertical + maxHorizontalTriangleSide, startTriangleHorizontal + triangleWidth / 2);
                    triangleFilledPath.AddLine(startTriangleVertical + maxHorizontalTriangleSide, startTriangleHorizontal + triangleWidth / 2,
                        startTriangleVertical, startTriangleHorizontal);
                    graphics.FillPath(solidBrush, triangleFilledPath);
                }
            }
        }


        /// <summary>
        /// For a two column view a focusCue needs to be drawn in the right order
        /// </summary>
        /// <param name="graphics"></param>        
        /// <param name="bounds"></param>
        /// <param name="isCounter"></param>
        /// <param name="grayScale"></param>
        /// <param name="isSelected"></param>   
        /// <param name="scoringColumn"></param>
        ///  <param name="isGray"></param> <param name="hasMenu"></param><param name="menuOpen"></param>
        public static void PaintFocusCueBackground(Graphics graphics, Rectangle bounds, bool isCounter, bool grayScale, bool isSelected, bool scoringColumn, bool isGray, bool hasMenu, bool menuOpen)
        {
            // Fills the same strip the menu glyphs are drawn in, using the counter background
            // colour, so glyphs painted afterwards sit on a clean area. Non-counter cells get
            // nothing, and scoring columns are filled only when the theme allows it.
            Rectangle focusCueRectMenu = GetCounterFocuseCueBounds(bounds, isGray, hasMenu, menuOpen);
            if (isCounter)
            {
                if ((scoringColumn && CurrentColorThemeManager.ShouldPaintFocusCue()) || !scoringColumn)
                {
                    using (SolidBrush focusCueBrush = new SolidBrush(GetCounterBKGColor(grayScale, isSelected)))
                        graphics.FillRectangle(focusCueBrush, focusCueRectMenu);
                }
            }

            
        }

        /// <summary>
        /// Returns a full-height strip on the right side of bounds. Without a menu it is 9 wide;
        /// with a menu it is 19, except that a gray cell with a closed menu keeps 9. Example:
        /// bounds (100, 20, 80, 24) with a menu and not gray gives (161, 20, 19, 24).
        /// </summary>
        public static Rectangle GetCounterFocuseCueBounds(Rectangle bounds, bool isGray = false, bool hasMenu = false, bool isMenuOpen = false)
        {
            int focusCueSize;
            if (hasMenu && isGray)
            {
                focusCueSize = isMenuOpen ? 19 : 9;
            }
            else
            {
                focusCueSize = hasMenu ? 19 : 9;
            }
            return new Rectangle(bounds.Right - focusCueSize, bounds.Y, focusCueSize, bounds.Height);
        }

        #endregion


        #region Internal private helper methods
        /// <summary>
        /// Starts from the current value in "N" format (two decimals with culture group separators,
        /// e.g. 1234.5 becomes "1,234.50" in en-US). Drive space counters add their label in
        /// brackets, DNS address counters replace the text with their ratio, and others add the tag
        /// only when the style asks for it and both the format and the tag are non-empty.
        /// </summary>
        internal static string GetCounterDisplayText(PerfCounter counter, ZalriVioFieldDescriptor fieldDescriptor)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(counter.fCurrentValue.ToString("N"));

            if (counter is DriveSpacePerfCounter)
                sb.AppendFormat(" ({0})", ((DriveSpacePerfCounter)counter).Label);
            else if (counter is DNSAddressesPerfCounter)
            {
                sb.Length = 0;
                sb.Append(((DNSAddressesPerfCounter)counter).Ratio.ToString());
            }
            else
            {
                CounterPaintStyle paintStyle = GetCounterPaintStyle(fieldDescriptor);
                if (paintStyle.AppendTagToDisplay)
                    if (!string.IsNullOrEmpty(paintStyle.TagDisplayFormat))
                        if (!string.IsNullOrEmpty(counter.Tag))
                            sb.AppendFormat(paintStyle.TagDisplayFormat, counter.Tag);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The theme chooses both the background and the icon; with no icon only the background
        /// remains.
        /// </summary>
        private static void PaintScoringValueView(Graphics g, PerfCounter counter, Rectangle bounds, bool grayScale)
        {
            using (SolidBrush backgroundFill = new SolidBrush(GetScoringBackgroundColor(counter, grayScale)))
                g.FillRectangle(backgroundFill, bounds);

            Image icon = GetScoringIcon(counter, grayScale);
            if (icon == null)
                return;

            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF iconBounds = icon.GetBounds(ref unit);
            // The icon is centred on each axis where the cell is larger and pinned to the cell
            // edge where it is not. Example: a 40x20 cell at (0,0) with a 16x16 icon draws at (12,
            // 2). When neither side is larger it is drawn unscaled from the cell's top-left
            // corner.
            if (bounds.Height > iconBounds.Height && bounds.Width > iconBounds.Width)
                g.DrawImage(icon, new Point(bounds.X + (int)(bounds.Width - iconBounds.Width) / 2, bounds.Y + (int)(bounds.Height - iconBounds.Height) / 2));
            else if (bounds.Height > iconBounds.Height)
                g.DrawImage(icon, new Point(bounds.X, bounds.Y + (int)(bounds.Height - iconBounds.Height) / 2));
            else if (bounds.Width > iconBounds.Width)
                g.DrawImage(icon, new Point(bounds.X + (int)(bounds.Width - iconBounds.Width) / 2, bounds.Y));
            else
                g.DrawImageUnscaled(icon, bounds);
        }

        private static Image GetScoringIcon(PerfCounter counter, bool grayScale)
        {
            return CurrentColorThemeManager.GetScoringIcon(counter, grayScale);
        }

        private static Color GetScoringBackgroundColor(PerfCounter counter, bool grayScale)
        {
            return CurrentColorThemeManager.getScoringCounterBackgroundColor(counter, grayScale);
        }

        /// <summary>
        /// Paints the background, the formatted value and, when layout leaves room, a hatched bar
        /// showing currentValue against maxScale in the severity colour.
        /// </summary>
        private static void PaintTextPerfCounterView(Graphics g, PerfCounter counter, Rectangle bounds, bool grayScale, bool isSelected)
        {
            RectangleF iconBounds;
            bool mustVertical;
            string strValues;
            Color severityColor, textColor;
            float maxScale, currentValue;

            using (SolidBrush backgroundFill = new SolidBrush(GetCounterBKGColor(grayScale, isSelected)))
                g.FillRectangle(backgroundFill, bounds);

            if (counter != null)
            {
                strValues = ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(counter);
                severityColor = GetSeverityColor(counter, grayScale);
                maxScale = counter.MaxScale;
                currentValue = counter.fCurrentValue;
                textColor = GetTextColor(counter, grayScale);
            }
            else
            {
                // With no counter the cell shows the NA tag. Gray mode takes the theme's fixed
                // gray colours; otherwise the colours come from PerfCounter.NA. maxScale 0 ensures
                // no value part is drawn.
                strValues = PerfData.NA.Tag;
                if (grayScale)
                {
                    severityColor = CurrentColorThemeManager.GrayScaleSeverityColor;
                    textColor = CurrentColorThemeManager.GrayScaleTextColor;
                }
                else
                {
                    severityColor = GetSeverityColor(PerfCounter.NA, grayScale);
                    textColor = GetTextColor(PerfCounter.NA, grayScale);
                }
                maxScale = 0;
                currentValue = 0;
            }

            // May shorten strValues to the characters that fit, and reports the bar area and
            // whether the bar sits below the text (vertical) or beside it.
            PointF textStart = DrawTextWithIcon(counter, g, bounds, ref strValues, Font, out iconBounds, out mustVertical);
            using (SolidBrush textFill = new SolidBrush(textColor))
                g.DrawString(strValues, Font, textFill, textStart);

            if (iconBounds == RectangleF.Empty)
                return;

            // Rounds the bar height down to a multiple of 4, e.g. 23 becomes 20, so the light
            // hatch pattern ends on a whole repeat.
            float barHeight = iconBounds.Height - iconBounds.Height % 4f;
            float barWidth = iconBounds.Width;
            RectangleF valueBounds = RectangleF.Empty;
            if (mustVertical)
            {
                // The vertical column is half the area's width, shifted a quarter in to centre it.
                // Its filled height is clamped to the full bar, e.g. bar 20, value 150 of 100
                // gives 20.
                float columnWidth = iconBounds.Width * 0.5f;
                float valueHeight = 0;
                if (maxScale > 0)
                    valueHeight = barHeight * Math.Min(currentValue / maxScale, 1f);
                iconBounds = new RectangleF(iconBounds.X + iconBounds.Width * 0.25f, iconBounds.Y, columnWidth, barHeight);
                if (valueHeight > 0)
                    valueBounds = new RectangleF(iconBounds.X, iconBounds.Y + barHeight - valueHeight, columnWidth, valueHeight);
            }
            else
            {
                // Horizontally the value part grows leftwards from the bar's right edge: barWidth
                // 60, value 25, max 100 gives a 15-wide part starting at X + 45.
                float valueWidth = 0;
                if (maxScale > 0)
                    valueWidth = barWidth * currentValue / maxScale;
                if (valueWidth > 0)
                    valueBounds = new RectangleF(iconBounds.X + iconBounds.Width - valueWidth, iconBounds.Y, valueWidth, barHeight);
            }

            HatchStyle hatchStyle = mustVertical ? HatchStyle.LightHorizontal : HatchStyle.LightVertical;
            Color backColor = GetCounterBKGColor(grayScale, isSelected);
            // The empty track uses a tone one third severity colour and two thirds background (see
            // MeanWithTwoShare), so it reads as a faint outline of the bar.
            using (HatchBrush emptyFill = new HatchBrush(hatchStyle, backColor, MeanWithTwoShare(severityColor, backColor)))
            {
                if (mustVertical)
                {
                    // Vertical bars are split into two half columns with a 1-pixel gap; both the
                    // track and the value use the same split.
                    RectangleF[] parts = GetSeparatorBounds(iconBounds, 1f, mustVertical);
                    g.FillRectangle(emptyFill, parts[0]);
                    g.FillRectangle(emptyFill, parts[1]);
                }
                else
                    g.FillRectangle(emptyFill, iconBounds);
            }

            // Nothing more is drawn when there is no value area or when the formatted text is
            // exactly "None".
            if (valueBounds == RectangleF.Empty || "None".Equals(strValues))
                return;

            using (HatchBrush valueFill = new HatchBrush(hatchStyle, backColor, severityColor))
            {
                if (mustVertical)
                {
                    RectangleF[] parts = GetSeparatorBounds(valueBounds, 1f, mustVertical);
                    g.FillRectangle(valueFill, parts[0]);
                    g.FillRectangle(valueFill, parts[1]);
                }
                else
                    g.FillRectangle(valueFill, valueBounds);
            }
        }

        private static Color GetTextColor(PerfCounter counter, bool grayScale)
        {
            return CurrentColorThemeManager.GetTextColor(counter, grayScale);
        }

        private static Color GetCounterBKGColor(bool grayScale, bool isSelected)
        {
            return CurrentColorThemeManager.GetCounterBKG(grayScale, isSelected);
        }

        /// <summary>
        /// Draws the value text and a sparkline over a tiled severity-icon background. For a null
        /// counter it shows the NA tag in the gray or green colour and icon, then stops before the
        /// graph.
        /// </summary>
        private static void PaintPerfGraphDataView(Graphics g, PerfCounter counter, Rectangle bounds, bool grayScale, bool isSelected, bool ignoreFocusCue, bool paintMenu, bool hasThreeDots)
        {
            RectangleF iconBounds;
            bool mustVertical;
            string strValues = counter != null? ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(counter) : PerfData.NA.Tag; 
            Color color = counter != null ? GetTextColor(counter, grayScale) : (grayScale ? CurrentColorThemeManager.GrayScaleTextColor : CurrentColorThemeManager.GreenTextColor);
            Image icon = counter != null ? CurrentColorThemeManager.GetSeverityIcon(counter, grayScale) : (grayScale ? CurrentColorThemeManager.SeverityIconGray : CurrentColorThemeManager.SeverityIconGreen);

            PointF imageStart = DrawTextWithIcon(counter, g, bounds, ref strValues, Font, out iconBounds, out mustVertical);
            if (!ignoreFocusCue)
            {
                // Narrows the graph so it stops short of the focus cue strip: 9 pixels, plus 10
                // more when a menu is painted without three dots, matching the 9- and 19-pixel
                // strips from GetCounterFocuseCueBounds.
                iconBounds.Width = iconBounds.Width - 9f; //3+3 tagsize, var+constant
                if (paintMenu && !hasThreeDots)
                {
                    iconBounds.Width = iconBounds.Width - 10f; //3+3 tagsize, var+constant
                }
            }
            // Translating the texture makes tiling start at the graph's top-left corner, not at
            // the Graphics origin.
            using (TextureBrush imageFill = new TextureBrush(icon, WrapMode.Tile))
            {
                imageFill.TranslateTransform(iconBounds.X, iconBounds.Y);
                g.FillRectangle(imageFill, iconBounds);
            }
            RectangleF backgroundBounds = RectangleF.Empty;
            // Fills the rest of the cell with the background colour: the area under the graph when
            // vertical, or the text side to the left of the graph when horizontal.
            if (mustVertical)
                backgroundBounds = new RectangleF(iconBounds.X, iconBounds.Bottom, bounds.Width, bounds.Height - iconBounds.Height);
            else
                backgroundBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width - iconBounds.Width, bounds.Height);
            using (SolidBrush backgroundFill = new SolidBrush(GetCounterBKGColor(grayScale, isSelected)))
                g.FillRectangle(backgroundFill, backgroundBounds);
            using (SolidBrush textFill = new SolidBrush(color))
                g.DrawString(strValues, Font, textFill, imageStart);

            if (iconBounds == RectangleF.Empty || counter == null)
                return;

            // Moves the origin to the graph area so the counter's points, computed for iconBounds,
            // are drawn relative to it. ResetTransform below clears the whole transform, including
            // anything set before this call.
            g.TranslateTransform(iconBounds.X, iconBounds.Y);
            PointF[] pts = counter.GetGraphPoints(iconBounds);
            if (pts.Length > 0)
            {                    
                // Pulls the last point back to half a pixel inside the right edge so the line is
                // not clipped off the graph.
                if (pts[pts.Length - 1].X > iconBounds.Width - 0.5f)
                    pts[pts.Length - 1].X = iconBounds.Width - 0.5f;
            }

            // draw line
            DrawGraphData(g, pts, counter, iconBounds.Height, grayScale);
            g.ResetTransform();
        }

        /// <summary>
        /// Reads pts[0] and the last point unconditionally, so pts must hold at least one point. It
        /// changes the X values in the array the caller passed in.
        /// </summary>
        private static void DrawGraphData(Graphics g, PointF[] pts, PerfCounter counter, float nHeight, bool grayScale)
        {
            float nLeftAdd = 0;
            // Shifts every point right when the first lies left of the origin, e.g. a first X of
            // -3 moves all points by +3.
            if (pts[0].X < 0)
            {
                nLeftAdd = pts[0].X * -1;
                for (int i = 0; i < pts.Length; i++)
                    pts[i].X = pts[i].X + nLeftAdd;
            }

            // Anti-aliasing is enabled only for this drawing; the caller's smoothing mode is
            // restored at the end.
            var backup = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighQuality;

            using (GraphicsPath graphPath = new GraphicsPath())
            {
                // The outline runs from the bottom-left corner up to the first point, along the
                // data, then down to the bottom under the last point, so closing it encloses the
                // area under the curve.
                graphPath.AddLine(new PointF(0, nHeight), pts[0]);
                using (GraphicsPath innerPath = new GraphicsPath())
                {
                    for (int i = 0; i < pts.Length - 1; i++)
                        innerPath.AddLine(pts[i], pts[i + 1]);

                    // With a single point there are no segments and the inner path stays empty, so
                    // only the bottom-to-point lines form the fill outline.
                    if (innerPath.PointCount > 0)
                        graphPath.AddPath(innerPath, true);
                    graphPath.AddLine(pts[pts.Length - 1], new PointF(pts[pts.Length - 1].X, nHeight));
                    graphPath.CloseFigure();

                    Color severityColor = GetSeverityColor(counter, grayScale);
                    // Fills the area in the severity colour at half opacity (alpha 128), then
                    // strokes only the data line at full colour; the vertical edges and baseline
                    // are not stroked.
                    using (SolidBrush graphFillBrush = new SolidBrush(Color.FromArgb(128, severityColor.R, severityColor.G, severityColor.B)))
                        g.FillPath(graphFillBrush, graphPath);
                    using (Pen linePen = new Pen(GetSeverityColor(counter, grayScale), 1))
                        g.DrawPath(linePen, innerPath);
                }
            }
            g.SmoothingMode = backup;
        }

        private static Color GetSeverityColor(PerfCounter counter, bool grayScale)
        {
            return CurrentColorThemeManager.GetSeverityColor(counter, grayScale);
        }

        private static Image GetSeverityIcon(PerfCounter counter, bool grayScale)
        {
            return CurrentColorThemeManager.GetSeverityIcon(counter, grayScale);
        }

        /// <summary>
        /// Weights the second colour twice as much as the first: red (255,0,0) with white
        /// (255,255,255) gives (255,170,170). Integer division rounds down, and the result is fully
        /// opaque.
        /// </summary>
        private static Color MeanWithTwoShare(Color c1, Color c2)
        {
            int r = (c1.R + 2 * c2.R) / 3;
            int g = (c1.G + 2 * c2.G) / 3;
            int b = (c1.B + 2 * c2.B) / 3;
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Cuts a rectangle into two equal halves separated by a gap of thickness. With vertical
        /// true the width is split: width 9, thickness 1 gives two 4-wide parts at X and X + 5;
        /// otherwise the height is split the same way.
        /// </summary>
        private static RectangleF[] GetSeparatorBounds(RectangleF layout, float thickness, bool vertical)
        {
            RectangleF[] result = new RectangleF[2];
            if (vertical)
            {
                float width = (layout.Width - thickness) / 2.0f;
                result[0] = new RectangleF(layout.X, layout.Y, width, layout.Height);
                result[1] = new RectangleF(layout.X + width + thickness, layout.Y, width, layout.Height);
            }
            else
            {
                float height = (layout.Height - thickness) / 2.0f;
                result[0] = new RectangleF(layout.X, layout.Y, layout.Width, height);
                result[1] = new RectangleF(layout.X, layout.Y + height + thickness, layout.Width, height);
            }
            return result;

        }

        /// <summary>
        /// Draws the text message next to the severity icon and adjusts the size of the text and icon layout to fit.
        /// </summary>
        private static PointF DrawTextWithIcon(PerfCounter counter, Graphics graphics, Rectangle layout, ref string message, Font font, out RectangleF iconLayout, out bool mustVertical)
        {
            // Starts with no graph area; callers treat RectangleF.Empty as meaning no bar or graph
            // should be drawn.
            iconLayout = RectangleF.Empty;
            mustVertical = true;
            var size = graphics.MeasureString(message, font);
            // Text wider than the cell is measured again with no wrapping against the cell size,
            // and the caller's message is cut to the characters that fit.
            if (size.Width > layout.Width)
            {
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;
                int charsFittedToWidth, charsForHeight;
                size = graphics.MeasureString(message, font, layout.Size, format, out charsFittedToWidth, out charsForHeight);
                message = message.Substring(0, charsFittedToWidth);
            }

            // Vertical means the space left below the text is more than 15 pixels; the graph then
            // takes the top and the text sits underneath.
            mustVertical = (layout.Height - size.Height) > oSeparatorLeft;
            float width, height;
            if (mustVertical)
            {
                // Example: a 80x40 cell with 30x13 text is vertical (27 > 15), so the text starts
                // at X + 25, Y + 24 and the graph area is 80 wide and 21 high.
                width = (layout.Width - size.Width) / 2;
                height = layout.Height - size.Height - 3;
                iconLayout = new RectangleF(layout.X, layout.Y, layout.Width, height - 3);
            }
            else
                if (counter != null)
                {
                    // Horizontal with a counter: when at least 15 pixels are spare, the text
                    // column is the text width or 51 pixels, whichever is larger, and the graph
                    // takes the rest on the right. Example: width 120, text 40 wide gives a graph
                    // from X + 51, 69 wide, with the text centred 5.5 pixels in.
                    if ((layout.Width - size.Width) >= oSeparatorLeft)
                    {
                        float iconWidth = (size.Width > 51) ? size.Width : 51;
                        iconLayout = new RectangleF(layout.X + iconWidth, layout.Y, layout.Width - iconWidth, layout.Height);
                    }
                    // When the spare width is under 15, iconLayout is still Empty (width 0), so
                    // the text is centred across the whole cell.
                    var textSize = new RectangleF(layout.X, layout.Y, layout.Width - iconLayout.Width, layout.Height);
                    width = (textSize.Width - size.Width) / 2;
                    height = (textSize.Height - size.Height) / 2;
                }
                else
                {
                    // With no counter and too little room, only the text origin is returned;
                    // otherwise the text sits 3 pixels from the left and the bar area begins 3
                    // pixels after it.
                    if ((layout.Width - size.Width) < oSeparatorLeft)
                        return new PointF(layout.X, layout.Y);
                    width = 3 ;
                    height = (layout.Height - size.Height + 3) / 2;
                    iconLayout = new RectangleF(layout.X + width + size.Width + 3, layout.Y, layout.Width - size.Width - 3, layout.Height);
                }
            return new PointF(layout.X + width, layout.Y + height);
        }

        #endregion

        #region Rounded Corner
        /// <summary>
        /// Convenience overload that rounds all four corners.
        /// </summary>
        private static GraphicsPath RoundedRect(Rectangle baseRect, float radius)
        {
            return RoundedRect(
                new RectangleF(
                    baseRect.X,
                    baseRect.Y,
                    baseRect.Width,
                    baseRect.Height
                    ),
                    radius,
                    eRectangleCorner.All
                    );
        }

        /// <summary>
        /// A zero or negative radius, or no corners selected, returns a plain rectangle. A radius
        /// of at least half the shorter side cannot fit two arcs per side, so the shape becomes a
        /// capsule or ellipse.
        /// </summary>
        private static GraphicsPath RoundedRect(RectangleF baseRect, float radius, eRectangleCorner corner)
        {
            if (radius <= 0.0F || corner == eRectangleCorner.None) //just rectangle
            {
                GraphicsPath mPath = new GraphicsPath();
                mPath.AddRectangle(baseRect);
                mPath.CloseFigure();
                return mPath;
            }

            if (radius >= (Math.Min(baseRect.Width, baseRect.Height) / 2.0)) //full circle
            {
                return CreateEllipse(baseRect);
            }

            //it has at least one corner that needs to be rounder
            float nDiameter = radius * 2;
            SizeF sizeF = new SizeF(nDiameter, nDiameter);
            RectangleF arc = new RectangleF(baseRect.Location, sizeF);
            GraphicsPath path = new GraphicsPath();

            // Top left arc. 
            if ((corner & eRectangleCorner.UpLeft) != 0)
                path.AddArc(arc, 180, 90);
            else
                path.AddLine(baseRect.X, baseRect.Y, baseRect.X + nDiameter, baseRect.Y);

            // Top right arc. 
            arc.X = baseRect.Right - nDiameter;
            if ((corner & eRectangleCorner.UpRight) != 0)
                path.AddArc(arc, 270, 90);
            else
                path.AddLine(baseRect.Right, baseRect.Y, baseRect.X + baseRect.Width, baseRect.Y + nDiameter);

            // Bottom right arc. 
            arc.Y = baseRect.Bottom - nDiameter;
            if ((corner & eRectangleCorner.DownRight) != 0)
                path.AddArc(arc, 0, 90);
            else
                path.AddLine(baseRect.Right, baseRect.Y + baseRect.Height, baseRect.Right - nDiameter, baseRect.Y + baseRect.Height);

            // Bottom left arc
            arc.X = baseRect.Left;
            if ((corner & eRectangleCorner.DownLeft) != 0)
                path.AddArc(arc, 90, 90);
            else
                path.AddLine(baseRect.X, baseRect.Y + baseRect.Height, baseRect.X, baseRect.Bottom - nDiameter);


            path.CloseFigure();
            return path;

        }

        /// <summary>
        /// Wider shapes get left and right half circles with the height as diameter; taller shapes
        /// get top and bottom half circles with the width as diameter; squares become a circle.
        /// Example: 60x20 gives arcs of diameter 20 boxed at X and X + 40.
        /// </summary>
        private static GraphicsPath CreateEllipse(RectangleF baseRect)
        {
            float nDiameter;
            RectangleF arc;
            GraphicsPath path = new GraphicsPath();
            try
            {
                if (baseRect.Width > baseRect.Height)
                {
                    // Turn the shape into a capsule.
                    nDiameter = baseRect.Height;
                    SizeF sizeF = new SizeF(nDiameter, nDiameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 90, 180);
                    arc.X = baseRect.Right - nDiameter;
                    path.AddArc(arc, 270, 180);
                }
                else if (baseRect.Width < baseRect.Height)
                {
                    // turn the shape to capsule 
                    nDiameter = baseRect.Width;
                    SizeF sizeF = new SizeF(nDiameter, nDiameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 180, 180);
                    arc.Y = baseRect.Bottom - nDiameter;
                    path.AddArc(arc, 0, 180);
                }
                else
                {
                    //if image is square
                    path.AddEllipse(baseRect);
                }
            }
            catch
            {
                // If adding the arcs throws, the path falls back to a plain ellipse over the same
                // rectangle; the finally block closes the figure either way.
                path.AddEllipse(baseRect);
            }
            finally
            {
                path.CloseFigure();
            }
            return path;
        }
        #endregion
        #region PaintStyle

        /// <summary>
        /// Reads the "CounterDescriptor" setting of the field. A null field, a setting that is not
        /// a CounterDescriptor, or a descriptor with no paint style all fall back to
        /// DefaultCounterPaintStyle, so callers never receive null.
        /// </summary>
        private static CounterPaintStyle GetCounterPaintStyle(ZalriVioFieldDescriptor fieldDescriptor)
        {
            CounterPaintStyle result = null;

            if (fieldDescriptor != null)
            {
                CounterDescriptor descriptor = fieldDescriptor.Settings["CounterDescriptor"] as CounterDescriptor;
                if (descriptor != null)
                    result = descriptor.PaintStyle;
            }

            return (result == null ? DefaultCounterPaintStyle : result);
        }

        #endregion

        #endregion Methods
    }
}
