/*
 * A user control that lists the properties of an ActionPropertyBag by name on the left and shows
 * the selected one in a PropertyGrid on the right, through a read-only PropertyGridItem snapshot.
 * Selecting the grid row labelled "Properties" opens a dialog with the item's name and value.
 * PropertyGridItem copies the property's metadata, reads its value only when it is not secured,
 * and for type code 13 uses reflection to list the value's public properties as InnerPropertyInfo
 * name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalnoRix.ZalriVio.Instructions;


namespace paConsole.UI.Instructions
{
    public class ucActionPropertyBagView : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.PropertyGrid propertyGridBag;
        private DevComponents.DotNetBar.Controls.ListViewEx listViewPropertyBag;

        public ucActionPropertyBagView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any previous list. Each item's Tag holds its ActionProperty for the selection
        /// handler.
        /// </summary>
        public void Init(ActionPropertyBag bag)
        {
            listViewPropertyBag.Items.Clear();
            foreach (ActionProperty ap in bag.Values)
            {
                ListViewItem lvi = new ListViewItem(ap.Name);
                lvi.Tag = ap;
                listViewPropertyBag.Items.Add(lvi);
            }
        }
        private void listViewPropertyBag_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting none or several items leaves the grid unchanged.
                if (listViewPropertyBag.SelectedItems.Count != 1)
                    return;

                ActionProperty ap = listViewPropertyBag.SelectedItems[0].Tag as ActionProperty;
                if (ap == null)
                    return;

                // The match ignores case, and the mask is written to the ActionProperty itself, so
                // it stays after this view. The snapshot below therefore shows the mask.
                if (ap.Name.ToLower().Contains("password"))
                    ap.StringValue = "******";

                PropertyGridItem prop = new PropertyGridItem(ap);

                propertyGridBag.SelectedObject = prop;

            }
            catch (Exception ex)
            {
                // Any failure while building the snapshot is reported in a message box rather than
                // thrown.
                MessageBox.Show(
                    "An error has occurred during select item on the left list.\r\nDescription: " + ex.Message,
                    "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void propertyGridBag_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            // The label is compared ignoring case; the dialog receives the currently selected
            // item's name and value.
            if (string.Compare(e.NewSelection.Label, "Properties", true) == 0)
            {
                using (ActionPropertyBagPropertiesDialog dlg = new ActionPropertyBagPropertiesDialog())
                {
                    PropertyGridItem prop = propertyGridBag.SelectedObject as PropertyGridItem;
                    dlg.Init(prop.Name, prop.Value);
                    dlg.ShowDialog();
                }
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
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.propertyGridBag = new System.Windows.Forms.PropertyGrid();
            this.listViewPropertyBag = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.propertyGridBag);
            this.panelEx1.Controls.Add(this.listViewPropertyBag);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(512, 284);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // propertyGridBag
            // 
            this.propertyGridBag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridBag.Location = new System.Drawing.Point(209, 0);
            this.propertyGridBag.Name = "propertyGridBag";
            this.propertyGridBag.Size = new System.Drawing.Size(303, 284);
            this.propertyGridBag.TabIndex = 1;
            this.propertyGridBag.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGridBag_SelectedGridItemChanged);
            // 
            // listViewPropertyBag
            // 
            this.listViewPropertyBag.Border.Class = "ListViewBorder";
            this.listViewPropertyBag.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.listViewPropertyBag.Dock = System.Windows.Forms.DockStyle.Left;
            this.listViewPropertyBag.Location = new System.Drawing.Point(0, 0);
            this.listViewPropertyBag.Name = "listViewPropertyBag";
            this.listViewPropertyBag.Size = new System.Drawing.Size(209, 284);
            this.listViewPropertyBag.TabIndex = 0;
            this.listViewPropertyBag.UseCompatibleStateImageBehavior = false;
            this.listViewPropertyBag.View = System.Windows.Forms.View.List;
            this.listViewPropertyBag.SelectedIndexChanged += new System.EventHandler(this.listViewPropertyBag_SelectedIndexChanged);
            // 
            // ucActionPropertyBagView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucActionPropertyBagView";
            this.Size = new System.Drawing.Size(512, 284);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Read-only snapshot of an ActionProperty for display in a PropertyGrid. The ReadOnly
    /// attributes stop the grid from editing it, and Category groups Value and Properties apart
    /// from the metadata.
    /// </summary>
    public class PropertyGridItem
    {
        private string _Name;
        private bool _IsSecured;
        private string _StringValue;
        private uint _TypeCode;
        private string _TypeName;
        private string _Description;
        private object _Value;
        private string _Properties;

        public PropertyGridItem(ActionProperty property)
        {
            Name = property.Name;
            PropertyType = property.PropertyType;
            IsSecured = property.IsSecured;
            StringValue = property.StringValue;
            TypeCode = property.TypeCode;
            TypeName = property.TypeName;
            Description = property.Description;

            // A secured property's value is never read, so Value stays null and ValueProperties is
            // never built.
            if (IsSecured == false)
            {
                Value = property.GetValue();

                // Only values with type code 13 have their public properties listed in
                // ValueProperties.
                if (TypeCode == 13u)
                    AddPropertiesCollectionMumber(_Value);
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public ActionPropertyType PropertyType
        {
            get;
            set;
        }

        [System.ComponentModel.ReadOnly(true)]
        public bool IsSecured
        {
            get { return _IsSecured; }
            set { _IsSecured = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string StringValue
        {
            get { return _StringValue; }
            set { _StringValue = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public uint TypeCode
        {
            get { return _TypeCode; }
            set { _TypeCode = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Value")]
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// A public field, not a property, so the PropertyGrid does not show it. It stays null
        /// unless AddPropertiesCollectionMumber ran with a non-null value.
        /// </summary>
        public List<InnerPropertyInfo> ValueProperties;

        [System.ComponentModel.Category("Value Properties")]
        [System.ComponentModel.ReadOnly(true)]
        public string Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        /// <summary>
        /// A null value leaves ValueProperties null. A getter that throws, including an indexed
        /// property read with no index, is recorded with a null Value instead of aborting the whole
        /// list.
        /// </summary>
        private void AddPropertiesCollectionMumber(object value)
        {
            if (value == null)
                return;
            ValueProperties = new List<InnerPropertyInfo>();
            foreach (System.Reflection.PropertyInfo pi in value.GetType().GetProperties())
            {
                InnerPropertyInfo ip = new InnerPropertyInfo();
                ip.Name = pi.Name;
                try
                {
                    ip.Value = pi.GetValue(value, null);
                }
                catch
                {
                    ip.Value = null;
                }
                ValueProperties.Add(ip);
            }
        }
    }
    /// <summary>
    /// One name/value pair read by reflection from a property value's public properties.
    /// </summary>
    public class InnerPropertyInfo
    {
        private string _Name;

        public InnerPropertyInfo()
        {
        }

        [System.ComponentModel.ReadOnly(true)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public object Value
        {
            get;
            set;
        }
    }
}
