// Stands in for the style objects of the DotNetBar control library (ElementStyle, ItemStyle and
// their colour values): they keep what the screens set; the stand-in controls draw with plain
// Windows Forms and read back only the colours and fonts that map onto it.
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    /// <summary>A colour given either directly or as a part of the colour scheme.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;
        public eColorSchemePart ColorSchemePart { get; set; }
        public int Alpha { get; set; } = 255;
    }

    /// <summary>The style of a control's background, border and text.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ElementStyle : Component
    {
        public string Name { get; set; } = "";
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
        public eCornerType CornerTypeBottomLeft { get; set; }
        public eCornerType CornerTypeBottomRight { get; set; }
        public int CornerDiameter { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public int BackColorGradientAngle { get; set; }
        public eStyleBackgroundImage BackgroundImagePosition { get; set; }
        public Image BackgroundImage { get; set; }
        public Color BorderColor { get; set; } = Color.Empty;
        public Color BorderColor2 { get; set; } = Color.Empty;
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eStyleBorderType Border { get; set; }
        public int BorderWidth { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public Color TextColor { get; set; } = Color.Empty;
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public eStyleTextTrimming TextTrimming { get; set; }
        public Font Font { get; set; }
        public int Padding { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingBottom { get; set; }
        public int MarginTop { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int MarginBottom { get; set; }
    }

    /// <summary>The style of a panel (PanelEx, tab panels, titles).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ItemStyle
    {
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; } = eBorderSide.Left | eBorderSide.Right | eBorderSide.Top | eBorderSide.Bottom;
        public int BorderWidth { get; set; } = 1;
        public int GradientAngle { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; }
        public int CornerDiameter { get; set; }
        public eCornerType CornerType { get; set; }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
        public Image BackgroundImage { get; set; }
        public Font Font { get; set; }
        public eStyleTextTrimming TextTrimming { get; set; }
        public bool WordWrap { get; set; }
        public int MarginLeft { get; set; }
    }
}
