// Stands in for the enumerations of the DotNetBar control library (DevComponents.DotNetBar2.dll)
// that the console's screens set; only the values they name.
using System;

namespace DevComponents.DotNetBar
{
    public enum eAmbientSettings { None, Disable }
    public enum eBackgroundImagePosition { Stretch, Center, Tile }
    public enum eBarType { Toolbar, StatusBar }
    [Flags]
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8 }
    public enum eBorderType { None, SingleLine, Etched, RaisedInner }
    public enum eButtonColor { Flat, BlueOrb, BlueWithBackground, Magenta, MagentaWithBackground, Office2007WithBackground, Orange, OrangeWithBackground }
    public enum eButtonStyle { Default, ImageAndText }
    public enum eButtonTextAlignment { Center, Left }
    public enum eCheckBoxStyle { CheckBox, RadioButton }
    public enum eCircularProgressType { Line, Dot, Donut, Pie, Spoke }
    public enum eCollapseDirection { LeftToRight, RightToLeft, TopToBottom, BottomToTop }
    public enum eColorSchemePart { None, BarBackground, BarBackground2, BarDockedBackground, BarDockedBorder, BarText, ItemBorder, ItemText, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eCornerType { Inherit, Square, Rounded }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document, Center }
    public enum eDotNetBarStyle { OfficeXP, Office2007, Office2010, OfficeMobile2014, Metro, Windows7, VS2005, VS2012, Flat, StyleManagerControlled }
    public enum eEventSource { Code, Mouse, Keyboard }
    public enum eGrabHandleStyle { None, Caption, ResizeHandle }
    public enum eHotTrackingStyle { Default, Color, Image, Underline }
    public enum eImagePosition { Left, Right, Top }
    public enum eLayoutType { Toolbar, DockContainer }
    public enum eMenuVisibility { VisibleAlways, VisibleIfRecentlyUsed }
    public enum eOrientation { Horizontal, Vertical }
    public enum ePopupSide { Default, Right, Top }
    public enum eShortcut { None, CtrlA, CtrlC, CtrlV, CtrlX, CtrlY, CtrlZ, Del, F1, F2, Ins }
    public enum eSliderLabelPosition { Left, Right }
    public enum eStyleBackgroundImage { Stretch, Tile }
    public enum eStyleBorderType { None, Solid }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eStyleTextTrimming { None, EllipsisWord }
    public enum eSuperTabStyle { Office2007, Office2010BackstageBlue }
    public enum eSuperTabLayoutType { SingleLineFit }
    public enum eToastGlowColor { Red }
    public enum eToastPosition { BottomCenter }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox }
    public enum eTabStripAlignment { Top, Left }
    public enum eTooltipColor { System, Lemon, Red, White }
    public enum eWatermarkBehavior { HideOnFocus, HideNonEmpty }
}
