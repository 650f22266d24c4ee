/*
 * Lets a user pick a plug-in DLL, lists the action handler and action event handler types it
 * exports, and registers a new custom instruction built from the form fields. Init loads the
 * assembly and fills two name lists, and FillComboBoxes copies them into the drop-downs. Apply
 * works only after Init has set _bInitialized. It copies the DLL into a PlugIns folder next to the
 * executable, then passes an InstructionInfo that points at that copy to InstructionFactory.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using libSecureStream;
using CalnoRix.API;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace paConsole.UI.Instructions
{
    public class ucAddCustomAction : UserControl
    {
        /// <summary>
        /// Full path of the DLL chosen in the last Init call; UpdatePluginsPath copies the file
        /// from here.
        /// </summary>
        private string _sDllPath;
        /// <summary>
        /// Set true only when Init loaded the assembly and found at least one ActionHandler type;
        /// Apply does nothing while it is false.
        /// </summary>
        private bool _bInitialized;

        private IContainer components;
        private GroupPanel groupPanel1;
        private ComboBoxEx cmbEventHandlers;
        private ComboBoxEx cmbHandlers;
        private IntegerInput numTimeout;
        private CheckBoxX checkBoxX1;
        private ComboBoxEx cmbExeContext;
        private TextBoxX txtDescription;
        private TextBoxX txtTitle;
        private LabelX labelX9;
        private LabelX labelX8;
        private LabelX labelX7;
        private LabelX labelX5;
        private LabelX labelX4;
        private LabelX labelX3;
        private LabelX labelX2;
        private LabelX labelX1;
        private ucEntityFlags atomicEntity;
        private ucEntityFlags allowedEntities;
        private ButtonX btnApply;
        private ButtonX btnNew;
        private OpenFileDialog openFileDialog1;

        #region Members

        private readonly List<string> _HandlersInAssembly = new List<string>();

        private readonly List<string> _ActionEventHandlersInAssembly = new List<string>();

        /// <summary>
        /// Placeholder kept as the first event-handler entry; Apply compares the selected text
        /// against it to mean no event handler.
        /// </summary>
        private string _sNoneEventHandler = "(None)";

        #endregion

        #region Events

        public ucAddCustomAction()
        {
            InitializeComponent();
            // Both entity pickers start empty, so the user must choose the entity types.
            atomicEntity.EntityTypes = EntityTypes.None;
            allowedEntities.EntityTypes = EntityTypes.None;

            foreach (eActionExecutionContext ctx in Enum.GetValues(typeof(eActionExecutionContext)))
            {
                cmbExeContext.Items.Add(ctx);
            }
            
            // Every enum value has been added just above, so index 0 exists when the enum has at
            // least one member.
            cmbExeContext.SelectedIndex = 0;
        }

        #endregion

        #region Men/Top Handlers

        public void Init(string sDllPath)
        {
            // Both lists are cleared before loading, so a failed or empty load leaves no types
            // from an earlier DLL.
            _HandlersInAssembly.Clear();
            _ActionEventHandlersInAssembly.Clear();
            _sDllPath = sDllPath;
            _bInitialized = false;
            try
            {
                Assembly a = Assembly.LoadFrom(sDllPath);
                Type[] types = a.GetExportedTypes();
                int iLength = types.Length;
                apiHelperFunctions.OutputDebugString(iLength + " types were found:");

                foreach (Type t in types)
                {
                    apiHelperFunctions.OutputDebugString("Examaning type: " + t.FullName);
                    // IsSubclassOf is false for the base type itself, so only derived types are
                    // listed; a type can land in only one list because of the else-if.
                    if (t.IsSubclassOf(typeof(ActionHandler)))
                    {
                        _HandlersInAssembly.Add(t.FullName);
                    }
                    else if (t.IsSubclassOf(typeof(ActionEventHandler)))
                    {
                        _ActionEventHandlersInAssembly.Add(t.FullName);
                    }
                }

                if (_HandlersInAssembly.Count == 0)
                {
                    MessageBox.Show("Could not find ActionHandlers on selected assembly.");
                    // Returning here leaves _bInitialized false and the combo boxes still holding
                    // the previous DLL's entries.
                    return;    
                }

               FillComboBoxes();
              
                _bInitialized = true;
            }
            catch (Exception e)
            {
                // Any load or reflection error is only shown; _bInitialized stays false.
                MessageBox.Show(e.Message);
            }
        }

        private void FillComboBoxes()
        {
            cmbHandlers.Items.Clear();
            cmbEventHandlers.Items.Clear();

            foreach (string handler in _HandlersInAssembly)
            {
                cmbHandlers.Items.Add(handler);    
            }

            // Init calls this only after checking that at least one handler exists, so index 0 is
            // valid.
            cmbHandlers.SelectedIndex = 0;

            cmbEventHandlers.Items.Add(_sNoneEventHandler);

            foreach (string handler in _ActionEventHandlersInAssembly)
            {
                cmbEventHandlers.Items.Add(handler);
            }

            cmbEventHandlers.SelectedIndex = 0;
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "*.dll | *.dll";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Init(openFileDialog1.FileName);
            }
        }

        #endregion
        
        /// <summary>
        /// Each click makes a new Guid, so applying twice registers two separate instructions.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (!_bInitialized)
            {
                return;
            }

            try
            {
                string sAssemblyPath = UpdatePluginsPath();

                var componentInfo = new InstructionInfo()
                {
                    ID = Guid.NewGuid().ToString(),
                    Title = txtTitle.Text,
                    Description = txtDescription.Text,
                    AtomicEntity = (long) atomicEntity.EntityTypes.Single(),
                    DefaultTimeoutInSec = numTimeout.Value,
                    ExecutionContext = (eActionExecutionContext)cmbExeContext.SelectedItem,
                    ActionHandler = new ComponentInfo(cmbHandlers.Text)
                    {
                        AssemblyPath = sAssemblyPath
                    },
                    AuditingActionName = "Script Action"

                };

                componentInfo.FillAllowedEntities(allowedEntities.EntityTypes.Select(et => (ulong) et).ToList());
               
                // The event handler is attached only when a real handler name is selected rather
                // than the placeholder.
                if (_ActionEventHandlersInAssembly.Count > 0 && cmbEventHandlers.Text != _sNoneEventHandler) 
                {
                    componentInfo.EventHandler = new ComponentInfo(cmbEventHandlers.Text)
                    {
                        AssemblyPath = sAssemblyPath
                    };
                }
              
                InstructionFactory.CreateFactory().AddInstruction(componentInfo);

                MessageBoxEx.Show(string.Format("{0} was added successfuly", componentInfo.Title));
            }
            catch(Exception ex)
            {
                MessageBox.Show("An error occurred while adding custom instruction.\r\n" + sxDebug.GetRecursiveException(ex));
            }

        }

        /// <summary>
        /// Copies the chosen DLL into the PlugIns folder beside the executable and creates the
        /// folder if it is missing. It returns just the file name, so both ComponentInfo objects
        /// store a name relative to PlugIns. For example, choosing Tools.dll from any folder copies
        /// it to PlugIns\Tools.dll and returns "Tools.dll".
        /// </summary>
        private string UpdatePluginsPath()
        {
            string sProgramFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string sPluginsPath = sProgramFolder + "\\PlugIns";
            if (!Directory.Exists(sPluginsPath))
            {
                SecureStream.CreateDirectory(sPluginsPath);
            }

            string sDllFileName = Path.GetFileName(_sDllPath);
            
            SecureStream.CopyFile(_sDllPath, sPluginsPath + "\\" + sDllFileName);

            return sDllFileName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls and connects the Add New and Apply buttons to
        /// their click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupPanel1 = new GroupPanel();
            this.btnApply = new ButtonX();
            this.btnNew = new ButtonX();
            this.atomicEntity = new ucEntityFlags();
            this.allowedEntities = new ucEntityFlags();
            this.cmbEventHandlers = new ComboBoxEx();
            this.cmbHandlers = new ComboBoxEx();
            this.numTimeout = new IntegerInput();
            this.checkBoxX1 = new CheckBoxX();
            this.cmbExeContext = new ComboBoxEx();
            this.txtDescription = new TextBoxX();
            this.txtTitle = new TextBoxX();
            this.labelX9 = new LabelX();
            this.labelX8 = new LabelX();
            this.labelX7 = new LabelX();
            this.labelX5 = new LabelX();
            this.labelX4 = new LabelX();
            this.labelX3 = new LabelX();
            this.labelX2 = new LabelX();
            this.labelX1 = new LabelX();
            this.openFileDialog1 = new OpenFileDialog();
            this.groupPanel1.SuspendLayout();
            ((ISupportInitialize)(this.numTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // groupPanel1
            // 
            this.groupPanel1.CanvasColor = SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.btnApply);
            this.groupPanel1.Controls.Add(this.btnNew);
            this.groupPanel1.Controls.Add(this.atomicEntity);
            this.groupPanel1.Controls.Add(this.allowedEntities);
            this.groupPanel1.Controls.Add(this.cmbEventHandlers);
            this.groupPanel1.Controls.Add(this.cmbHandlers);
            this.groupPanel1.Controls.Add(this.numTimeout);
            this.groupPanel1.Controls.Add(this.checkBoxX1);
            this.groupPanel1.Controls.Add(this.cmbExeContext);
            this.groupPanel1.Controls.Add(this.txtDescription);
            this.groupPanel1.Controls.Add(this.txtTitle);
            this.groupPanel1.Controls.Add(this.labelX9);
            this.groupPanel1.Controls.Add(this.labelX8);
            this.groupPanel1.Controls.Add(this.labelX7);
            this.groupPanel1.Controls.Add(this.labelX5);
            this.groupPanel1.Controls.Add(this.labelX4);
            this.groupPanel1.Controls.Add(this.labelX3);
            this.groupPanel1.Controls.Add(this.labelX2);
            this.groupPanel1.Controls.Add(this.labelX1);
            this.groupPanel1.Dock = DockStyle.Fill;
            this.groupPanel1.DrawTitleBox = false;
            this.groupPanel1.Location = new Point(0, 0);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new Size(745, 682);
            this.groupPanel1.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
            this.groupPanel1.Style.BorderBottom = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.Class = "";
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = eCornerType.Square;
            this.groupPanel1.Style.TextAlignment = eStyleTextAlignment.Center;
            this.groupPanel1.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.Class = "";
            this.groupPanel1.StyleMouseDown.CornerType = eCornerType.Square;
            this.groupPanel1.StyleMouseOver.Class = "";
            this.groupPanel1.StyleMouseOver.CornerType = eCornerType.Square;
            this.groupPanel1.TabIndex = 0;
            // 
            // btnApply
            // 
            this.btnApply.AccessibleRole = AccessibleRole.PushButton;
            this.btnApply.ColorTable = eButtonColor.BlueWithBackground;
            this.btnApply.Location = new Point(578, 416);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(101, 27);
            this.btnApply.TabIndex = 38;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // btnNew
            // 
            this.btnNew.AccessibleRole = AccessibleRole.PushButton;
            this.btnNew.ColorTable = eButtonColor.BlueWithBackground;
            this.btnNew.Location = new Point(453, 416);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(101, 27);
            this.btnNew.TabIndex = 37;
            this.btnNew.Text = "Add New";
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            // 
            // atomicEntity
            // 
            this.atomicEntity.BackColor = Color.Transparent;
            this.atomicEntity.bMultiSelect = false;
            this.atomicEntity.Location = new Point(206, 188);
            this.atomicEntity.Name = "atomicEntity";
            this.atomicEntity.Size = new Size(489, 24);
            this.atomicEntity.TabIndex = 36;
            // 
            // allowedEntities
            // 
            this.allowedEntities.BackColor = Color.Transparent;
            this.allowedEntities.bMultiSelect = true;
            this.allowedEntities.Location = new Point(206, 155);
            this.allowedEntities.Name = "allowedEntities";
            this.allowedEntities.Size = new Size(489, 24);
            this.allowedEntities.TabIndex = 35;
            // 
            // cmbEventHandlers
            // 
            this.cmbEventHandlers.DisplayMember = "Text";
            this.cmbEventHandlers.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbEventHandlers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbEventHandlers.FormattingEnabled = true;
            this.cmbEventHandlers.ItemHeight = 14;
            this.cmbEventHandlers.Location = new Point(206, 330);
            this.cmbEventHandlers.Name = "cmbEventHandlers";
            this.cmbEventHandlers.Size = new Size(396, 20);
            this.cmbEventHandlers.TabIndex = 34;
            // 
            // cmbHandlers
            // 
            this.cmbHandlers.DisplayMember = "Text";
            this.cmbHandlers.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbHandlers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbHandlers.FormattingEnabled = true;
            this.cmbHandlers.ItemHeight = 14;
            this.cmbHandlers.Location = new Point(206, 296);
            this.cmbHandlers.Name = "cmbHandlers";
            this.cmbHandlers.Size = new Size(397, 20);
            this.cmbHandlers.TabIndex = 33;
            // 
            // numTimeout
            // 
            this.numTimeout.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numTimeout.BackgroundStyle.CornerType = eCornerType.Square;
            this.numTimeout.Location = new Point(206, 262);
            this.numTimeout.Name = "numTimeout";
            this.numTimeout.ShowUpDown = true;
            this.numTimeout.Size = new Size(89, 20);
            this.numTimeout.TabIndex = 32;
            // 
            // checkBoxX1
            // 
            this.checkBoxX1.BackColor = Color.Transparent;
            this.checkBoxX1.BackgroundStyle.Class = "";
            this.checkBoxX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.checkBoxX1.Location = new Point(28, 375);
            this.checkBoxX1.Name = "checkBoxX1";
            this.checkBoxX1.Size = new Size(150, 23);
            this.checkBoxX1.TabIndex = 31;
            this.checkBoxX1.Text = "Encrypt Data";
            // 
            // cmbExeContext
            // 
            this.cmbExeContext.DisplayMember = "Text";
            this.cmbExeContext.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbExeContext.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbExeContext.FormattingEnabled = true;
            this.cmbExeContext.ItemHeight = 14;
            this.cmbExeContext.Location = new Point(206, 229);
            this.cmbExeContext.Name = "cmbExeContext";
            this.cmbExeContext.Size = new Size(242, 20);
            this.cmbExeContext.TabIndex = 30;
            // 
            // txtDescription
            // 
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = eCornerType.Square;
            this.txtDescription.Location = new Point(206, 61);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new Size(397, 67);
            this.txtDescription.TabIndex = 27;
            // 
            // txtTitle
            // 
            this.txtTitle.Border.Class = "TextBoxBorder";
            this.txtTitle.Border.CornerType = eCornerType.Square;
            this.txtTitle.Location = new Point(206, 32);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new Size(397, 20);
            this.txtTitle.TabIndex = 26;
            // 
            // labelX9
            // 
            this.labelX9.BackColor = Color.Transparent;
            this.labelX9.BackgroundStyle.Class = "";
            this.labelX9.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX9.Location = new Point(32, 264);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new Size(139, 23);
            this.labelX9.TabIndex = 25;
            this.labelX9.Text = "Default Timeout";
            // 
            // labelX8
            // 
            this.labelX8.BackColor = Color.Transparent;
            this.labelX8.BackgroundStyle.Class = "";
            this.labelX8.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX8.Location = new Point(32, 334);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new Size(126, 23);
            this.labelX8.TabIndex = 24;
            this.labelX8.Text = "Action Event Handler";
            // 
            // labelX7
            // 
            this.labelX7.BackColor = Color.Transparent;
            this.labelX7.BackgroundStyle.Class = "";
            this.labelX7.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX7.Location = new Point(32, 299);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new Size(75, 23);
            this.labelX7.TabIndex = 23;
            this.labelX7.Text = "Action Handler";
            // 
            // labelX5
            // 
            this.labelX5.BackColor = Color.Transparent;
            this.labelX5.BackgroundStyle.Class = "";
            this.labelX5.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX5.Location = new Point(32, 229);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new Size(126, 23);
            this.labelX5.TabIndex = 22;
            this.labelX5.Text = "Execution Context";
            // 
            // labelX4
            // 
            this.labelX4.BackColor = Color.Transparent;
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX4.Location = new Point(32, 194);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new Size(75, 23);
            this.labelX4.TabIndex = 21;
            this.labelX4.Text = "Atomic Entity";
            // 
            // labelX3
            // 
            this.labelX3.BackColor = Color.Transparent;
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX3.Location = new Point(32, 158);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new Size(126, 24);
            this.labelX3.TabIndex = 20;
            this.labelX3.Text = "Allowed Entities";
            // 
            // labelX2
            // 
            this.labelX2.BackColor = Color.Transparent;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX2.Location = new Point(32, 69);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(75, 23);
            this.labelX2.TabIndex = 19;
            this.labelX2.Text = "Description";
            // 
            // labelX1
            // 
            this.labelX1.BackColor = Color.Transparent;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX1.Location = new Point(32, 34);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(75, 23);
            this.labelX1.TabIndex = 18;
            this.labelX1.Text = "Title";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "";
            // 
            // ucAddCustomAction
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupPanel1);
            this.Name = "ucAddCustomAction";
            this.Size = new Size(745, 682);
            this.groupPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.numTimeout)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
