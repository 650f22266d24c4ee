/*
 * Extender component that lets the designer tag each control with a login style name. Once
 * initialization ends at run time, it paints those controls with the matching font and color from
 * its LoginStyle. Both Set methods write to one dictionary keyed by the control object, so the
 * later call for the same control wins, and an empty or null name removes the tag. Styles are
 * applied only from ISupportInitialize.EndInit, so tags must be set between BeginInit and EndInit,
 * as the designer code does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using log4net;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// These attributes expose the Get/Set pairs below as LoginKeyControl and LoginKeyComponent
    /// properties in the designer.
    /// </summary>
    [ProvideProperty("LoginKeyControl", typeof(System.Windows.Forms.Control))]
    [ProvideProperty("LoginKeyComponent", typeof(System.ComponentModel.Component))]
    public class LoginStyleManager : Component, IExtenderProvider, ISupportInitialize
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared by both extender properties; keys are the tagged objects, and values are
        /// LoginStyle dictionary keys.
        /// </summary>
        private Dictionary<object, string> controlStyleKeys = new Dictionary<object, string>();
        private LoginStyle style = new LoginStyle();
        private IContainer components;

        public LoginStyleManager()
        {
            InitializeComponent();
        }

        public LoginStyleManager(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        #region Extender Members and required implements

        /// <summary>
        /// Returns null when the control has no tag.
        /// </summary>
        [DefaultValue("")]
        public string GetLoginKeyControl(Control control)
        {
            string controlKey = null;
            controlStyleKeys.TryGetValue(control, out controlKey);
            return controlKey;
        }

        public void SetLoginKeyControl(Control control, string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                controlStyleKeys.Remove(control);
                return;
            }
            controlStyleKeys[control] = key;
        }

        [DefaultValue("")]
        public string GetLoginKeyComponent(Component control)
        {
            string controlKey = null;
            controlStyleKeys.TryGetValue(control, out controlKey);
            return controlKey;
        }

        public void SetLoginKeyComponent(Component control, string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                controlStyleKeys.Remove(control);
                return;
            }

            controlStyleKeys[control] = key;
        }

        /// <summary>
        /// Any object except a Form or another LoginStyleManager gets the extender properties.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return (!(extendee is Form) && !(extendee is LoginStyleManager));
        }

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// Skipping design mode keeps the designer-set fonts and colors visible while editing. At
        /// run time this is the only place where styles are applied.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (!this.DesignMode)
                ResetStyles();
         
        }

        #endregion
        public LoginStyle Style
        {
            get
            {
                return style;
            }
        }

        /// <summary>
        /// Tags whose name is not in DefaultStyles, and tagged objects that are not Controls, are
        /// skipped. Any exception is logged and ends the loop, so controls after the failing one
        /// stay unstyled.
        /// </summary>
        private void ResetStyles()
        {
            try
            {
                if (style == null)
                    style = new LoginStyle();

                LoginStyle dfStyle = this.Style;
                LoginStyleInfo styleInfo = null;
                foreach (KeyValuePair<object, string> StyleKey in controlStyleKeys)
                {
                    string key = StyleKey.Value;
                    if (dfStyle.DefaultStyles.TryGetValue(key, out styleInfo))
                    {
                        Control ctrl = StyleKey.Key as Control;
                        if (ctrl != null)
                        {
                            Point location = ctrl.Location;

                            ctrl.ForeColor = styleInfo.Color;

                            // Builds a new Font from the style's font, so each control gets its
                            // own instance.
                            ctrl.Font = new Font(styleInfo.Font, styleInfo.Font.Style);

                            ctrl.Refresh();

                            // Some controls draw their text or progress with their own color
                            // property, so setting ForeColor alone does not recolor them.
                            if (ctrl is CheckBoxX)
                            {
                                (ctrl as CheckBoxX).TextColor = styleInfo.Color;
                            }

                            if (ctrl is CircularProgress)
                            {
                                (ctrl as CircularProgress).ProgressColor = styleInfo.Color;
                            }

                            if (ctrl is LinkLabel)
                            {
                                (ctrl as LinkLabel).LinkColor = styleInfo.Color;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during apply login style.", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
