// Stands in for the extender components of the DotNetBar control library (StyleManagerAmbient,
// StyleManager, SuperTooltip, BalloonTip): they keep, per control, what the screens set; SuperTooltip shows
// its text through a Windows Forms ToolTip. ToastNotification shows a message over a control for a while.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Turns the ambient style of a control on or off (StyleManagerAmbient).</summary>
    [ProvideProperty("EnableAmbientSettings", typeof(Control))]
    public class StyleManagerAmbient : Component, IExtenderProvider
    {
        private readonly Dictionary<Control, eAmbientSettings> _settings = new Dictionary<Control, eAmbientSettings>();

        public StyleManagerAmbient() { }
        public StyleManagerAmbient(IContainer container) { container?.Add(this); }

        public bool CanExtend(object extendee) => extendee is Control;

        public eAmbientSettings GetEnableAmbientSettings(Control control)
        {
            eAmbientSettings value;
            return _settings.TryGetValue(control, out value) ? value : eAmbientSettings.None;
        }

        public void SetEnableAmbientSettings(Control control, eAmbientSettings value) => _settings[control] = value;
    }

    /// <summary>The application's style (StyleManager).</summary>
    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public eStyle ManagerStyle { get; set; }
        public Color ManagerColorTint { get; set; }
    }

    public enum eStyle { Office2007Blue, Metro, VisualStudio2012Light, Office2010Blue }

    /// <summary>What a super tooltip shows for a control.</summary>
    public class SuperTooltipInfo
    {
        public SuperTooltipInfo() { }

        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText;
            FooterText = footerText;
            BodyText = bodyText;
            BodyImage = bodyImage;
            FooterImage = footerImage;
            Color = color;
        }

        /// <summary>A tooltip that shows its header and footer even when they are empty, at a given size.</summary>
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color,
            bool headerVisible, bool footerVisible, Size customSize)
            : this(headerText, footerText, bodyText, bodyImage, footerImage, color)
        {
            HeaderVisible = headerVisible;
            FooterVisible = footerVisible;
            CustomSize = customSize;
        }

        public string HeaderText { get; set; } = "";
        /// <summary>Whether the header shows when it is empty.</summary>
        public bool HeaderVisible { get; set; }
        /// <summary>Whether the footer shows when it is empty.</summary>
        public bool FooterVisible { get; set; }
        /// <summary>The size of the tooltip; empty for a size that fits its text.</summary>
        public Size CustomSize { get; set; }
        public string FooterText { get; set; } = "";
        public string BodyText { get; set; } = "";
        public Image BodyImage { get; set; }
        public Image FooterImage { get; set; }
        public eTooltipColor Color { get; set; }
    }

    /// <summary>Short messages shown over a control (ToastNotification), each a label that goes away after its time.</summary>
    public static class ToastNotification
    {
        /// <summary>Shows a message (with an image) over a control for timeoutInterval milliseconds, at the given place, with a glow of the given colour.</summary>
        public static void Show(Control parent, string message, Image image, int timeoutInterval, eToastGlowColor glowColor, eToastPosition position)
        {
            if (parent == null || parent.IsDisposed) return;
            Label toast = new Label
            {
                AutoSize = false,
                Text = message ?? "",
                Image = image,
                ImageAlign = ContentAlignment.MiddleLeft,
                TextAlign = ContentAlignment.MiddleRight,
                Padding = new Padding(image == null ? 10 : image.Width + 14, 8, 10, 8),
                BackColor = Color.FromArgb(48, 48, 48),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
            };
            if (glowColor == eToastGlowColor.Red) toast.BackColor = Color.FromArgb(128, 24, 24);
            toast.Size = toast.PreferredSize;
            parent.Controls.Add(toast);
            if (position == eToastPosition.BottomCenter)
                toast.Location = new Point(Math.Max(0, (parent.ClientSize.Width - toast.Width) / 2), Math.Max(0, parent.ClientSize.Height - toast.Height - 12));
            toast.BringToFront();
            Timer timer = new Timer { Interval = Math.Max(1, timeoutInterval) };
            timer.Tick += (s, e) => { timer.Dispose(); toast.Dispose(); };
            timer.Start();
        }
    }

    /// <summary>Balloon tips beside controls (BalloonTip); the screens only create one.</summary>
    public class BalloonTip : Component { }

    /// <summary>Tooltips with a header and a body (SuperTooltip), shown through ToolTip.</summary>
    [ProvideProperty("SuperTooltip", typeof(Control))]
    public class SuperTooltip : Component, IExtenderProvider
    {
        private readonly Dictionary<Control, SuperTooltipInfo> _infos = new Dictionary<Control, SuperTooltipInfo>();
        private readonly ToolTip _toolTip = new ToolTip();
        private Control _shownFor;

        public SuperTooltip() { }
        public SuperTooltip(IContainer container) { container?.Add(this); }

        public string LicenseKey { get; set; }
        public bool AntiAlias { get; set; }
        public bool ShowTooltipForFocusedControl { get; set; }
        public SuperTooltipInfo DefaultTooltipSettings { get; set; }
        public bool IsTooltipVisible => _shownFor != null;

        public bool Enabled
        {
            get { return _toolTip.Active; }
            set { _toolTip.Active = value; }
        }

        public bool CanExtend(object extendee) => extendee is Control;

        public SuperTooltipInfo GetSuperTooltip(Control control)
        {
            SuperTooltipInfo info;
            return _infos.TryGetValue(control, out info) ? info : null;
        }

        public void SetSuperTooltip(Control control, SuperTooltipInfo info)
        {
            if (info == null) { _infos.Remove(control); _toolTip.SetToolTip(control, null); return; }
            _infos[control] = info;
            _toolTip.SetToolTip(control, TextOf(info));
        }

        public void ShowTooltip(object control)
        {
            Control c = control as Control;
            SuperTooltipInfo info = c == null ? null : GetSuperTooltip(c);
            if (info == null) return;
            _shownFor = c;
            _toolTip.Show(TextOf(info), c, 0, c.Height);
        }

        /// <summary>Shows a control's tooltip at a point of the screen.</summary>
        public void ShowTooltip(object control, Point screenLocation)
        {
            Control c = control as Control;
            SuperTooltipInfo info = c == null ? null : GetSuperTooltip(c);
            if (info == null) return;
            _shownFor = c;
            Point at = c.PointToClient(screenLocation);
            _toolTip.Show(TextOf(info), c, at.X, at.Y);
        }

        public void HideTooltip()
        {
            if (_shownFor != null) _toolTip.Hide(_shownFor);
            _shownFor = null;
        }

        private static string TextOf(SuperTooltipInfo info) =>
            string.IsNullOrEmpty(info.HeaderText) ? info.BodyText : info.HeaderText + Environment.NewLine + info.BodyText;

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
