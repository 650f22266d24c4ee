/*
 * Edits a registry "create value" action: the key and value name come from ucSelectValue, the type
 * from valueTypeComboBox, and the data from one of three editors, which are hexBox for REG_BINARY,
 * multiLineText for REG_MULTI_SZ and the single-line valueData for every other type.
 * valueTypeComboBox_SelectedIndexChanged decides which editor is visible, and both
 * InitFormPropertyBag and SetProperties choose the data format by testing those Visible flags, so
 * the type must be selected first. For DWORD and QWORD, the base radio buttons,
 * currentNumberFormat and TryGetValue keep valueData's text parseable in the chosen base.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;
using CalnoRix.ZalriVio.Instructions;
using Be.Windows.Forms;
using CalnoRix.Common;
using CalnoRix.RegMasterShared;
using paConsole.UI.ActionsUIComponents.Regsitry;

namespace paConsole.UI.ActionsUIComponents
{
	[System.ComponentModel.ToolboxItem(false)]
	public partial class ucRegCreateValue : UserControl, IActionUIComponent
	{
		/// <summary>
		/// The base the text in valueData is currently written in; it starts as hex to match
		/// hexRadioBtn being checked in the designer, and only ConvertNumberFormat changes it.
		/// </summary>
		private NumberStyles currentNumberFormat = NumberStyles.HexNumber;
		private Image image;
		// The value type shown before the last type change, so a QWORD to DWORD change can be seen.
		private RegistryValueKind OldValue;
		// The characters a number may be typed with in each base (compared lower-cased).
		private const string strHex = "0123456789abcdef";
		private const string strDec = "0123456789";

		public ucRegCreateValue(bool isMachineView)
		{
			InitializeComponent();
			// Overrides the designer's IsMachine = false with the caller's view.
			ucSelectValue.IsMachine = isMachineView;
			// Gives the hex editor a one-byte provider so the DynamicByteProvider casts in
			// InitFormPropertyBag and SetProperties find one; loaded bytes are appended after that
			// byte.
			hexBox.ByteProvider = new Be.Windows.Forms.DynamicByteProvider(new byte[1]);
		}

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		//This function is used to update UI whem hist ActionPropertyBag has data. It is responsible to initiate the UI from existing data in Action Property Bag
		public void InitFormPropertyBag(InitActionUIArgs args)
		{
			ActionProperty tmpActionProperty;
			if (args.PropertyBag.TryGetValue("keypath", out tmpActionProperty))
				ucSelectValue.KeyPath = tmpActionProperty.GetValue() as string;

			if (args.PropertyBag.TryGetValue("valuename", out tmpActionProperty))
			{
				paRegistryValueDetails operationValue = tmpActionProperty.GetValue() as paRegistryValueDetails;
				if (operationValue == null)
					return;

                operationValue.DecodeName();
                // Setting SelectedItem raises SelectedIndexChanged, which shows the editor for
                // this kind; the Visible tests below depend on that having run.
                valueTypeComboBox.SelectedItem = RegUtils.RegistryValueKindToString(operationValue.ValueKind);
				
				
				object objValue = operationValue.GetValue();
				// Each string is followed by CRLF, so {"a","b"} becomes "a\r\nb\r\n".
				if (multiLineText.Visible == true)
                {
                    var arr = objValue as string[];
                    if (arr != null)
                        foreach (var item in arr)
                            multiLineText.Text += item + "\r\n";
                }
                else if (hexBox.Visible == true)
                {
                    var arr = objValue as byte[];
                    if (arr == null) return;
                    ((DynamicByteProvider)hexBox.ByteProvider).Bytes.AddRange(arr);
                }
                else
                {
					// The saved base is restored before formatting so ObjectToString renders the
					// number in that base.
					if (args.PropertyBag.TryGetValue("hexradiobtn", out tmpActionProperty))
						hexRadioBtn.Checked = Convert.ToBoolean(tmpActionProperty.GetValue());

                    valueData.Text = RegUtils.ObjectToString(objValue, hexRadioBtn.Checked, true);
                }
			}
		}

		/// <summary>
		/// This function is called when "OK" button is pressed in Action Editor form. 
		/// This function fills up the ActionConfig object with user entered data.
		/// </summary>
		public void SetProperties(ActionConfig oActionConfig)
		{
			oActionConfig.SetProperty("opCode", Convert.ToInt32(eRegRequests.CreateValue));
			// The first backslash-separated segment is the hive, e.g. "HKLM\Software\X" gives
			// hiveName "HKEY_LOCAL_MACHINE" and path "Software\X"; KeyPath needs a backslash after
			// the hive, or Remove's count exceeds the length and it throws.
			string[] arr = ucSelectValue.KeyPath.Split('\\');
			string path = ucSelectValue.KeyPath.Remove(0, arr[0].Length + 1);
			oActionConfig.SetProperty("keyPath", ucSelectValue.KeyPath);
            oActionConfig.SetProperty("hiveName", FixHiveName(arr[0]));
			oActionConfig.SetProperty("path", path);

			paRegistryValueDetails valueDetails = new paRegistryValueDetails() { Name = ucSelectValue.ValueName, ValueKind = RegUtils.StringToRegistryValueKind(valueTypeComboBox.Text) };
			// The name is encoded before storing; InitFormPropertyBag reverses this with
			// DecodeName.
			valueDetails.EncodeName();

			object data;
			if (multiLineText.Visible == true)
            {
                // Splitting text that ends in CRLF yields a trailing empty element, e.g.
                // "a\r\nb\r\n" gives {"a","b",""}.
                data = System.Text.RegularExpressions.Regex.Split(multiLineText.Text, "\r\n");
            }
            else if (hexBox.Visible == true)
            {
                data = ((DynamicByteProvider)hexBox.ByteProvider).Bytes.GetBytes();
            }
            else
            {
				// The base is stored only for the single-line editor, the one case where
				// InitFormPropertyBag reads it back.
				oActionConfig.SetProperty("hexRadioBtn", hexRadioBtn.Checked);
                data = RegUtils.StringToObject(valueData.Text, valueTypeComboBox.Text, hexRadioBtn.Checked);
            }
			valueDetails.SetValue(data);
			oActionConfig.SetProperty("valueName", valueDetails);
		}

		/// <summary>
		/// This function is called when "OK" button is pressed in Action Editor form.
		/// 
		/// The fucntinallity used to check validity of data in Properties Tab
		/// </summary>
		/// <remarks>
		/// In case data is invalid, please throw exception relevant to issue.
		/// Action Editor Form will catch the exception and Error Provider on top
		/// the data control will show exception message.
		/// </remarks>
		public bool ValidateProperties(ActionConfig oActionConfig)
		{
			// Failures are reported by throwing so the editor form can show the message; the
			// method otherwise returns true.
			if (string.IsNullOrEmpty(ucSelectValue.KeyPath) || string.IsNullOrEmpty(ucSelectValue.ValueName))
			{
				throw new Exception("Please enter valid and exist value.");
			}
			else if(valueTypeComboBox.SelectedIndex < 0)
			{
				throw new Exception("Please select valid value type.");
			}
            return true;
        }

		private void valueTypeComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// An empty string clears any error shown earlier.
			errorProvider.SetError(valueTypeComboBox, valueTypeComboBox.SelectedIndex == -1 ? "Please choose the value type." : "");
		}

		private void valueData_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			errorProvider.SetError(valueData, valueData.Text.Trim().Length == 0 ? "Please enter the value data." : "");
		}

        #region little help functions
		private void valueTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// valueData stays visible whenever neither multiLineText nor hexBox is, which covers
			// REG_SZ, REG_EXPAND_SZ and no selection.
			groupBox1.Visible = groupBox1.Enabled = (valueTypeComboBox.Text == "REG_DWORD" || valueTypeComboBox.Text == "REG_QWORD");
			multiLineText.Visible = multiLineText.Enabled = valueTypeComboBox.Text == "REG_MULTI_SZ";
            hexBox.Enabled = hexBox.Visible = valueTypeComboBox.Text == "REG_BINARY";
            valueData.Enabled = valueData.Visible = !multiLineText.Visible && !hexBox.Visible;

			// Only the QWORD to DWORD change can leave text that no longer fits: hex "1FFFFFFFF"
			// fails the uint parse and is cleared, while widening needs no check.
			if(ValueKind == RegistryValueKind.DWord && OldValue == RegistryValueKind.QWord)
			{
				ConvertDataToCurrentNumberFormat();
			}

            // Updated last so the next change compares against this type.
            OldValue = ValueKind;
		}

        private void ConvertDataToCurrentNumberFormat()
        {
            object outData;
            if(!TryGetValue(valueData.Text, out outData))
            {
                valueData.Text = "";
            }
        }

        /// <summary>
        /// Applies only while the base group is enabled (DWORD/QWORD). It builds the text the key
        /// would produce as if typed at the end, or with the last character removed for backspace
        /// (8), and drops the key if that text does not parse; e.g. decimal "4294967295" plus "0"
        /// overflows uint and is rejected.
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(groupBox1.Enabled)
            {
                string text = valueData.Text;
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(text);

				if(e.KeyChar != 8)
				{
					builder.Append(e.KeyChar);
				}
				else if(e.KeyChar == 8 && text.Length > 0)
				{
					builder.Remove(builder.Length - 1, 1);
				}

				text = builder.ToString();
				object value = null;
				if(!TryGetValue(text, out value))
				{
					e.Handled = true;
					return;
				}

				if(hexRadioBtn.Checked == true)
				{
					// Characters are checked lower-cased against the base's digit set, and
					// backspace is always allowed.
					if(!strHex.Contains(e.KeyChar.ToString().ToLower()) && e.KeyChar != 8)
					{
						e.Handled = true;
						return;
					}
				}
				else if(decimalRadioBtn.Checked == true)
				{
					if(!strDec.Contains(e.KeyChar.ToString().ToLower()) && e.KeyChar != 8)
					{
						e.Handled = true;
						return;
					}
				}
			}
		}
        #endregion

        private RegistryValueKind ValueKind
        {
            get
            {
                return RegUtils.ValueKindFromString(valueTypeComboBox.Text);
            }
        }

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radioBtn = sender as RadioButton;
            if (radioBtn == null)
                return;

            // Both radios raise CheckedChanged on check and uncheck; toFormat is the base of
            // whichever radio is now checked (hex checked or decimal unchecked gives HexNumber,
            // the other two give Integer), so the second event of a pair equals
            // currentNumberFormat and returns.
            NumberStyles hexFormat = (radioBtn == hexRadioBtn) ? NumberStyles.HexNumber : NumberStyles.Integer;
            NumberStyles decFormat = (radioBtn == hexRadioBtn) ? NumberStyles.Integer : NumberStyles.HexNumber;

            NumberStyles toFormat = (radioBtn.Checked) ? hexFormat : decFormat;

            if (toFormat == currentNumberFormat)
                return;

            ConvertNumberFormat(currentNumberFormat, toFormat);
        }

        public bool TryGetValue(string valueText, out object oData)
        {
            // The style follows hexRadioBtn: HexNumber when checked, Integer otherwise.
            return TryGetValue(valueText,
                (hexRadioBtn.Checked)? NumberStyles.HexNumber : NumberStyles.Integer,
                out oData);
        }

        public bool TryGetValue(string valueText, NumberStyles ns, out object oData)
        {
            oData = null;
            // Empty text counts as a valid zero, so backspacing the box to empty is allowed.
            if(string.IsNullOrEmpty(valueText))
            {
                oData = 0;
                return true;
            }

			// For kinds other than DWORD and QWORD nothing is parsed, and the result is true with
			// oData null.
			RegistryValueKind kind = RegUtils.ValueKindFromString(valueTypeComboBox.Text);
			if (kind == RegistryValueKind.DWord)
            {
                uint data;
                // NumberStyles.HexNumber accepts bare hex digits with no "0x" prefix.
                if (!uint.TryParse(valueText, ns, CultureInfo.CurrentCulture, out data))
                    return false;

                oData = data;

            }
            else if (kind == RegistryValueKind.QWord)
            {
                ulong data;
                if(!ulong.TryParse(valueText, ns, CultureInfo.CurrentCulture, out data))
                    return false;

                oData = data;
            }

            return true; ;
        }

        private void ConvertNumberFormat(NumberStyles from, NumberStyles to)
        {
            string strValueData = valueData.Text;
            if (string.IsNullOrEmpty(strValueData))
                return;

            // Set before parsing, so the tracked base follows the radio even when the text is
            // cleared below.
            currentNumberFormat = to;
            object value;
            // The text is parsed in the old base and rewritten in the new one, e.g. DWORD hex "FF"
            // parses to 255 and becomes "255" in decimal.
            if (!TryGetValue(strValueData, from, out value))
            {
                valueData.Text = "";
                return;
            }

			if (ValueKind == RegistryValueKind.DWord)
                valueData.Text = (to == NumberStyles.HexNumber) ? ((uint)value).ToString("X") : value.ToString();
            else
                valueData.Text = (to == NumberStyles.HexNumber) ? ((ulong)value).ToString("X") : value.ToString();
        }

        private string FixHiveName(string hive)
        {
            // Short aliases are expanded; any other hive name is returned unchanged.
            if (hive == "HKCU") return "HKEY_CURRNET_USER";
            if (hive == "HKLM") return "HKEY_LOCAL_MACHINE";
            return hive;
        }

    }
}
