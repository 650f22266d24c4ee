/*
 * Builds AnalyticData records describing the control that a Windows Forms message was aimed at,
 * along with the name of the current form. The base ExtractData reads name, text and type from the
 * control itself. Subclasses override it to report the toolstrip item under the message point, or
 * the selected SuperTabStrip tab, and return null when there is none. Form lookup maps the Win32
 * active window, or else the foreground window, back to a WinForms control.
 */
using System;
using System.Runtime.InteropServices;
using Calnorix.ZalriVio.Analytic;
using log4net;
using System.ServiceModel;
using DevComponents.DotNetBar;
using CalnoRix.Configuration;
using paCommon.Core.ComputerTypes;
using paCommon.Core.LDAP;

namespace paConsole.UI
{
    public class ControlDataExtractor
    {

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        private static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        private static extern IntPtr GetForegroundWindow();

        public virtual AnalyticData ExtractData(System.Windows.Forms.Message m, System.Windows.Forms.Control c)
        {
            AnalyticData analyticData = new AnalyticData
            {
                ControlName = c.Name,
                ControlText = c.Text,
                FormName = this.GetFormName(),
                ComponentType = c.GetType().Name.ToString()
            };
            return  analyticData;
        }


        public System.Windows.Forms.Control GetActiveForm()
        {
            // Control.FromHandle returns null for a handle with no WinForms control in this
            // process, so the foreground window is tried only when the active window gives
            // nothing.
            return System.Windows.Forms.Control.FromHandle(GetActiveWindow()) ?? System.Windows.Forms.Control.FromHandle(GetForegroundWindow());
        }

        public string GetFormName()
        {
            var activeForm = GetActiveForm();
            if (activeForm != null)
            {
                return activeForm.Name;
            }
            // An empty string, not null, is the form name when no window maps to a control.
            return "";
        }

        public AnalyticData GetFormData()
        {
            var foregroundForm = System.Windows.Forms.Control.FromHandle(GetForegroundWindow());
            var activeForm = GetActiveForm() ?? foregroundForm;
            if (activeForm != null)
            {
                AnalyticData analyticData = new AnalyticData
                {
                    FormName = activeForm.Name,
                    ControlText = activeForm.Text,
                };
                return analyticData;
            }
            // Null means neither window maps to a WinForms control.
            return null;
        }

        public System.Drawing.Point GetPoint(System.Windows.Forms.Message m)
        {
            IntPtr l = m.LParam;
            // LParam packs x in its low 16 bits and y in the next 16.
            var lo = (ushort)((long)l);
            var hi = (ushort)(((long)l) >> 16);

            // Casting to short keeps negative coordinates, e.g. LParam 0x0032FFF6 gives lo 0xFFF6,
            // so x is -10 and y is 50.
            var i1 = (short)lo;
            var i2 = (short)hi;
            return new System.Drawing.Point(i1,i2);
        }
    }



    public class ToolStripExtractor : ControlDataExtractor
    {
        public override AnalyticData ExtractData(System.Windows.Forms.Message m, System.Windows.Forms.Control c)
        {
            // The cast throws if c is not a ToolStrip, so callers must choose this extractor by
            // control type.
            System.Windows.Forms.ToolStripItem toolStripItem = ((System.Windows.Forms.ToolStrip)c).GetItemAt(this.GetPoint(m));
            if (toolStripItem == null)
            {
                return null;
            }
            AnalyticData analyticData = new AnalyticData
            {
                ControlName = toolStripItem.Name,
                ControlText = toolStripItem.Text,
                FormName = this.GetFormName(),
                ComponentType = toolStripItem.GetType().Name.ToString(),
            };
            return analyticData;
        }
    }

    public class SuperTabStripExtractor : ControlDataExtractor
    {
        public override AnalyticData ExtractData(System.Windows.Forms.Message m, System.Windows.Forms.Control c)
        {
            // The message point is ignored here, and the currently selected tab is reported
            // instead.
            SuperTabItem data = ((SuperTabStrip)c).SelectedTab;
            if (data == null)
            {
                return null;
            }

            AnalyticData analyticData = new AnalyticData
            {
                ControlName = data.Name,
                ControlText = data.Text,
                FormName = this.GetFormName(),
                ComponentType = data.GetType().Name.ToString(),
            };
            return analyticData;
        }
    }

    /// <summary>
    /// Adds no overrides, so it behaves exactly like the base extractor.
    /// </summary>
    public class RibbonStripExtractor : ControlDataExtractor
    {

    }

}
