using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Calnorix.ZalriVio.Analytic;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Grid;
using log4net;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    /// <summary>
    /// Default extractor, used whenever no other extractor can be found.
    /// </summary>
    public class ControlDataExtractor
    {

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetForegroundWindow();

        public ControlDataExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public virtual AnalyticData ExtractData(Message m, Control c)
        {
            var data = new AnalyticData()
                {
                    ControlName = c.Name,
                    ControlText = c.Text,
                    FormName = GetFormName(),
                    ComponentType = c.GetType().Name.ToString(),
                };
            return data;
        }
        public Control GetActiveForm()
        {
            // The active window of the calling thread is preferred. Falling back to the foreground
            // window covers the case where this thread has no active window; the result is null if
            // neither handle belongs to a control in this process.
            return Control.FromHandle(GetActiveWindow()) ?? Control.FromHandle(GetForegroundWindow());
        }

        public string GetFormName()
        {
            var c = Control.FromHandle(GetActiveWindow()) ?? Control.FromHandle(GetForegroundWindow());

            // An empty string is returned when no form is found.
            return c != null ? c.Name : "";
        }

        public AnalyticData GetFormData()
        {
            Control active = Control.FromHandle(GetForegroundWindow());
            var c = Control.FromHandle(GetActiveWindow()) ?? Control.FromHandle(GetForegroundWindow());
            if (c != null)
            {
                var data = new AnalyticData()
                {
                    FormName = c.Name,
                    ControlText = c.Text,
                };
                return data;
            }
            // Returns null when no window from this process is active or in the foreground.
            return null;
        }

        /// <summary>
        /// The low word of lParam is x and the high word is y. Each is read as a signed 16-bit
        /// value, so off-client positions on other monitors come out negative: for example, a low
        /// word of 0xFFF6 gives x = -10.
        /// </summary>
        public Point GetPoint(Message m) //Gets the x and y coordinates of the mouse position
        {
            ushort xPos, yPos;

            IntPtr lParam = m.LParam; //Storing the value in pointer lParam
            xPos = (ushort)lParam.ToInt64();
            yPos = (ushort)(lParam.ToInt64() >> 16);

            var x = (short)xPos;
            var y = (int)(short)yPos;
            Point p = new Point(x, y);
            return p;
        }

    }

    /// <summary>
    /// Extractor specialized for ToolStrip objects.
    /// </summary>
    public class ToolStripExtractor : ControlDataExtractor
    {
        public ToolStripExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            ToolStrip cons = (ToolStrip)c;
            Point p = GetPoint(m);
            // Returns null when the point is not over an item, for example a gap or the grip, and
            // no data is then recorded.
            ToolStripItem item = cons.GetItemAt(p); // Might be null
            if (item == null)
            {
                return null;
            }

            var data = new AnalyticData()
            {
                ControlName = item.Name,
                ControlText = item.Text,
                FormName = GetFormName(),
                ComponentType = item.GetType().Name.ToString()
            };
            return data;
        }
    }

    /// <summary>
    /// Extractor specialized for SuperTabStrip objects.
    /// </summary>
    public class SuperTabStripExtractor : ControlDataExtractor //SuperTabControl
    {
        public SuperTabStripExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            SuperTabStrip cons = (SuperTabStrip)c;
            // The selected tab is reported, not the tab under the mouse, so the data reflects the
            // selection at the time the message is handled.
            SuperTabItem item = cons.SelectedTab;
            if (item == null)
            {
                return null;
            }
            var data = new AnalyticData()
            {
                ControlName = item.Name,
                ControlText = item.Text,
                FormName = GetFormName(),
                ComponentType = item.GetType().Name.ToString()
            };
            return data;
        }
    }

    /// <summary>
    /// Extractor specialized for RibbonStrip objects.
    /// </summary>
    public class RibbonStripExtractor : ControlDataExtractor
    {
        public RibbonStripExtractor() { }

    }

    /// <summary>
    /// Extractor specialized for RibbonBar objects.
    /// </summary>
    public class RibbonBarStripExtractor : ControlDataExtractor
    {
        public RibbonBarStripExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            
            RibbonBar cons = (RibbonBar)c;
            Point p = GetPoint(m);
            BaseItem item = cons.HitTest(p.X, p.Y);
            if (item == null)
            {
                return null;
            }
            var data = new AnalyticData()
            {
                ControlName = item.Name,
                ControlText = item.Text,
                FormName = GetFormName(),
                ComponentType = item.GetType().Name.ToString()
            };
            return data;
        }
    }

    /// <summary>
    /// Extractor specialized for DataGridView objects.
    /// </summary>
    public class DataGridViewExtractor : ControlDataExtractor
    {
        public DataGridViewExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            DataGridView cons = (DataGridView)c;
            DataGridViewCell item = cons.CurrentCell;
            // Only clicks on button cells are recorded. Other cells, or no current cell, give
            // null.
            if (item is DataGridViewButtonCell)
            {
                var data = new AnalyticData()
                {
                    ControlName = item.OwningColumn.Name,
                    ControlText = "" + item.FormattedValue,
                    FormName = GetFormName(),
                    ComponentType = item.GetType().Name.ToString()
                };
                return data;
            }
			return null;
        }
    }

    /// <summary>
    /// Extractor specialized for DevComponents Bar objects.
    /// </summary>
    public class BarExtractor : ControlDataExtractor
    {
        public BarExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            Bar cons = (Bar)c;

            foreach (var item in cons.Items)
            {
                // Every item is cast to ButtonItem, so a bar holding any other item type throws
                // here.
                var b = (ButtonItem)item;
                if (b.IsMouseDown)
                {
                    var data = new AnalyticData()
                    {
                        ControlName = b.Name,
                        ControlText = b.Text,
                        FormName = GetFormName(),
                        ComponentType = item.GetType().Name.ToString()
                    };
                    return data;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Extractor specialized for DevComponents MenuPanel objects.
    /// </summary>
    public class MenuPanelExtractor : ControlDataExtractor
    {
        public MenuPanelExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            MenuPanel cons = (MenuPanel)c;
            var data = new AnalyticData()
            {
                ControlName = cons.HotSubItem.Name,
                ControlText = cons.HotSubItem.Text,
                FormName = GetFormName(),
                ComponentType = cons.GetType().Name.ToString()
            };
            return data;
        }
    }


    /// <summary>
    /// Extractor specialized for DevComponents ComboBoxEx objects.
    /// </summary>
    public class ComboBoxDataExtractor : ControlDataExtractor
    {
        private log4net.ILog logger = log4net.LogManager.GetLogger("combobox");
        /// <summary>
        /// Keeps the last seen selected index for each combo name, to tell a change from a plain
        /// close. Combos sharing a name share one entry.
        /// </summary>
        Dictionary<String, int> comboSelectedIndex = new Dictionary<string, int>();

        public ComboBoxDataExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            ComboBoxEx cons = (ComboBoxEx)c;
            var activeControl = Control.FromHandle(m.HWnd);
            
            // Assume open
            var action = "Open";

            // Anything other than an open drop-down on the combo itself counts as closing. The
            // very first close of a combo is still reported as Open, because no earlier index
            // exists yet.
            if (activeControl != c || !cons.DroppedDown)
            {
                if (comboSelectedIndex.ContainsKey(cons.Name))
                {
                    if (comboSelectedIndex[cons.Name] != cons.SelectedIndex)
                    {
                        action = "Changed";
                    }
                    else
                    {
                        action = "Closed";
                    }
                }
            }
            // The index is always stored, so the next close compares against the state at this
            // message.
            comboSelectedIndex[cons.Name] = cons.SelectedIndex;
            var data =  new AnalyticData()
            {
                ControlName = cons.Name,
                ControlText = cons.Text,
                FormName = GetFormName(),
                ComponentType = "ComboBox",
                Action = action
            };
            return data;
        }
    }

    /// <summary>
    /// Extractor specialized for SyncFusion TableCell objects. 
    /// </summary>
    public class TableCellExtractor : ControlDataExtractor
    {
        public TableCellExtractor() { }

        /// <summary>
        /// Extracts data from Windows message.
        /// </summary>
        /// <param name="m">Windows message for extraction</param>
        /// <param name="c">The control of the message</param>
        /// <returns>The extracted message</returns>
        public override AnalyticData ExtractData(Message m, Control c)
        {
            GridTableControl gtc = c as GridTableControl;
            Point p = GetPoint(m);
            // The hit element comes from the mouse point, but the column comes from the current
            // cell, so both must refer to the same row and column for the rectangle to be right.
            Element p2 = gtc.PointToNestedDisplayElement(p);
            int gridColumn = gtc.Model.ColIndexToField(gtc.CurrentCell.ColIndex);
            string fieldName = gtc.TableDescriptor.VisibleColumns[gridColumn].Name;
            Rectangle rect = gtc.RecordFieldToRectangle(p2, fieldName);

            Rectangle r2 = CounterRenderer.GetCounterFocuseCueBounds(rect, false, false, false);
            
            // Only clicks inside the counter focus-cue area, the three-dot button, are recorded.
            // Other clicks on the cell return null.
            if(r2.Contains(p) == false)
                return null;

            var data = new AnalyticData()
            {
                ComponentType = "TableCell",
                FormName = GetFormName(),
                ControlName = "Vertical3Dots",
                ControlText = "...",
            };
            return data;
        }
    }
}
