// Stands in for the colour tables of the DotNetBar control library's super tabs (namespace
// DevComponents.DotNetBar.Rendering): they keep the colours the screens give.
using System.Drawing;

namespace DevComponents.DotNetBar.Rendering
{
    public enum eOffice2007ColorScheme { Blue, Black, Silver, VistaGlass }

    public class SuperTabLinearGradientColorTable
    {
        public SuperTabLinearGradientColorTable() { }
        public SuperTabLinearGradientColorTable(Color color) { Colors = new[] { color }; }
        public SuperTabLinearGradientColorTable(Color start, Color end) { Colors = new[] { start, end }; }
        public Color[] Colors { get; set; }
        public float[] Positions { get; set; }
        public int GradientAngle { get; set; }
    }

    public class SuperTabItemStateColorTable
    {
        public SuperTabLinearGradientColorTable Background { get; set; } = new SuperTabLinearGradientColorTable();
        public Color InnerBorder { get; set; }
        public Color OuterBorder { get; set; }
        public Color Text { get; set; }
        public Color CloseMarker { get; set; }
    }

    public class SuperTabColorStates
    {
        public SuperTabItemStateColorTable Normal { get; set; } = new SuperTabItemStateColorTable();
        public SuperTabItemStateColorTable Selected { get; set; } = new SuperTabItemStateColorTable();
        public SuperTabItemStateColorTable MouseOver { get; set; } = new SuperTabItemStateColorTable();
        public SuperTabItemStateColorTable SelectedMouseOver { get; set; } = new SuperTabItemStateColorTable();
    }

    public class SuperTabItemColorTable
    {
        public SuperTabColorStates Default { get; set; } = new SuperTabColorStates();
        public SuperTabColorStates Left { get; set; } = new SuperTabColorStates();
    }

    public class SuperTabControlBoxStateColorTable
    {
        public Color Background { get; set; }
        public Color Border { get; set; }
    }

    public class SuperTabColorTable
    {
        public SuperTabLinearGradientColorTable Background { get; set; } = new SuperTabLinearGradientColorTable();
        public SuperTabControlBoxStateColorTable ControlBoxDefault { get; set; } = new SuperTabControlBoxStateColorTable();
        public Color InnerBorder { get; set; }
        public Color OuterBorder { get; set; }
    }
}
