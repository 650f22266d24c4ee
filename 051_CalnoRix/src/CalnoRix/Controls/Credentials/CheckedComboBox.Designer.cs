namespace CalnoRix.Controls.Credentials;

partial class CheckedComboBox
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        _comboBox = new System.Windows.Forms.ComboBox();
        _dropdownCheckedListBox = new Scheduling.DropdownCheckedListBox();
        SuspendLayout();
        // 
        // comboBox
        // 
        _comboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _comboBox.FormattingEnabled = true;
        _comboBox.Location = new System.Drawing.Point(0, 0);
        _comboBox.Margin = new System.Windows.Forms.Padding(0);
        _comboBox.Name = "comboBox";
        _comboBox.Size = new System.Drawing.Size(163, 21);
        _comboBox.TabIndex = 0;
        // 
        // dropdownCheckedListBox
        // 
        _dropdownCheckedListBox.FormattingEnabled = true;
        _dropdownCheckedListBox.HorizontalScrollbar = true;
        _dropdownCheckedListBox.Location = new System.Drawing.Point(0, 0);
        _dropdownCheckedListBox.Margin = new System.Windows.Forms.Padding(0);
        _dropdownCheckedListBox.Name = "dropdownCheckedListBox";
        _dropdownCheckedListBox.Size = new System.Drawing.Size(163, 4);
        _dropdownCheckedListBox.TabIndex = 1;
        _dropdownCheckedListBox.Visible = false;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Controls.Add(_dropdownCheckedListBox);
        Controls.Add(_comboBox);
        Name = "CheckedComboBox";
        Size = new System.Drawing.Size(163, 21);
        ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ComboBox _comboBox;
    private Scheduling.DropdownCheckedListBox _dropdownCheckedListBox;


}
