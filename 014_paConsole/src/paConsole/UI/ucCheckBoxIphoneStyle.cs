/*
 * A user control that pairs a text label with a switch button inside a two-column table. IsCheck
 * reads and writes the switch's Value directly. Each ValueChanged from the switch is passed on to
 * subscribers through the public CheckChanged event, which is stored in a private delegate field.
 * With AutoSize on, changing the text or turning AutoSize on resizes the control to fit the
 * measured text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI
{
   public partial class ucCheckBoxIphoneStyle : System.Windows.Forms.UserControl
   {
      #region fields

      event EventHandler<SwitchChangeEventArgs> CheckChangedControl;

      #endregion

      public ucCheckBoxIphoneStyle()
      {
         this.InitializeComponent();

         // This must run after InitializeComponent, because IsCheck writes straight to the switch
         // that it creates.
         IsCheck = false;
      }

      #region properties

      public bool IsCheck
      {
         set
         {
            this.sxSwitchButton1.Value = value;
         }

         get
         {
            return this.sxSwitchButton1.Value;
         }
      }

      /// <summary>
      /// Setting the text with AutoSize on resizes the control at once, keeping its current height.
      /// </summary>
      public string sText
      {
         set
         {
            this.labelX1.Text = value;

            if (this.AutoSize)
               this.Size = GetSize();
         }

         get
         {
            return this.labelX1.Text;
         }
      }

      #endregion

      protected override void OnAutoSizeChanged(EventArgs e)
      {
         base.OnAutoSizeChanged(e);

         if (this.AutoSize)
            this.Size = GetSize();
      }

      private Size GetSize()
      {
         Graphics g = this.labelX1.CreateGraphics();

         try
         {
            SizeF size = g.MeasureString(this.labelX1.Text, this.labelX1.Font);

            Padding padding = this.Margin;

            // Width is the measured text width plus the switch width plus the left margin plus
            // twice the right margin.
            return new Size((int)size.Width + this.sxSwitchButton1.Width + padding.Left + padding.Right * 2, this.Height);
         }
         finally
         {
            g.Dispose();
         }
      }

      #region events

      public event EventHandler<SwitchChangeEventArgs> CheckChanged
      {
         add { CheckChangedControl += value; }
         remove { CheckChangedControl -= value; }
      }

      void OnCheckChanged(SwitchChangeEventArgs e)
      {
         if (CheckChangedControl != null)
            CheckChangedControl(this, e);
      }

      /// <summary>
      /// The switch's new value is not copied into the arguments, so handlers read IsCheck to get
      /// the state.
      /// </summary>
      private void sxSwitchButton1_ValueChanged(object sender, EventArgs e)
      {
         OnCheckChanged(new SwitchChangeEventArgs());
      }

      #endregion
   }
}
