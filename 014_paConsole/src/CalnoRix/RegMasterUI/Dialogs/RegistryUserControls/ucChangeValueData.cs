/*
 * Provides the "Change Value Data" editor: the user picks a registry value type and enters data
 * for a named value, and a target tree (ucAdvKeys) picks the hives to write to. The type chosen in
 * valueTypeComboBox decides which editor is active. REG_DWORD and REG_QWORD use the single-line
 * box with a hex/decimal base. REG_MULTI_SZ uses the multi-line box, and REG_BINARY uses the hex
 * box. ValidateResponse must run before GetResponse, because only ValidateResponse builds
 * NewValue. GetResponse then bundles that value with the target key and the checked hives.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Microsoft.Win32;
using Dashboards.Shared;
using Dashboards.GUI;
using CalnoRix.RegMasterShared;
using System.Globalization;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public class ucChangeValueData : UserControl, IRegistryUC, IDashboardUC
    {
        /// <summary>
        /// Allowed digit sets for keystroke filtering in valueData_KeyPress. Typed characters are
        /// lowercased before the lookup, so upper-case hex digits are accepted too.
        /// </summary>
        const string hexReg = "0123456789abcdef";
        const string decReg = "0123456789";

        /// <summary>
        /// Holds the value built by the last successful Validateing call. It stays null until then.
        /// </summary>
        CalnoRix.RegMasterShared.RegMasterRegistryValue m_newValue;
        string caption;
        ConcurrentDictionary<string, List<ProviderDescriptor>> m_computersStatuses;
        ucAdvKeys m_ucAdv;
        Microsoft.Win32.RegistryValueKind m_OldValue;

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.RadioButton decimalRadioBtn;
        private Be.Windows.Forms.HexBox hexBox1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        protected System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox multiLineText;
        protected System.Windows.Forms.TextBox valueData;
        protected System.Windows.Forms.Label label5;
        protected System.Windows.Forms.ComboBox valueTypeComboBox;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.TextBox valueNameTextBox;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.RadioButton hexRadioBtn;

        /// <summary>
        /// Base in which valueData's text is currently written. It starts as HexNumber to match
        /// hexRadioBtn, which InitializeComponent creates checked.
        /// </summary>
        NumberStyles currentNumberFormat = NumberStyles.HexNumber;

        public ucChangeValueData()
        {
            InitializeComponent();
        }

        public CalnoRix.RegMasterShared.RegMasterRegistryValue NewValue
        {
            get { return m_newValue; }
            private set { this.m_newValue = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public void InitRegistryDashbordUC(InitRegistryOperationRequest request)
        {
            // The same key/status dictionary is handed to the target tree, which reads its
            // selectable instances from it.
            m_computersStatuses = request.Keys;
            m_ucAdv = new ucAdvKeys();
            m_ucAdv.Init(m_computersStatuses, request.Nodes, request.Path, request.CheckedHives);
            m_ucAdv.ItemChecked += m_ucAdv_ItemChecked;
            m_ucAdv.AfterSelect += m_ucAdv_AfterSelect;
            m_ucAdv.RestoreState();

            valueNameTextBox.Text = request.ValueName;
            valueNameTextBox.Select();

            // The hex box gets a one-byte provider before the type is selected. This means the
            // binary editor has a provider as soon as it is shown and SetValueData can insert into
            // it.
            hexBox1.ByteProvider = new Be.Windows.Forms.DynamicByteProvider(new byte[1]);
            // Index 0 is REG_BINARY in the designer item list. If this changes the selection, the
            // layout handler runs and shows the hex box.
            valueTypeComboBox.SelectedIndex = 0;

            Caption = "Change Value Data";
        }

        public void SelectOnlyOneHive(ProviderDescriptor hive)
        {
            if (m_ucAdv != null)
                m_ucAdv.SelectOnlyOneHive(hive);
        }

        private void m_ucAdv_AfterSelect(object sender, TreeViewEventArgs e)
        {}

        void m_ucAdv_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checking any target clears the "select hives" error set by ValidateResponse.
            errorProvider1.SetError(m_ucAdv, null);
        }

        /// <summary>
        /// Checks run in a fixed order: hive selection first, then data parsing (which also builds
        /// NewValue), then the value name. The first failure shows its error and stops. Any
        /// exception is traced and treated as invalid.
        /// </summary>
        public bool ValidateResponse()
        {
            try
            {
                if (!m_ucAdv.ValidateInstances())
                {
                    errorProvider1.SetIconAlignment(m_ucAdv, ErrorIconAlignment.TopLeft);
                    errorProvider1.SetError(m_ucAdv, "Please select hive/s.");
                    return false;
                }

                if (!Validateing())
                    return false;

                if (string.IsNullOrEmpty(valueNameTextBox.Text))
                {
                    errorProvider1.SetIconAlignment(valueNameTextBox, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(valueNameTextBox, "Please enter the value name.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during validate in ucChangeValueDatta." + ex.Message);
                return false;
            }
        }

        private bool Validateing()
        {
            object value = null;
            try
            {
                // StringToObject parses the single-line text for the chosen type, using the hex
                // flag from the radio button. A parse exception becomes an error icon on valueData
                // instead of escaping.
                value = CalnoRix.RegMasterShared.RegUtils.StringToObject(valueData.Text, valueTypeComboBox.Text, this.hexRadioBtn.Checked);
            }
            catch (Exception ex)
            {
                errorProvider1.SetIconAlignment(valueData, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(valueData, "Bad value data. " + ex.Message);
            }

            // The single-line parse must give a non-null object for every type, since this check
            // runs before the multi-line and hex-box overrides below.
            if (value == null)
                return false;

            NewValue = new CalnoRix.RegMasterShared.RegMasterRegistryValue()
            {
                Name = this.valueNameTextBox.Text,
                Kind = CalnoRix.RegMasterShared.RegUtils.StringToRegistryValueKind(this.valueTypeComboBox.Text),
                Value = value
            };


            
            // For REG_MULTI_SZ the value becomes one string per line, split on CRLF. For example,
            // "a\r\nb" becomes {"a","b"}.
            if (multiLineText.Visible)
            {
                NewValue.Value = System.Text.RegularExpressions.Regex.Split(multiLineText.Text, "\r\n"); 
            }
            // For REG_BINARY the value becomes the bytes currently held by the hex box provider.
            // The two overrides cannot both apply, because each box is shown for a different type.
            if (this.hexBox1.Visible)
            {
                NewValue.Value = ((Be.Windows.Forms.DynamicByteProvider)hexBox1.ByteProvider).Bytes.GetBytes();
            }

            return true;
        }

        public Control GetAdvancedControl()
        {
            return m_ucAdv;
        }

        public string GetCaption()
        {
            return Caption;
        }

        public string GetDescription()
        {
            return "Modifies the selected value’s type and name in the selected machine/user hives, while overwriting all existing data in the selected value. Expand the Targets pane to select individual targets for this operation.";
        }

        public object GetResponse()
        {
            RegistryOperationResponse response = new RegistryOperationResponse();

            // ParentKey, KeyName and CheckedInstances are read only after Execute has run on the
            // target tree. NewValue is whatever the last successful validation produced.
            if (m_ucAdv != null)
            {
                m_ucAdv.Execute();
                response.ParentKey = m_ucAdv.ParentKey;
                response.KeyName = m_ucAdv.KeyName;
                response.NewValue = NewValue;
                response.Hives = m_ucAdv.CheckedInstances;
                response.IsShowAsHex = this.hexRadioBtn.Checked;
            }

            return response;
        }

        private void valueTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The base group is shown only for the two numeric types, so the keystroke filter and
            // base conversion apply only to them. The single-line box is hidden only when the
            // multi-line box is in use.
            groupBox1.Visible = groupBox1.Enabled = valueTypeComboBox.Text == "REG_DWORD" || valueTypeComboBox.Text == "REG_QWORD";
            multiLineText.Visible = multiLineText.Enabled = valueTypeComboBox.Text == "REG_MULTI_SZ";
            valueData.Enabled = valueData.Visible = !multiLineText.Visible;
            hexBox1.Enabled = hexBox1.Visible = valueTypeComboBox.Text == "REG_BINARY";

            m_OldValue = ValueKind;
            // Clearing the data keeps text typed for one type from being parsed as another, for
            // example a string left in a DWORD field.
            valueData.Text = string.Empty;
        }

        public bool TryGetValue(string valueText, out object oData)
        {
            // Parses in the base the radio button shows now, not in currentNumberFormat.
            return TryGetValue(valueText, hexRadioBtn.Checked ? NumberStyles.HexNumber : NumberStyles.Integer, out oData);
        }

        private RegistryValueKind ValueKind
        {
            get
            {
                return CalnoRix.RegMasterShared.RegUtils.ValueKindFromString(valueTypeComboBox.Text);
            }
        }

        private void TryGetValueInTexBox()
        {
            object oData;
            if (!TryGetValue(valueData.Text, out oData))
            {
                valueData.Text = "";
            }
        }

        /// <summary>
        /// Returns false only when a DWORD or QWORD text fails to parse in the given style. Empty
        /// text counts as valid and yields a boxed int 0. Other kinds return true with null data.
        /// For example, "FFFFFFFF" in HexNumber gives 4294967295, while "100000000" overflows uint
        /// and fails.
        /// </summary>
        public bool TryGetValue(string valueText, NumberStyles ns, out object oData)
        {
            oData = null;
            if (string.IsNullOrEmpty(valueText))
            {
                oData = (object)0;
                return true;
            }
            RegistryValueKind kind = CalnoRix.RegMasterShared.RegUtils.ValueKindFromString(valueTypeComboBox.Text);
            if (kind == RegistryValueKind.DWord)
            {
                uint data;
                if (!uint.TryParse(valueText, ns, CultureInfo.CurrentCulture, out data))
                {
                    return false;
                }
                oData = (object)data;
            }
            else if (kind == RegistryValueKind.QWord)
            {
                ulong data;
                if (!ulong.TryParse(valueText, ns, CultureInfo.CurrentCulture, out data))
                {
                    return false;
                }
                oData = (object)data;
            }

            return true;
        }

        private void valueData_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only runs while the base group is enabled, that is, for DWORD and QWORD.
            if (groupBox1.Enabled)
            {
                // Builds the text the key would produce, treating the key as added at the end or,
                // for backspace, removing the last character. A backspace on empty text leaves "",
                // which parses as 0.
                string text = valueData.Text;
                StringBuilder sb = new StringBuilder();
                sb.Append(text);
                if (e.KeyChar != '\b')
                {
                    sb.Append(e.KeyChar);
                }
                else if (e.KeyChar == '\b' && text.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                text = sb.ToString();
                object data = null;
                // Keys that would make the number unparsable or out of range are swallowed, such
                // as a ninth hex digit for a DWORD.
                if (!TryGetValue(text, out data))
                {
                    e.Handled = true;
                    return;
                }

                // The digit check is still needed after parsing succeeds, because both number
                // styles accept leading and trailing whitespace. A typed space would otherwise
                // pass.
                if (hexRadioBtn.Checked)
                {
                    if (!hexReg.Contains(e.KeyChar.ToString().ToLower()) && e.KeyChar != '\b')
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else if (decimalRadioBtn.Checked)
                {
                    if (!decReg.Contains(e.KeyChar.ToString().ToLower()) && e.KeyChar != '\b')
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void valueNameTextBox_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(this.valueNameTextBox, null);
        }

        private void valueData_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(this.valueData, null);
        }

        /// <summary>
        /// Both radios fire CheckedChanged on a switch, one unchecking and one checking. Each works
        /// out the base that is now selected: hex when the hex radio is checked or the decimal
        /// radio is unchecked. The first event converts the text and advances currentNumberFormat,
        /// so the second returns early.
        /// </summary>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
                return;

            NumberStyles hexStyle = (radio == hexRadioBtn) ? NumberStyles.HexNumber : NumberStyles.Integer;
            NumberStyles decStyle = (radio == hexRadioBtn) ? NumberStyles.Integer : NumberStyles.HexNumber;

            NumberStyles chosen = radio.Checked ? hexStyle : decStyle;

            if (chosen == currentNumberFormat)
                return;

            ConvertNumberFormat(currentNumberFormat, chosen);
        }

        private void ConvertNumberFormat()
        {
            NumberStyles hexStyle = (hexRadioBtn.Checked) ? NumberStyles.HexNumber : NumberStyles.Integer;
            NumberStyles decStyle = (hexRadioBtn.Checked) ? NumberStyles.Integer : NumberStyles.HexNumber;

            NumberStyles chosen = hexRadioBtn.Checked ? hexStyle : decStyle;

            if (chosen == currentNumberFormat)
                return;

            ConvertNumberFormat(currentNumberFormat, chosen);
        }

        private void ConvertNumberFormat(NumberStyles from, NumberStyles to)
        {
            
            string text = valueData.Text;
            // Empty text returns before currentNumberFormat is updated, so the stored base changes
            // only when there is text to convert. The return also avoids casting the boxed int 0
            // from TryGetValue to UInt32 or UInt64, which would throw.
            if (string.IsNullOrEmpty(text))
                return;

            currentNumberFormat = to;

            object value;
            // Parses in the old base, then rewrites in the new one. For example, DWORD "ff" as hex
            // becomes "255" in decimal, and "255" goes back to "FF". Text that fails to parse is
            // cleared.
            if (!TryGetValue(text, from, out value))
            {
                valueData.Text = "";
            }
            else
            {
                if ((ValueKind) == RegistryValueKind.DWord)
                {
                    valueData.Text = (to == NumberStyles.HexNumber) ? ((UInt32)value).ToString("X") : (value.ToString());
                }
                else
                {
                    valueData.Text = (to == NumberStyles.HexNumber) ? ((UInt64)value).ToString("X") : (value.ToString());
                }
            }
        }

        public void SetValueData(CalnoRix.RegMasterShared.RegMasterRegistryValue value)
        {
            // The indexes follow the designer item order: BINARY, DWORD, EXPAND_SZ, MULTI_SZ,
            // QWORD, SZ. The index is set before the text because a selection change clears
            // valueData.
            switch (value.Kind)
            {
                case RegistryValueKind.Binary:
                    this.valueTypeComboBox.SelectedIndex = 0;

                    byte[] bytes = value.Value as byte[];
                    if (bytes != null)
                    {
                        // The stored bytes are inserted at offset 0, ahead of any bytes the
                        // provider already holds.
                        hexBox1.ByteProvider.InsertBytes(0, bytes);
                    }
                    break;
                case RegistryValueKind.DWord:
                    this.valueTypeComboBox.SelectedIndex = 1;
                    this.valueData.Text = CalnoRix.RegMasterShared.RegUtils.ObjectToString(value.Value, true, false);
                    if (!string.IsNullOrEmpty(this.valueData.Text))
                    {
                        // Any "0x" is removed because the hex base parse with
                        // NumberStyles.HexNumber does not accept the prefix.
                        this.valueData.Text = this.valueData.Text.Replace("0x", "");
                    }
                    break;
                case RegistryValueKind.ExpandString:
                    this.valueTypeComboBox.SelectedIndex = 2;
                    this.valueData.Text = CalnoRix.RegMasterShared.RegUtils.ObjectToString(value.Value, true, false);
                    break;
                case RegistryValueKind.MultiString:
                    this.valueTypeComboBox.SelectedIndex = 3;
                    this.multiLineText.Text = CalnoRix.RegMasterShared.RegUtils.ObjectToString(value.Value, true, false);
                    break;
                case RegistryValueKind.QWord:
                    this.valueTypeComboBox.SelectedIndex = 4;
                    this.valueData.Text = CalnoRix.RegMasterShared.RegUtils.ObjectToString(value.Value, true, false);
                    if (!string.IsNullOrEmpty(this.valueData.Text))
                    {
                        this.valueData.Text = this.valueData.Text.Replace("0x", "");
                    }
                    break;
                case RegistryValueKind.String:
                    this.valueTypeComboBox.SelectedIndex = 5;
                    this.valueData.Text = CalnoRix.RegMasterShared.RegUtils.ObjectToString(value.Value, true, false);
                    break;
                // An unknown kind only selects REG_BINARY and loads no data.
                case RegistryValueKind.Unknown:
                    this.valueTypeComboBox.SelectedIndex = 0;
                    break;
                default:
                    break;
            }
            // The name box is read-only, so only this method and InitRegistryDashbordUC set it.
            // Setting it also clears its error through TextChanged.
            this.valueNameTextBox.Text = value.Name;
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
        /// Designer layout. The base group, hex box and multi-line box start hidden and disabled
        /// until a type is chosen. The combo item order here defines the indexes used by
        /// SetValueData.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.decimalRadioBtn = new System.Windows.Forms.RadioButton();
            this.hexBox1 = new Be.Windows.Forms.HexBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.hexRadioBtn = new System.Windows.Forms.RadioButton();
            this.multiLineText = new System.Windows.Forms.TextBox();
            this.valueData = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.valueTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.valueNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // decimalRadioBtn
            // 
            this.decimalRadioBtn.AutoSize = true;
            this.decimalRadioBtn.Location = new System.Drawing.Point(7, 38);
            this.decimalRadioBtn.Name = "decimalRadioBtn";
            this.decimalRadioBtn.Size = new System.Drawing.Size(63, 17);
            this.decimalRadioBtn.TabIndex = 4;
            this.decimalRadioBtn.Text = "Decimal";
            this.decimalRadioBtn.UseVisualStyleBackColor = true;
            this.decimalRadioBtn.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // hexBox1
            // 
            this.hexBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.hexBox1.BytesPerLine = 8;
            this.hexBox1.Enabled = false;
            this.hexBox1.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hexBox1.LineInfoForeColor = System.Drawing.Color.Empty;
            this.hexBox1.LineInfoVisible = true;
            this.hexBox1.Location = new System.Drawing.Point(84, 65);
            this.hexBox1.Name = "hexBox1";
            this.hexBox1.ShadowSelectionColor = System.Drawing.Color.FromArgb(100, 60, 188, 255);
            this.hexBox1.Size = new System.Drawing.Size(434, 140);
            this.hexBox1.StringViewVisible = true;
            this.hexBox1.TabIndex = 0;
            this.hexBox1.UseFixedBytesPerLine = true;
            this.hexBox1.Visible = false;
            this.hexBox1.VScrollBarVisible = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.decimalRadioBtn);
            this.groupBox1.Controls.Add(this.hexRadioBtn);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(409, 93);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(109, 62);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Base";
            this.groupBox1.Visible = false;
            // 
            // hexRadioBtn
            // 
            this.hexRadioBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.hexRadioBtn.AutoSize = true;
            this.hexRadioBtn.Checked = true;
            this.hexRadioBtn.Location = new System.Drawing.Point(7, 19);
            this.hexRadioBtn.Name = "hexRadioBtn";
            this.hexRadioBtn.Size = new System.Drawing.Size(86, 17);
            this.hexRadioBtn.TabIndex = 42;
            this.hexRadioBtn.TabStop = true;
            this.hexRadioBtn.Text = "Hexadecimal";
            this.hexRadioBtn.UseVisualStyleBackColor = true;
            this.hexRadioBtn.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // multiLineText
            // 
            this.multiLineText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.multiLineText.Enabled = false;
            this.multiLineText.Location = new System.Drawing.Point(84, 65);
            this.multiLineText.Multiline = true;
            this.multiLineText.Name = "multiLineText";
            this.multiLineText.Size = new System.Drawing.Size(434, 134);
            this.multiLineText.TabIndex = 1;
            this.multiLineText.Visible = false;
            // 
            // valueData
            // 
            this.valueData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.valueData.Location = new System.Drawing.Point(85, 67);
            this.valueData.Name = "valueData";
            this.valueData.Size = new System.Drawing.Size(433, 20);
            this.valueData.TabIndex = 2;
            this.valueData.TextChanged += new System.EventHandler(this.valueData_TextChanged);
            this.valueData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.valueData_KeyPress);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 70);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 39;
            this.label5.Text = "Value Data:";
            // 
            // valueTypeComboBox
            // 
            this.valueTypeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.valueTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.valueTypeComboBox.FormattingEnabled = true;
            this.valueTypeComboBox.Items.AddRange(new object[] {
            "REG_BINARY",
            "REG_DWORD",
            "REG_EXPAND_SZ",
            "REG_MULTI_SZ",
            "REG_QWORD",
            "REG_SZ"});
            this.valueTypeComboBox.Location = new System.Drawing.Point(84, 38);
            this.valueTypeComboBox.Name = "valueTypeComboBox";
            this.valueTypeComboBox.Size = new System.Drawing.Size(434, 21);
            this.valueTypeComboBox.TabIndex = 5;
            this.valueTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.valueTypeComboBox_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 38;
            this.label4.Text = "Value Type:";
            // 
            // valueNameTextBox
            // 
            this.valueNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.valueNameTextBox.Location = new System.Drawing.Point(84, 9);
            this.valueNameTextBox.Name = "valueNameTextBox";
            this.valueNameTextBox.ReadOnly = true;
            this.valueNameTextBox.Size = new System.Drawing.Size(434, 20);
            this.valueNameTextBox.TabIndex = 4;
            this.valueNameTextBox.TextChanged += new System.EventHandler(this.valueNameTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 37;
            this.label2.Text = "Value Name:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ucChangeValueData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.hexBox1);
            this.Controls.Add(this.multiLineText);
            this.Controls.Add(this.valueData);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.valueTypeComboBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.valueNameTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ucChangeValueData";
            this.Size = new System.Drawing.Size(528, 215);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
