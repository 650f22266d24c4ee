#if !COMPACT45
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using log4net;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
#endif

namespace paConsole.UI
{
#if !COMPACT45
    public class RibbonBarStripExtractor : ControlDataExtractor
    {
        public RibbonBarStripExtractor()
        {
        }

        public override AnalyticData ExtractData(Message m, Control c)
        {
            RibbonBar targetux = (RibbonBar)c;
            var pointval = this.GetPoint(m);
            var controldata = targetux.HitTest(pointval.X, pointval.Y);
            if (controldata == null)
            {
                return null;
            }
            return new AnalyticData()
            {
                ControlName = controldata.Name,
                ControlText = controldata.Text,
                FormName = GetFormName(),
                ComponentType = controldata.GetType().Name.ToString()
            };
        }
    }

    public class DataGridViewExtractor : ControlDataExtractor
    {
        public DataGridViewExtractor() 
        {

        }
        public override AnalyticData ExtractData(Message m, Control c)
        {
            DataGridView dgdata = (DataGridView)c;
            DataGridViewCell cell = dgdata.CurrentCell;
            if(cell is DataGridViewButtonCell)
            {
                return new AnalyticData()
                {
                    ControlName = cell.OwningColumn.Name,
                    ControlText = cell.FormattedValue?.ToString() ?? "",
                    FormName = GetFormName(),
                    ComponentType = cell.GetType().Name.ToString()
                };
            }
            return null;
        }
    }

    public class BarExtractor : ControlDataExtractor
    {
        public BarExtractor() 
        {

        }
        public override AnalyticData ExtractData(Message m, Control c)
        {
            foreach (object item in ((Bar)c).Items)
            {
                ButtonItem magnetbutton = (ButtonItem)item;
                if (magnetbutton.IsMouseDown)
                {
                    return new AnalyticData()
                    {
                        ControlName = magnetbutton.Name,
                        ControlText = magnetbutton.Text,
                        FormName = GetFormName(),
                        ComponentType = item.GetType().Name.ToString()
                    };                   
                }
            }
            return null;
        }
    }

    public class MenuPanelExtractor : ControlDataExtractor
    {
        public MenuPanelExtractor() 
        { 
        }

        public override AnalyticData ExtractData(Message m, Control c)
        {
            MenuPanel data = (MenuPanel)c;
            return new AnalyticData()
            {
                ControlName = data.HotSubItem?.Name,
                ControlText = data.HotSubItem?.Text,
                FormName = GetFormName(),
                ComponentType = data.GetType().Name.ToString()
            };
        }
    }


    public class ComboBoxDataExtractor : ControlDataExtractor
    {
        ILog logger = LogManager.GetLogger("combobox");

        private readonly Dictionary<string, int> comboboxIndices = new Dictionary<string, int>();
        
        public ComboBoxDataExtractor()
        {
        }
       
        public override AnalyticData ExtractData(Message m, Control c)
        {
            ComboBoxEx comboBoxEx = (ComboBoxEx)c;
            Control control = Control.FromHandle(m.HWnd);

            string action = "Open";
            //close event
            if (!((control == ((Control)comboBoxEx) && comboBoxEx.DroppedDown)))
            {
                if (comboboxIndices.ContainsKey(((Control)comboBoxEx).Name))
                {
                    if (comboboxIndices[((Control)comboBoxEx).Name] != comboBoxEx.SelectedIndex)
                    {
                        action = "Changed";
                    }
                    else
                    {
                        action = "Closed";
                    }
                }
            }
            comboboxIndices[((Control)comboBoxEx).Name] = comboBoxEx.SelectedIndex;

            return new AnalyticData()
            {
                ControlName = ((Control)comboBoxEx).Name,
                ControlText = ((Control)comboBoxEx).Text,
                FormName = GetFormName(),
                ComponentType = "ComboBox",
                Action = action
            };
        }
    }

    public class TableCellExtractor : ControlDataExtractor
    {
        public TableCellExtractor()
        {

        }
        public override AnalyticData ExtractData(Message m, Control c)
        {
            GridTableControl gridTable = c as GridTableControl;
            var xypoint = this.GetPoint(m); 
            Element gridelement = gridTable.PointToNestedDisplayElement(xypoint);
            int index = gridTable.Model.ColIndexToField(gridTable.CurrentCell.ColIndex);
            string headerName = gridTable.TableDescriptor.VisibleColumns[index].Name;

            Rectangle rectangle = CounterRenderer.GetCounterFocuseCueBounds(gridTable.RecordFieldToRectangle(gridelement, headerName), false, false, false);

            if (rectangle.Contains(xypoint))
            {
                return new AnalyticData()
                {
                    ComponentType = "TableCell",
                    FormName = GetFormName(),
                    ControlName = "Vertical3Dots",
                    ControlText = "..."
                };
            }
            
            return null;
        }
    }

#endif
}
