/*
 * User control for editing one window-title rule. The user types keywords into a multiline box,
 * and a subscription on the box copies the text into the NewRule instance. TextIsValid is set
 * directly when an ordinary character key is pressed. After a wildcard, whitespace or control key,
 * ValidateText recomputes it from the whole text. Enter is intercepted so it inserts a line break
 * inside the box instead of reaching the containing form, and OnTextChange lets the host react to
 * every edit.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using System.Dataflow;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.ActiveWindowTitle
{
    public class ucEditWindowTitleRule : System.Windows.Forms.UserControl
    {
        #region Data memebers

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created together with the control and returned by NewRule. The rule passed to the
        /// constructor supplies only the starting title.
        /// </summary>
        readonly ActiveWindowRule _NewRule = new ActiveWindowRule();
        public readonly Source<Fallible> DataValidity;
        private System.Action _OnTextChange;
        private bool _TextIsValid;
        /// <summary>
        /// Set when the last key press was not a plain keyword character, so the next TextChanged
        /// re-checks the entire text.
        /// </summary>
        private bool _IsUserMistake;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtTitleRule;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        #endregion

        public ucEditWindowTitleRule()
        {
            InitializeComponent();
            OnTextChange = null;
        }

        public ucEditWindowTitleRule(ActiveWindowRule rule) : this()
        {
            // The subscription is made before the title is assigned, so that assignment is the
            // first change the handler can receive.
            txtTitleRule.ToSource().Subscribe(NewRule_TitleChanged);
            txtTitleRule.Text = rule.Title;
        }

        #region Public Properties

        public ActiveWindowRule NewRule
        {
            get { return _NewRule; }
        }

        public System.Action OnTextChange
        {
            get
            {
                return _OnTextChange;
            }
            set
            {
                _OnTextChange = value;
            }
        }

        public bool TextIsValid
        {
            get { return _TextIsValid; }
            private set
            {
                _TextIsValid = value;
            }
        }
        #endregion

        #region Private methors

        #region Event Handlers
        private void ucEditWindowTitleRule_Load(object sender, EventArgs e)
        {
            // Focus moves into the box only when a title was preloaded.
            if (!string.IsNullOrEmpty(txtTitleRule.Text))
            {
                txtTitleRule.Select();
            }           
        }

        private void ValidateText()
        {
            // Check that the user entered at least one keyword besides wildcards and whitespace
            var titleRule = this.txtTitleRule.Text.Split(new char[] { '*', '\r', '\n', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Splitting on '*', tabs, spaces and line breaks leaves only keywords. "secret*"
            // yields ["secret"] and is valid, while "* *" yields nothing and is invalid.
            this.TextIsValid = (titleRule.Length != 0);
            _IsUserMistake = false;
        }
        
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // handle Enter in the rule textbox by inserting a line-break at the caret
            if (this.ActiveControl == this.txtTitleRule)
            {
                if (keyData == (Keys.Enter))
                {
                    // Example: in "abcdef" with SelectionStart 2 and SelectionLength 2, the text
                    // becomes "ab", a line break, then "ef". The caret lands just after the
                    // inserted line break, at 2 plus the newline length.
                    var srtStart = this.txtTitleRule.SelectionStart;
                    var srtEnd = this.txtTitleRule.SelectionStart + this.txtTitleRule.SelectionLength;
                    var textFirstPart = this.txtTitleRule.Text.Substring(0, srtStart);
                    var textSecondPart = (this.txtTitleRule.Text.Substring(srtEnd, this.txtTitleRule.Text.Length - srtEnd));
                    this.txtTitleRule.Text = textFirstPart + Environment.NewLine + textSecondPart;
                    this.txtTitleRule.SelectionStart = srtStart + Environment.NewLine.Length;
                    // Returning true marks Enter as handled, so the base processing never sees it.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            // The callback runs after any revalidation, so a host that reads TextIsValid from it
            // sees the updated value.
            if (this._IsUserMistake)
            {
                this.ValidateText();
            }
            if (_OnTextChange != null)
            {
                _OnTextChange();
            }
        }

        private void txtTitleRule_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any letter, digit, symbol or punctuation other than '*' proves a keyword is present.
            // '*', spaces, Backspace and other control keys instead defer to a full revalidation
            // on the next text change.
            if (Char.IsLetterOrDigit(e.KeyChar) || Char.IsSymbol(e.KeyChar) || Char.IsPunctuation(e.KeyChar))
            {
                if (e.KeyChar != '*')
                {
                    this.TextIsValid = true;
                    this._IsUserMistake= false;
                    return;
                }
            }
            this._IsUserMistake = true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtTitleRule = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtTitleRule);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(613, 401);
            this.panel1.TabIndex = 0;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(177, 320);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(102, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "Active Application Title";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(177, 340);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(81, 13);
            this.label11.TabIndex = 20;
            this.label11.Text = "[Hidden by rule]";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(177, 360);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(113, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "confidential Document";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(21, 360);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(113, 13);
            this.label9.TabIndex = 18;
            this.label9.Text = "confidential Document";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(21, 340);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(92, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "Private Document";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(21, 320);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 13);
            this.label7.TabIndex = 16;
            this.label7.Text = "Actual Application Title";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label6.Location = new System.Drawing.Point(21, 270);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "*private*";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label5.Location = new System.Drawing.Point(21, 290);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "confidential";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 220);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "secret*";
            // 
            // txtTitleRule
            // 
            this.txtTitleRule.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtTitleRule.Border.Class = "TextBoxBorder";
            this.txtTitleRule.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtTitleRule.DisabledBackColor = System.Drawing.Color.White;
            this.txtTitleRule.ForeColor = System.Drawing.Color.Black;
            this.txtTitleRule.Location = new System.Drawing.Point(21, 58);
            this.txtTitleRule.Multiline = true;
            this.txtTitleRule.Name = "txtTitleRule";
            // 
            // 
            // 
            this.txtTitleRule.PreventEnterBeep = true;
            this.txtTitleRule.Size = new System.Drawing.Size(419, 121);
            this.txtTitleRule.TabIndex = 12;
            this.txtTitleRule.TextChanged += new System.EventHandler(this.txtText_TextChanged);
            this.txtTitleRule.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTitleRule_KeyPress);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label4.Location = new System.Drawing.Point(21, 250);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(181, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Example: For the following rule";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 200);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(196, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Add one or more keywords, for example:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Keywords:";
            // 
            // ucEditWindowTitleRule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Name = "ucEditWindowTitleRule";
            this.Size = new System.Drawing.Size(613, 401);
            this.Load += new System.EventHandler(this.ucEditWindowTitleRule_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void NewRule_TitleChanged(string value)
        {
            NewRule.Title = value;
            Fallible.Success("");
        }

        #endregion
    }
}
