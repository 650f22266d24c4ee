/*
 * Defines the text column that renders store items through SBAItemCell, with settable fonts,
 * colours and paddings whose defaults are set in the constructor. GetCachedBrush keeps one
 * SolidBrush per ARGB value in a static dictionary that lasts for the whole process and is shared
 * with the install cell's painting. Disposing the column disposes its three fonts.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Interoperability;
using CalnoRix.NativeMethods;
using CalnoRix.ZalriVio.UI;
using System.Drawing;
using ZalriVio.Workspaces.Common.UI.Layout.VisualElements;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
        public class SBAItemColumn : DataGridViewTextBoxColumn
        {
            private Color headerColor;
            private Color textColor;
            private Color footerColor;
            private Padding descPadding;
            private Padding tagsPadding;
            private Padding titlePadding;

            public SBAItemColumn()
            {
                CellTemplate = new SBAItemCell();
                HeaderFont = new Font("Segoe UI", 11f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                TextFont = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                FooterFont = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                HeaderColor = Color.SteelBlue;
                TextColor = SystemColors.ControlText;
                FooterColor = Color.DarkGray;

                // Padding arguments are left, top, right, bottom.
                DescriptionPadding = new Padding(15,3,3,15);
                TagsPadding = new Padding(15,3,15,8);
                TitlePadding = new Padding(0,10,0,0);
            }

            public Font HeaderFont{ get;set;}
            public Font TextFont { get; set; }
            public Font FooterFont{ get;set;}

            public Color HeaderColor
            {
                get { return headerColor; }
                set { headerColor = value; }
            }

            public Color TextColor
            {
                get { return textColor; }
                set { textColor = value; }
            }

            public Color FooterColor
            {
                get { return footerColor; }
                set { footerColor = value; }
            }

            public Padding DescriptionPadding
            {
                get { return descPadding; }
                set { descPadding = value; }
            }

            public Padding TagsPadding
            {
                get { return tagsPadding; }
                set { tagsPadding = value; }
            }

            public Padding TitlePadding
            {
                get { return titlePadding; }
                set { titlePadding = value; }
            }

            /// <summary>
            /// Static and not synchronised, so it is meant for the UI thread; entries are kept for
            /// the life of the process, one per distinct colour requested.
            /// </summary>
            static Dictionary<int, Brush> cache = new Dictionary<int, Brush>();
            public static Brush GetCachedBrush(Color c)
            {
                // Keyed by ToArgb, so a named colour and its FromArgb equivalent share one brush
                // even though the Color values are not equal.
                int argb = c.ToArgb();
                Brush result = null;
                if (!cache.TryGetValue(argb, out result))
                {
                    result = new SolidBrush(c);
                    cache[argb] = result;
                }
                return result;
            }
            

            /// <summary>
            /// Fonts are disposed only on explicit disposal, and this includes any font assigned
            /// through the setters, so a font shared with other controls should not be assigned
            /// here.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (HeaderFont != null)
                        HeaderFont.Dispose();

                    if (TextFont != null)
                        TextFont.Dispose();

                    if (FooterFont != null)
                        FooterFont.Dispose();
                }
                base.Dispose(disposing);
            }
      }
}
