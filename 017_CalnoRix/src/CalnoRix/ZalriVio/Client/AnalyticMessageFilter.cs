/*
 * Watches the application's window messages. It turns left-button releases into analytics "event"
 * reports and changes of form into "screenview" reports, sent through the analytic provider.
 * PreFilterMessage hands each message to ExtractAnalyticData. That method resolves the clicked
 * control, picks an extractor by control type from writeStrategy, sends the click report and then
 * calls ExtractForm. ExtractForm is also reached from message 799, from the UI manager's view
 * changes and from form activation. It builds data for the active form, decorates the main form's
 * name from the current pane and views, and sends a screenview only when that name differs from
 * the last one sent. Each entry path catches and discards exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Core;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using log4net;
using CalnoRix.ZalriVio.Client.Analytics;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms;
using System.Runtime.InteropServices;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    public class AnalyticMessageFilter : IMessageFilter
    {
        private const int WM_LBUTTONUP = 514;
        private const int WM_LBUTTONDOWN = 513;

        /// <summary>
        /// GetActiveWindow returns the handle of the active window attached to the calling thread.
        /// ControlFromPointHack uses it as the parent to search.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        private static extern IntPtr GetActiveWindow();

        private ILog log = LogManager.GetLogger("AnalyticMessageFilter");
        /// <summary>
        /// Stays true until the first screenview is sent. IsFirstScreenView then clears it and
        /// marks that report with StartEndSession "start", so only one report per filter instance
        /// carries the mark.
        /// </summary>
        private bool firstScreenView = true;
        /// <summary>
        /// Holds the form name of the last screenview sent. Because it starts empty, the first form
        /// with a non-empty name triggers a report, and repeating the same name sends nothing.
        /// </summary>
        private string currentControlName = "";

        /// <summary>
        /// Maps a control type to the extractor that reads its click data. FrindStrategy also
        /// accepts subclasses, so a class derived from Button uses the Button entry.
        /// </summary>
        private Dictionary<Type, ControlDataExtractor> writeStrategy = new Dictionary<Type, ControlDataExtractor>();

        private IViewConsumer viewConsumer;
        private IAnalyticProvider provider;

        private IUIManager uiManager;

        public AnalyticMessageFilter(IAnalyticProvider provider, IViewConsumer consumer, IUIManager uiManager)
        {
            this.provider = provider;

            this.viewConsumer = consumer;
            this.uiManager = uiManager;

            // Button, ButtonX and LinkLabel share the plain ControlDataExtractor. The other
            // registered types get specialised extractors.
            writeStrategy.Add(typeof(SuperTabStrip), new SuperTabStripExtractor());
            writeStrategy.Add(typeof(ToolStrip), new ToolStripExtractor());

            writeStrategy.Add(typeof(DataGridView), new DataGridViewExtractor());
            writeStrategy.Add(typeof(RibbonBar), new RibbonBarStripExtractor());
            writeStrategy.Add(typeof(RibbonStrip), new RibbonStripExtractor());
            writeStrategy.Add(typeof(Button), new ControlDataExtractor());
            writeStrategy.Add(typeof(ButtonX), new ControlDataExtractor());
            writeStrategy.Add(typeof(Bar), new BarExtractor());
            writeStrategy.Add(typeof(MenuPanel), new MenuPanelExtractor());
           
            writeStrategy.Add(typeof(LinkLabel), new ControlDataExtractor());
            writeStrategy.Add(typeof(ComboBoxEx), new ComboBoxDataExtractor());

            writeStrategy.Add(typeof(GridTableControl), new TableCellExtractor());
            

            // Each view switch in the UI manager reruns form extraction, so a screenview can be
            // sent without any click.
            uiManager.ViewChanged += UiManager_ViewChanged;
        
        }

        private void UiManager_ViewChanged(object sender, ChangeViewEventArgs e)
        {
            // Exceptions are discarded so that a reporting failure does not propagate back into
            // whatever raised ViewChanged.
            try
            {
                ExtractForm();
            }
            catch
            {
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            // This bit is here to prevent the Analytic code from modifying the message.
            // For some reason making  PreFilterMessage(Message m) call here caused a hang
            // on lblRollback being enabled/disabled.  I could not figure out what was going
            // on to cause this. Its ugly but we have to do it this way.
            Message newM = m;
            ExtractAnalyticData(newM);
            // Returning false leaves the message unfiltered, so it is still dispatched to its
            // window as usual.
            return false;
        }

        public void ExtractAnalyticData(System.Windows.Forms.Message m)
        {
            try
            {
                // Only the button release is handled, so each click yields at most one event
                // report.
                if (m.Msg == WM_LBUTTONUP)
                {
                    Control control = ReadControl(ref m);
                    // With no managed control and no ribbon match, the click cannot be attributed
                    // to anything, so nothing is sent.
                    if (control == null)
                    {
                        return;
                    }

                    ControlDataExtractor writer = FrindStrategy(control);

                    // If the control's type has no entry in writeStrategy, both the click report
                    // and the form check are skipped.
                    if (writer != null)
                    {
                        SendAnalyticSuperTab(m, control, writer);
                        // After the event is sent, this checks whether the active form's name
                        // changed and reports a screenview if it did.
                        ExtractForm();
                     }
                }
                else if (m.Msg == 799)
                {
                    // For message 799 only the form check runs and no click event is produced.
                    ExtractForm();
                }
            }
            catch (Exception)
            {
                // Catch any error because this code always happen and we dont want to blow up any functionality becaue of it
                // we log problems in the handled areas.
            }
        }

        private void AddTappedPage(Control control)
        {
            if (control is RibbonBar)
            {
                ExtractForm();
            }
        }

        private AnalyticData SendAnalyticSuperTab(Message m, Control control, ControlDataExtractor writer)
        {
            // The extractor may return null. In that case nothing is sent and null is returned.
            AnalyticData analyticData = writer.ExtractData(m, control);
            if (analyticData != null)
            {
                // When an extractor sets no action, the action defaults to "click".
                if (string.IsNullOrEmpty(analyticData.Action))
                {
                    analyticData.Action = "click";
                }
                analyticData.EventType = "event"; // "event" or "screenview"
                // Session data is filled in before SendReport, the same order AppendToFormName
                // uses for screenviews.
                provider.FillSessionData(analyticData);
                provider.SendReport(analyticData);
                log.Debug(string.Format("Button clicked:{0} text: {1} form:{2}", analyticData.ControlName, analyticData.ControlText, analyticData.FormName));
            }

            return analyticData;
        }

        private void PageTapped(AnalyticData analyticData)
        {
            if (analyticData != null && analyticData.ComponentType == "SuperTabItem")
            {
                ExtractForm();
            }
        }

        private static Control ReadControl(ref Message m)
        {
            // Control.FromHandle returns null when the handle does not belong to a managed
            // control. In that case the lookup falls back to the control under the message's point
            // in the active window.
            Control control = Control.FromHandle(m.HWnd);
            if (control == null)
            {
                control = ControlFromPointHack(m, control);
            }
            return control;
        }

        /// <summary>
        /// Returns the value of the first writeStrategy entry whose key is the control's exact type
        /// or a base class of it, or null when none matches.
        /// </summary>
        private ControlDataExtractor FrindStrategy(Control control)
        {
            ControlDataExtractor writer = null;
            foreach (var pair in writeStrategy)
            {
                if (control.GetType() == pair.Key || control.GetType().IsSubclassOf(pair.Key))
                {
                    writer = pair.Value;
                    break;
                }
            }

            return writer;
        }

        private void ExtractForm()
        {
            ControlDataExtractor strategy = new ControlDataExtractor();
            Control ctrl = strategy.GetActiveForm();

            // Removing the handler before adding it keeps this filter's Form_Activated attached at
            // most once per form, however often ExtractForm runs. Later activations of the form
            // rerun this method.
            if (ctrl is Form)
            {
                (ctrl as Form).Activated -= Form_Activated;
                (ctrl as Form).Activated += new EventHandler(Form_Activated);
            }

            AnalyticData analyticData = strategy.GetFormData();

            ViewModel[] viewModels = viewConsumer.GetCurrent();

            if (analyticData != null)
            {
                // The name is decorated before AppendToFormName compares it, so switching panes or
                // views on frmMain counts as a new screen.
                SpecialFormLogic(analyticData, viewModels);

                AppendToFormName(analyticData);
            }
        }

        void Form_Activated(object sender, EventArgs e)
        {
            try
            {
                ExtractForm();
            }
            catch
            {
            }
        }

        private void AppendToFormName(AnalyticData analyticData)
        {
            // For example, if "frmMain_Grid_X" was sent last and arrives again, nothing is sent. A
            // different name is stored and reported.
            if(analyticData.FormName != currentControlName)
            {
                currentControlName = analyticData.FormName;
                provider.FillSessionData(analyticData);

                analyticData.EventType = "screenview";// "event" or "screenview"
                IsFirstScreenView(analyticData);
                provider.SendReport(analyticData);
            }
        }
   
        private void IsFirstScreenView(AnalyticData analyticData)
        {
            if (firstScreenView)
            {
                firstScreenView = false;
                analyticData.StartEndSession = "start";
            }
        }


        /// <summary>
        /// Only frmMain is renamed. In the Grid pane with one view model, "_" plus the table name
        /// for CurrentSelectedView is appended. With more than one, viewModels[0].TableName is
        /// appended first, then the same suffix. With none, the name stays "frmMain". Any other
        /// pane appends "_" plus the pane's enum name.
        /// </summary>
        private void SpecialFormLogic(AnalyticData analyticData, ViewModel[] viewModels)
        {
            if (analyticData.FormName == "frmMain")
            {
                if (uiManager.CurrentSelectedPane == Enums.PanesNames.Grid)
                {
                    if (viewModels.Count() == 1)
                    {
                        // Enum.Parse throws when CurrentSelectedView is not an eEntityType name.
                        // The exception ends this extraction and is discarded by the catch in
                        // whichever entry path called ExtractForm.
                        analyticData.FormName = analyticData.FormName + "_" + ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)Enum.Parse(typeof(eEntityType), uiManager.CurrentSelectedView));
                        return;
                    }
                    else if (viewModels.Count() > 1)
                    {
                        analyticData.FormName = analyticData.FormName + "_" + viewModels[0].TableName;
                        analyticData.FormName = analyticData.FormName + "_" + ZalriVioSchema.EntityTypeToAssociatedTableName((eEntityType)Enum.Parse(typeof(eEntityType), uiManager.CurrentSelectedView));
                        return;
                    }
                }
                else
                {
                    analyticData.FormName = analyticData.FormName + "_" + uiManager.CurrentSelectedPane.ToString();
                }
            }
        }

        /// <summary>
        /// Gets a point from the message through ControlDataExtractor.GetPoint and finds the active
        /// window's child at that point. Only when that child is a RibbonControl does it descend
        /// through the ribbon's active RibbonBar to that bar's active control. Otherwise it returns
        /// the control passed in, which ReadControl passes as null.
        /// </summary>
        private static Control ControlFromPointHack(Message m, Control control)
        {
            Control parent = Control.FromHandle(GetActiveWindow());
            Point p = new ControlDataExtractor().GetPoint(m);
            Control child = parent.GetChildAtPoint(p);
            if (child is RibbonControl)
            {
                control = ((RibbonBar)((ContainerControl)(((RibbonControl)child)).ActiveControl)).ActiveControl;
            }

            return control;
        }
    }

}
