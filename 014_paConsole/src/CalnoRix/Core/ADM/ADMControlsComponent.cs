/*
 * Records a lockdown key and a mode (hide or disable) for each extended control or component, then
 * applies those restrictions when designer initialization ends. The property setters fill the
 * shared keys dictionary. BeginInit empties it, and EndInit walks it outside design mode. Hiding
 * asks ADMFactory.HasLockdownRestrictions and subscribes to VisibleChanged, so a restricted item
 * that is shown again is hidden once more. Disabling asks
 * ADMFactory.HasDisableLockdownRestrictions, which also supplies the value to force onto the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using log4net;

namespace CalnoRix.Core.ADM
{
    /// <summary>
    /// Extender component that hides or disables controls according to lockdown restrictions.
    /// </summary>
    [ProvideProperty("ADMKeyControl", typeof(Control))]
    [ProvideProperty("ADMKeyComponent", typeof(Component))]
    public class ADMControlsComponent : Component, IExtenderProvider, ISupportInitialize
    {
        private IContainer components;
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Maps each extended object to its key and mode. Both ApplyADMSettings and
        /// OnVisibleChanged read it, and the handler finds its entry by using the event sender as
        /// the dictionary key.
        /// </summary>
        private readonly Dictionary<object, ADMControlKeyType> keys = new Dictionary<object, ADMControlKeyType>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ADMControlsComponent"/> class.
        /// </summary>
        public ADMControlsComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ADMControlsComponent"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public ADMControlsComponent(IContainer container)
        {
            // Registering with the container ties this component's disposal to that container.
            container.Add(this);

            InitializeComponent();
        }

        public bool CanExtend(object extendee)
        {
            // Forms and other instances of this component are refused. Any other object, including
            // non-control components, is offered the extender properties.
            return !(extendee is Form) && !(extendee is ADMControlsComponent);
        }

        #region IADMComponent

        public void SetADMKeyControl(Control control, string key)
        {
            // Control derives from Component, so this cast always succeeds for a non-null control.
            SetADMKey(control as Component, key, ADMType.Hide);
        }

        [DefaultValue("")]
        public string GetADMKeyComponent(Component control)
        {
            ADMControlKeyType type = null;
            // An unregistered component reports String.Empty, which equals the declared default
            // value.
            if (keys.TryGetValue(control, out type))
            {
                return type.Key;
            }
            return String.Empty;
        }

        public void SetADMKeyComponent(Component control, string key)
        {
            SetADMKey(control as Component, key, ADMType.Hide);
        }

        public void SetDisableADMKeyComponent(Component control, string key)
        {
            SetADMKey(control as Component, key, ADMType.Disable);
        }

        private void SetADMKey(Component control, string key, ADMType type)
        {
            // A null or empty key removes the entry, so clearing the property means nothing is
            // applied for that object at EndInit.
            if (String.IsNullOrEmpty(key))
            {
                keys.Remove(control);
                return;
            }

            Log.DebugFormat("{0}", key);
            // The indexer overwrites any earlier entry. For example, if a component gets a hide
            // key and then a disable key, only the Disable mode and the second key remain.
            keys[control] = new ADMControlKeyType() { Key = key, Type = type };
        }

        void ISupportInitialize.BeginInit()
        {
            // Only keys set between BeginInit and EndInit survive to be applied.
            keys.Clear();
        }

        void ISupportInitialize.EndInit()
        {

            // In design mode nothing is hidden or disabled, so the designer still shows every
            // control.
            if (!DesignMode)
            {
                ApplyADMSettings();
            }
        }

        private void ApplyADMSettings()
        {
            try
            {
                // All entries share one try block, so an exception on one entry stops the loop.
                // The entries after it are left unapplied and the error is only logged.
                foreach (var pair in keys)
                {
                    ADMControlKeyType type = pair.Value;

                    switch (type.Type)
                    {
                        case ADMType.Hide:
                            {
                                ApplyADMHideSettings(pair.Key, type.Key);
                            }
                            break;

                        case ADMType.Disable:
                            {
                                ApplyADMDisableSettings(pair.Key, type.Key);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error during ApplyADMSettings.", ex);
            }
        }

        private void ApplyADMDisableSettings(object key, string refKey)
        {
            object value;
            // The checks run in order and each one returns, so only the first matching type is
            // changed. Objects of other types are left as they are.
            if (ADMFactory.HasDisableLockdownRestrictions(refKey, out value))
            {
                CheckBoxX x = key as CheckBoxX;
                if (x != null)
                {
                    // The forced value is converted. For example, an int 1 gives Checked = true
                    // and 0 gives false.
                    x.Checked = Convert.ToBoolean(value);
                    x.Enabled = false;
                    return;
                }

                IntegerInput input = key as IntegerInput;
                if (input != null)
                {
                    input.Value = Convert.ToInt32(value);
                    input.Enabled = false;
                    return;
                }

                ButtonX button = key as ButtonX;
                // A ButtonX is handled only for the DefaultSearchOption key. The button is hidden
                // rather than disabled, and its Tag holds the forced value as an int.
                if ((button != null) && (refKey.CompareTo("DefaultSearchOption") == 0))
                {
                    button.Visible = false;
                    button.Tag = Convert.ToInt32(value);
                    return;
                }
            }
        }

        private void ApplyADMHideSettings(object key, string refKey)
        {
            // A Node is hidden but gets no VisibleChanged handler, so later code can show it again
            // without it being re-hidden.
            if (ADMFactory.HasLockdownRestrictions(refKey))
            {
                var winkey = key as Control;
                if (winkey != null)
                {
                    (winkey as Control).Visible = false;
                    (winkey as Control).VisibleChanged += OnVisibleChanged;
                }

                var barkey = key as BaseItem;
                if (barkey != null)
                {
                    (barkey as BaseItem).Visible = false;
                    (barkey as BaseItem).VisibleChanged += OnVisibleChanged;
                }

                var toolkey = key as ToolStripItem;
                if (toolkey != null)
                {
                    (toolkey as ToolStripItem).Visible = false;
                    (toolkey as ToolStripItem).VisibleChanged += OnVisibleChanged;
                }

                var treekey = key as Node;
                if (treekey != null)
                {
                    (treekey as Node).Visible = false;
                }
            }
        }

        /// <summary>
        /// Runs on every visibility change of a hidden Control, BaseItem or ToolStripItem. The
        /// restriction is checked again each time, so once ADMFactory stops reporting it, the item
        /// may stay visible.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            ADMControlKeyType type = null;
            // A sender with no entry, for example after BeginInit cleared the dictionary, is
            // ignored.
            if (keys.TryGetValue(sender, out type))
            {
                if (ADMFactory.HasLockdownRestrictions(type.Key))
                {
                    var winkey = sender as Control;
                    if (winkey != null)
                    {
                        (winkey as Control).Visible = false;
                    }

                    var barkey = sender as BaseItem;
                    if (barkey != null)
                    {
                        (barkey as BaseItem).Visible = false;
                    }

                    var toolkey = sender as ToolStripItem;
                    if (toolkey != null)
                    {
                        (toolkey as ToolStripItem).Visible = false;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Component overridden dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The extended controls belong to their
            // own owners.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion
    }

    /// <summary>
    /// Holds one lockdown key and whether a restricted object is hidden or disabled.
    /// ApplyADMSettings uses Type to choose the apply method and passes Key to ADMFactory.
    /// </summary>
    public class ADMControlKeyType
    {
        private string key;

        public ADMControlKeyType()
        {
        }

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public ADMType Type
        {
            get;
            set;
        }
    }
}
