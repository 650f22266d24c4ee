using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using paConsole.UI.AlertOnStatus;
using paConsole.UI.Instructions;
using paConsole.UI.ListsDataCollection;
using paConsole.UI.ModelView;
using paConsole.UI.Properties;
using CalnoRix.Core.ADM;
using CalnoRix.Core.ADM.Actions;
using CalnoRix.Core.ADM.Actions.SqlCommands;
using CalnoRix.Core.ADM.Liscences;
using CalnoRix.Core.ADM.Reports;
using log4net;
using CalnoRix.ZalriVio;




using System.Threading;
using System.Xml.Serialization;
using CalnoRix;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Taggers;
using CalnoRix.ZalriVio.UI;
using ADMConnection = paConsole.UI.Connections.ADM.ADMConnection;
using Connection = paConsole.UI.Connections.Connection;
using ZalriVioAD = paConsole.UI.ZalriVioAD.ZalriVioAD;
using ExcelService = CalnoRix.ZalriVio.Common.ExcelService;
using Taggers = CalnoRix.ZalriVio.Gateway.Taggers;


using System.ServiceProcess;
using License.WS.Shared;

namespace paConsole.UI
{
    public partial class ucNavigationGrid : UserControl, IViewController
    {
        /// <summary>
        /// Controls are added fill-first because docking runs in reverse order of adding: toolBar
        /// docks top, tasksBottomPanel bottom, panel1 below the toolbar, and panel2 fills the rest.
        /// The tab strip is hidden, so grids switch only when code sets the selected tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevComponents.DotNetBar.Rendering.SuperTabColorTable tabStripColorTable = new DevComponents.DotNetBar.Rendering.SuperTabColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable tabStripBackground = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates1 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates2 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates3 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState3 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState3 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState3 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable4 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates4 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState4 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient4 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState4 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient4 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState4 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient4 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable5 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates5 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState5 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient5 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState5 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient5 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState5 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient5 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable6 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates6 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState6 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient6 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState6 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient6 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState6 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient6 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable7 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates7 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState7 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient7 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState7 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient7 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState7 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient7 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable8 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates8 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState8 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient8 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState8 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient8 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState8 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient8 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable9 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates9 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState9 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient9 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState9 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient9 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState9 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient9 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable10 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates10 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState10 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient10 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState10 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient10 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState10 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient10 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable11 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates11 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState11 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient11 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState11 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient11 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState11 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient11 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable12 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates12 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState12 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient12 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState12 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient12 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState12 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient12 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable13 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates13 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState13 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient13 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState13 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient13 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState13 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient13 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable14 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates14 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState14 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient14 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState14 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient14 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState14 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient14 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable15 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates15 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState15 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient15 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState15 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient15 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState15 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient15 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable16 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates16 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState16 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient16 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState16 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient16 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState16 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient16 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable17 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates17 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState17 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient17 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState17 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient17 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState17 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient17 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable18 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates18 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState18 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient18 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState18 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient18 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState18 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient18 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable19 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates19 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState19 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient19 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState19 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient19 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState19 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient19 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable itemColorTable20 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates colorStates20 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable mouseOverState20 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable mouseOverGradient20 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedState20 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedGradient20 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable selectedMouseOverState20 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable selectedMouseOverGradient20 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ucParentGridView1 = new ucParentGridView();
            this.ViewSelector = new DevComponents.DotNetBar.SuperTabControl();
            this.gridGPUs = new ucGridView();
            this.tabGPUs = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel27 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridVGPUs = new ucGridView();
            this.tabVGPUs = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel28 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabControlPanel26 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridFsLogixDisks = new ucGridView();
            this.tabFsLogixDisks = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridHosts = new ucGridView();
            this.tabHosts = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel14 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridLogicalDisks = new ucGridView();
            this.tabLogicalDisk = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel12 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridDSHAs = new ucGridView();
            this.tabDSHAs = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel24 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridAvdAppGroups = new ucGridView();
            this.tabAvdAppGroups = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel25 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridAvdHostPools = new ucGridView();
            this.tabAvdHostPools = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel23 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridAvdWorkspaces = new ucGridView();
            this.tabAvdWorkspaces = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel22 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridNICs = new ucGridView();
            this.tabNICs = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel8 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridSessions = new ucGridView();
            this.tabSessions = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel11 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridDatastores = new ucGridView();
            this.tabDatastores = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel13 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridVDisks = new ucGridView();
            this.tabVDisks = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel9 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridApplications = new ucGridView();
            this.tabApplications = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridAccounts = new ucGridView();
            this.tabAccounts = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridFolders = new ucGridView();
            this.tabFolders = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridMachines = new ucGridView();
            this.tabMachines = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel10 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridProcesses = new ucGridView();
            this.tabProcesses = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridCitrixLicensing = new ucGridView();
            this.tabCitrixLicensing = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel18 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridLBServices = new ucGridView();
            this.tabLBServices = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel19 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridHDXSessions = new ucGridView();
            this.tabHDXSessions = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel17 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridLBServiceGroups = new ucGridView();
            this.tabLBServiceGroups = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel16 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridLoadBalancers = new ucGridView();
            this.tabLoadBalancers = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel15 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridNetScalers = new ucGridView();
            this.tabNetScalers = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel21 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridSTAs = new ucGridView();
            this.tabSTAs = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel20 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gridGateway = new ucGridView();
            this.tabGateways = new DevComponents.DotNetBar.SuperTabItem();
            this.timerDelayA = new System.Windows.Forms.Timer(this.components);
            this.timerDelayB = new System.Windows.Forms.Timer(this.components);
            this.timerShort = new System.Windows.Forms.Timer(this.components);
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.timerExtraA = new System.Windows.Forms.Timer(this.components);
            this.timerExtraB = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.ucRemoteDxSessionsUnUsed1 = new paConsole.UI.AlertOnStatus.ucRemoteDxSessionsUnUsed();
            this.ucAlertStatus1 = new ucAlertStatus();
            this.ucSuggestedDrillDownAlert1 = new ucSuggestedDrillDownAlert();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tasksBottomPanel = new paConsole.UI.Instructions.ActionsProgressBar();
            this.toolBar = new NavigationToolBar();
            this.admControlsComponent1 = new CalnoRix.Core.ADM.ADMControlsComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewSelector)).BeginInit();
            this.ViewSelector.SuspendLayout();
            this.superTabControlPanel27.SuspendLayout();
            this.superTabControlPanel28.SuspendLayout();
            this.superTabControlPanel26.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel14.SuspendLayout();
            this.superTabControlPanel12.SuspendLayout();
            this.superTabControlPanel24.SuspendLayout();
            this.superTabControlPanel25.SuspendLayout();
            this.superTabControlPanel23.SuspendLayout();
            this.superTabControlPanel22.SuspendLayout();
            this.superTabControlPanel8.SuspendLayout();
            this.superTabControlPanel11.SuspendLayout();
            this.superTabControlPanel13.SuspendLayout();
            this.superTabControlPanel9.SuspendLayout();
            this.superTabControlPanel7.SuspendLayout();
            this.superTabControlPanel5.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel10.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.superTabControlPanel18.SuspendLayout();
            this.superTabControlPanel19.SuspendLayout();
            this.superTabControlPanel17.SuspendLayout();
            this.superTabControlPanel16.SuspendLayout();
            this.superTabControlPanel15.SuspendLayout();
            this.superTabControlPanel21.SuspendLayout();
            this.superTabControlPanel20.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent1)).BeginInit();
            this.SuspendLayout();
            // 
            // timerUpdate
            // 
            this.timerUpdate.Interval = 1000;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.ucParentGridView1);
            this.splitContainer1.Panel1MinSize = 0;
            this.splitContainer1.Panel2.Controls.Add(this.ViewSelector);
            this.splitContainer1.Size = new System.Drawing.Size(1955, 604);
            this.splitContainer1.SplitterDistance = 115;
            this.splitContainer1.TabIndex = 17;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // ucParentGridView1
            // 
            this.ucParentGridView1.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.ucParentGridView1.ColNameContextual = null;
            this.ucParentGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucParentGridView1.IsVisible = false;
            this.ucParentGridView1.Location = new System.Drawing.Point(0, 0);
            this.ucParentGridView1.Name = "ucParentGridView1";
            this.ucParentGridView1.Padding = new System.Windows.Forms.Padding(1);
            this.ucParentGridView1.Size = new System.Drawing.Size(930, 85);
            this.ucParentGridView1.TabIndex = 16;
            // 
            // ViewSelector
            // 
            this.ViewSelector.BackColor = System.Drawing.Color.White;
            this.ViewSelector.ControlBox.CloseBox.Name = "";
            this.ViewSelector.ControlBox.MenuBox.Name = "";
            this.ViewSelector.ControlBox.Name = "";
            this.ViewSelector.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ViewSelector.ControlBox.MenuBox,
            this.ViewSelector.ControlBox.CloseBox});
            this.ViewSelector.Controls.Add(this.superTabControlPanel27);
            this.ViewSelector.Controls.Add(this.superTabControlPanel28);
            this.ViewSelector.Controls.Add(this.superTabControlPanel26);
            this.ViewSelector.Controls.Add(this.superTabControlPanel24);
            this.ViewSelector.Controls.Add(this.superTabControlPanel3);
            this.ViewSelector.Controls.Add(this.superTabControlPanel14);
            this.ViewSelector.Controls.Add(this.superTabControlPanel12);
            this.ViewSelector.Controls.Add(this.superTabControlPanel25);
            this.ViewSelector.Controls.Add(this.superTabControlPanel23);
            this.ViewSelector.Controls.Add(this.superTabControlPanel22);
            this.ViewSelector.Controls.Add(this.superTabControlPanel8);
            this.ViewSelector.Controls.Add(this.superTabControlPanel11);
            this.ViewSelector.Controls.Add(this.superTabControlPanel13);
            this.ViewSelector.Controls.Add(this.superTabControlPanel9);
            this.ViewSelector.Controls.Add(this.superTabControlPanel7);
            this.ViewSelector.Controls.Add(this.superTabControlPanel5);
            this.ViewSelector.Controls.Add(this.superTabControlPanel4);
            this.ViewSelector.Controls.Add(this.superTabControlPanel10);
            this.ViewSelector.Controls.Add(this.superTabControlPanel2);
            this.ViewSelector.Controls.Add(this.superTabControlPanel18);
            this.ViewSelector.Controls.Add(this.superTabControlPanel19);
            this.ViewSelector.Controls.Add(this.superTabControlPanel17);
            this.ViewSelector.Controls.Add(this.superTabControlPanel16);
            this.ViewSelector.Controls.Add(this.superTabControlPanel15);
            this.ViewSelector.Controls.Add(this.superTabControlPanel21);
            this.ViewSelector.Controls.Add(this.superTabControlPanel20);
            this.ViewSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewSelector.ForeColor = System.Drawing.Color.Black;
            this.ViewSelector.Location = new System.Drawing.Point(0, 0);
            this.ViewSelector.Name = "ViewSelector";
            this.ViewSelector.ReorderTabsEnabled = false;
            this.ViewSelector.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ViewSelector.SelectedTabIndex = 0;
            this.ViewSelector.Size = new System.Drawing.Size(1955, 485);
            this.ViewSelector.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ViewSelector.TabIndex = 1;
            this.ViewSelector.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabHosts,
            this.tabMachines,
            this.tabFolders,
            this.tabAccounts,
            this.tabApplications,
            this.tabSessions,
            this.tabProcesses,
            this.tabLogicalDisk,
            this.tabCitrixLicensing,
            this.tabDatastores,
            this.tabDSHAs,
            this.tabVDisks,
            this.tabNetScalers,
            this.tabLoadBalancers,
            this.tabLBServices,
            this.tabLBServiceGroups,
            this.tabHDXSessions,
            this.tabGateways,
            this.tabSTAs,
            this.tabNICs,
            this.tabAvdWorkspaces,
            this.tabAvdHostPools,
            this.tabAvdAppGroups,
            this.tabFsLogixDisks,
            this.tabGPUs,
            this.tabVGPUs});
            tabStripBackground.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(88, 114, 139) };
            tabStripColorTable.Background = tabStripBackground;
            this.ViewSelector.TabStripColor = tabStripColorTable;
            this.ViewSelector.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.Office2010BackstageBlue;
            this.ViewSelector.TabsVisible = false;
            this.ViewSelector.Text = "AVD Application Groups";
            this.ViewSelector.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.ViewSelector_SelectedTabChanged);
            // 
            // superTabControlPanel27
            // 
            this.superTabControlPanel27.Controls.Add(this.gridGPUs);
            this.superTabControlPanel27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel27.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel27.Name = "superTabControlPanel27";
            this.superTabControlPanel27.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel27.TabIndex = 0;
            this.superTabControlPanel27.TabItem = this.tabGPUs;
            // 
            // gridGPUs
            // 
            this.gridGPUs.AllowGrouping = false;
            this.gridGPUs.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridGPUs.ColNameContextual = null;
            this.gridGPUs.CurrentDescriptor = null;
            this.gridGPUs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridGPUs.EntityType = CalnoRix.ZalriVio.eEntityType.Gpu;
            this.gridGPUs.GridTitle = "GPUs";
            this.gridGPUs.Location = new System.Drawing.Point(0, 0);
            this.gridGPUs.Margin = new System.Windows.Forms.Padding(0);
            this.gridGPUs.Name = "gridGPUs";
            this.gridGPUs.NoComputersMessageVisible = false;
            this.gridGPUs.Padding = new System.Windows.Forms.Padding(1);
            this.gridGPUs.RecordRowHeight = 40;
            this.gridGPUs.sHiddenFilter = "";
            this.gridGPUs.Size = new System.Drawing.Size(1955, 462);
            this.gridGPUs.TabIndex = 3;
            this.gridGPUs.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // superTabControlPanel28
            // 
            this.superTabControlPanel28.Controls.Add(this.gridVGPUs);
            this.superTabControlPanel28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel28.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel28.Name = "superTabControlPanel28";
            this.superTabControlPanel28.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel28.TabIndex = 0;
            this.superTabControlPanel28.TabItem = this.tabVGPUs;
            // 
            // gridVGPUs
            // 
            this.gridVGPUs.AllowGrouping = false;
            this.gridVGPUs.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridVGPUs.ColNameContextual = null;
            this.gridVGPUs.CurrentDescriptor = null;
            this.gridVGPUs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridVGPUs.EntityType = CalnoRix.ZalriVio.eEntityType.VGpu;
            this.gridVGPUs.GridTitle = "vGPUs";
            this.gridVGPUs.Location = new System.Drawing.Point(0, 0);
            this.gridVGPUs.Margin = new System.Windows.Forms.Padding(0);
            this.gridVGPUs.Name = "gridVGPUs";
            this.gridVGPUs.NoComputersMessageVisible = false;
            this.gridVGPUs.Padding = new System.Windows.Forms.Padding(1);
            this.gridVGPUs.RecordRowHeight = 40;
            this.gridVGPUs.sHiddenFilter = "";
            this.gridVGPUs.Size = new System.Drawing.Size(1955, 462);
            this.gridVGPUs.TabIndex = 3;
            this.gridVGPUs.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // superTabControlPanel26
            // 
            this.superTabControlPanel26.Controls.Add(this.gridFsLogixDisks);
            this.superTabControlPanel26.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel26.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel26.Name = "superTabControlPanel26";
            this.superTabControlPanel26.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel26.TabIndex = 0;
            this.superTabControlPanel26.TabItem = this.tabFsLogixDisks;
            // 
            // gridFsLogixDisks
            // 
            this.gridFsLogixDisks.AllowGrouping = false;
            this.gridFsLogixDisks.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridFsLogixDisks.ColNameContextual = null;
            this.gridFsLogixDisks.CurrentDescriptor = null;
            this.gridFsLogixDisks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFsLogixDisks.EntityType = CalnoRix.ZalriVio.eEntityType.FsLogixDisk;
            this.gridFsLogixDisks.GridTitle = "FSLogix Disks";
            this.gridFsLogixDisks.Location = new System.Drawing.Point(0, 0);
            this.gridFsLogixDisks.Margin = new System.Windows.Forms.Padding(0);
            this.gridFsLogixDisks.Name = "gridFsLogixDisks";
            this.gridFsLogixDisks.NoComputersMessageVisible = false;
            this.gridFsLogixDisks.Padding = new System.Windows.Forms.Padding(1);
            this.gridFsLogixDisks.RecordRowHeight = 40;
            this.gridFsLogixDisks.sHiddenFilter = "";
            this.gridFsLogixDisks.Size = new System.Drawing.Size(1955, 462);
            this.gridFsLogixDisks.TabIndex = 3;
            // 
            // tabGPUs
            // 
            this.tabGPUs.AttachedControl = this.superTabControlPanel27;
            this.tabGPUs.GlobalItem = false;
            this.tabGPUs.Name = "tabGPUs";
            this.tabGPUs.Text = "GPUs";
            // 
            // tabVGPUs
            // 
            this.tabVGPUs.AttachedControl = this.superTabControlPanel28;
            this.tabVGPUs.GlobalItem = false;
            this.tabVGPUs.Name = "tabVGPUs";
            this.tabVGPUs.Text = "vGPUs";
            // 
            // tabFsLogixDisks
            // 
            this.tabFsLogixDisks.AttachedControl = this.superTabControlPanel26;
            this.tabFsLogixDisks.GlobalItem = false;
            this.tabFsLogixDisks.Name = "tabFsLogixDisks";
            this.tabFsLogixDisks.Text = "FSLogix Disks";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.gridHosts);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel3.TabIndex = 1;
            this.superTabControlPanel3.TabItem = this.tabHosts;
            // 
            // gridHosts
            // 
            this.gridHosts.AllowGrouping = false;
            this.gridHosts.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridHosts.ColNameContextual = null;
            this.gridHosts.CurrentDescriptor = null;
            this.gridHosts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridHosts.EntityType = CalnoRix.ZalriVio.eEntityType.Hosts;
            this.gridHosts.GridTitle = "Hosts";
            this.gridHosts.Location = new System.Drawing.Point(0, 0);
            this.gridHosts.Name = "gridHosts";
            this.gridHosts.NoComputersMessageVisible = false;
            this.gridHosts.Padding = new System.Windows.Forms.Padding(1);
            this.gridHosts.RecordRowHeight = 40;
            this.gridHosts.sHiddenFilter = "";
            this.gridHosts.Size = new System.Drawing.Size(1955, 462);
            this.gridHosts.TabIndex = 2;
            this.gridHosts.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabHosts
            // 
            this.tabHosts.AttachedControl = this.superTabControlPanel3;
            this.tabHosts.GlobalItem = false;
            this.tabHosts.Name = "tabHosts";
            mouseOverGradient1.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState1.Background = mouseOverGradient1;
            colorStates1.MouseOver = mouseOverState1;
            selectedGradient1.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState1.Background = selectedGradient1;
            colorStates1.Selected = selectedState1;
            selectedMouseOverGradient1.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState1.Background = selectedMouseOverGradient1;
            colorStates1.SelectedMouseOver = selectedMouseOverState1;
            itemColorTable1.Default = colorStates1;
            this.tabHosts.TabColor = itemColorTable1;
            this.tabHosts.Text = "Hosts";
            // 
            // superTabControlPanel14
            // 
            this.superTabControlPanel14.Controls.Add(this.gridLogicalDisks);
            this.superTabControlPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel14.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel14.Name = "superTabControlPanel14";
            this.superTabControlPanel14.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel14.TabIndex = 3;
            this.superTabControlPanel14.TabItem = this.tabLogicalDisk;
            // 
            // gridLogicalDisks
            // 
            this.gridLogicalDisks.AllowGrouping = false;
            this.gridLogicalDisks.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridLogicalDisks.ColNameContextual = null;
            this.gridLogicalDisks.CurrentDescriptor = null;
            this.gridLogicalDisks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLogicalDisks.EntityType = CalnoRix.ZalriVio.eEntityType.LogicalDisk;
            this.gridLogicalDisks.GridTitle = "Logical Disks";
            this.gridLogicalDisks.Location = new System.Drawing.Point(0, 0);
            this.gridLogicalDisks.Margin = new System.Windows.Forms.Padding(0);
            this.gridLogicalDisks.Name = "gridLogicalDisks";
            this.gridLogicalDisks.NoComputersMessageVisible = false;
            this.gridLogicalDisks.Padding = new System.Windows.Forms.Padding(1);
            this.gridLogicalDisks.RecordRowHeight = 40;
            this.gridLogicalDisks.sHiddenFilter = "";
            this.gridLogicalDisks.Size = new System.Drawing.Size(1955, 462);
            this.gridLogicalDisks.TabIndex = 2;
            this.gridLogicalDisks.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLogicalDisk
            // 
            this.tabLogicalDisk.AttachedControl = this.superTabControlPanel14;
            this.tabLogicalDisk.GlobalItem = false;
            this.tabLogicalDisk.Name = "tabLogicalDisk";
            mouseOverGradient2.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState2.Background = mouseOverGradient2;
            colorStates2.MouseOver = mouseOverState2;
            selectedGradient2.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState2.Background = selectedGradient2;
            colorStates2.Selected = selectedState2;
            selectedMouseOverGradient2.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState2.Background = selectedMouseOverGradient2;
            colorStates2.SelectedMouseOver = selectedMouseOverState2;
            itemColorTable2.Default = colorStates2;
            this.tabLogicalDisk.TabColor = itemColorTable2;
            this.tabLogicalDisk.Text = "Logical Disks";
            // 
            // superTabControlPanel12
            // 
            this.superTabControlPanel12.Controls.Add(this.gridDSHAs);
            this.superTabControlPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel12.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel12.Name = "superTabControlPanel12";
            this.superTabControlPanel12.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel12.TabIndex = 1;
            this.superTabControlPanel12.TabItem = this.tabDSHAs;
            // 
            // gridDSHAs
            // 
            this.gridDSHAs.AllowGrouping = false;
            this.gridDSHAs.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridDSHAs.ColNameContextual = null;
            this.gridDSHAs.CurrentDescriptor = null;
            this.gridDSHAs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridDSHAs.EntityType = CalnoRix.ZalriVio.eEntityType.DSHA;
            this.gridDSHAs.GridTitle = "Datastores on Hosts";
            this.gridDSHAs.Location = new System.Drawing.Point(0, 0);
            this.gridDSHAs.Margin = new System.Windows.Forms.Padding(0);
            this.gridDSHAs.Name = "gridDSHAs";
            this.gridDSHAs.NoComputersMessageVisible = false;
            this.gridDSHAs.Padding = new System.Windows.Forms.Padding(1);
            this.gridDSHAs.RecordRowHeight = 40;
            this.gridDSHAs.sHiddenFilter = "";
            this.gridDSHAs.Size = new System.Drawing.Size(1955, 462);
            this.gridDSHAs.TabIndex = 2;
            this.gridDSHAs.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabDSHAs
            // 
            this.tabDSHAs.AttachedControl = this.superTabControlPanel12;
            this.tabDSHAs.GlobalItem = false;
            this.tabDSHAs.Name = "tabDSHAs";
            mouseOverGradient3.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState3.Background = mouseOverGradient3;
            colorStates3.MouseOver = mouseOverState3;
            selectedGradient3.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState3.Background = selectedGradient3;
            colorStates3.Selected = selectedState3;
            selectedMouseOverGradient3.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState3.Background = selectedMouseOverGradient3;
            colorStates3.SelectedMouseOver = selectedMouseOverState3;
            itemColorTable3.Default = colorStates3;
            this.tabDSHAs.TabColor = itemColorTable3;
            this.tabDSHAs.Text = "Datastores on Hosts";
            // 
            // superTabControlPanel24
            // 
            this.superTabControlPanel24.Controls.Add(this.gridAvdAppGroups);
            this.superTabControlPanel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel24.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel24.Name = "superTabControlPanel24";
            this.superTabControlPanel24.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel24.TabIndex = 0;
            this.superTabControlPanel24.TabItem = this.tabAvdAppGroups;
            // 
            // gridAvdAppGroups
            // 
            this.gridAvdAppGroups.AllowGrouping = false;
            this.gridAvdAppGroups.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridAvdAppGroups.ColNameContextual = null;
            this.gridAvdAppGroups.CurrentDescriptor = null;
            this.gridAvdAppGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAvdAppGroups.EntityType = CalnoRix.ZalriVio.eEntityType.AvdApplicationGroup;
            this.gridAvdAppGroups.GridTitle = "Sessions";
            this.gridAvdAppGroups.Location = new System.Drawing.Point(0, 0);
            this.gridAvdAppGroups.Margin = new System.Windows.Forms.Padding(0);
            this.gridAvdAppGroups.Name = "gridAvdAppGroups";
            this.gridAvdAppGroups.NoComputersMessageVisible = false;
            this.gridAvdAppGroups.Padding = new System.Windows.Forms.Padding(1);
            this.gridAvdAppGroups.RecordRowHeight = 40;
            this.gridAvdAppGroups.sHiddenFilter = "";
            this.gridAvdAppGroups.Size = new System.Drawing.Size(1955, 462);
            this.gridAvdAppGroups.TabIndex = 3;
            // 
            // tabAvdAppGroups
            // 
            this.tabAvdAppGroups.AttachedControl = this.superTabControlPanel24;
            this.tabAvdAppGroups.GlobalItem = false;
            this.tabAvdAppGroups.Name = "tabAvdAppGroups";
            this.tabAvdAppGroups.Text = "Application Groups";
            // 
            // superTabControlPanel25
            // 
            this.superTabControlPanel25.Controls.Add(this.gridAvdHostPools);
            this.superTabControlPanel25.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel25.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel25.Name = "superTabControlPanel25";
            this.superTabControlPanel25.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel25.TabIndex = 0;
            this.superTabControlPanel25.TabItem = this.tabAvdHostPools;
            // 
            // gridAvdHostPools
            // 
            this.gridAvdHostPools.AllowGrouping = false;
            this.gridAvdHostPools.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridAvdHostPools.ColNameContextual = null;
            this.gridAvdHostPools.CurrentDescriptor = null;
            this.gridAvdHostPools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAvdHostPools.EntityType = CalnoRix.ZalriVio.eEntityType.AvdHostPool;
            this.gridAvdHostPools.GridTitle = "Sessions";
            this.gridAvdHostPools.Location = new System.Drawing.Point(0, 0);
            this.gridAvdHostPools.Margin = new System.Windows.Forms.Padding(0);
            this.gridAvdHostPools.Name = "gridAvdHostPools";
            this.gridAvdHostPools.NoComputersMessageVisible = false;
            this.gridAvdHostPools.Padding = new System.Windows.Forms.Padding(1);
            this.gridAvdHostPools.RecordRowHeight = 40;
            this.gridAvdHostPools.sHiddenFilter = "";
            this.gridAvdHostPools.Size = new System.Drawing.Size(1955, 462);
            this.gridAvdHostPools.TabIndex = 4;
            // 
            // tabAvdHostPools
            // 
            this.tabAvdHostPools.AttachedControl = this.superTabControlPanel25;
            this.tabAvdHostPools.GlobalItem = false;
            this.tabAvdHostPools.Name = "tabAvdHostPools";
            this.tabAvdHostPools.Text = "Host Pools";
            // 
            // superTabControlPanel23
            // 
            this.superTabControlPanel23.Controls.Add(this.gridAvdWorkspaces);
            this.superTabControlPanel23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel23.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel23.Name = "superTabControlPanel23";
            this.superTabControlPanel23.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel23.TabIndex = 0;
            this.superTabControlPanel23.TabItem = this.tabAvdWorkspaces;
            // 
            // gridAvdWorkspaces
            // 
            this.gridAvdWorkspaces.AllowGrouping = false;
            this.gridAvdWorkspaces.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridAvdWorkspaces.ColNameContextual = null;
            this.gridAvdWorkspaces.CurrentDescriptor = null;
            this.gridAvdWorkspaces.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAvdWorkspaces.EntityType = CalnoRix.ZalriVio.eEntityType.AvdWorkspace;
            this.gridAvdWorkspaces.GridTitle = "Sessions";
            this.gridAvdWorkspaces.Location = new System.Drawing.Point(0, 0);
            this.gridAvdWorkspaces.Margin = new System.Windows.Forms.Padding(0);
            this.gridAvdWorkspaces.Name = "gridAvdWorkspaces";
            this.gridAvdWorkspaces.NoComputersMessageVisible = false;
            this.gridAvdWorkspaces.Padding = new System.Windows.Forms.Padding(1);
            this.gridAvdWorkspaces.RecordRowHeight = 40;
            this.gridAvdWorkspaces.sHiddenFilter = "";
            this.gridAvdWorkspaces.Size = new System.Drawing.Size(1955, 462);
            this.gridAvdWorkspaces.TabIndex = 2;
            // 
            // tabAvdWorkspaces
            // 
            this.tabAvdWorkspaces.AttachedControl = this.superTabControlPanel23;
            this.tabAvdWorkspaces.GlobalItem = false;
            this.tabAvdWorkspaces.Name = "tabAvdWorkspaces";
            this.tabAvdWorkspaces.Text = "Workspaces";
            // 
            // superTabControlPanel22
            // 
            this.superTabControlPanel22.Controls.Add(this.gridNICs);
            this.superTabControlPanel22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel22.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel22.Name = "superTabControlPanel22";
            this.superTabControlPanel22.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel22.TabIndex = 0;
            this.superTabControlPanel22.TabItem = this.tabNICs;
            // 
            // gridNICs
            // 
            this.gridNICs.AllowGrouping = false;
            this.gridNICs.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridNICs.ColNameContextual = null;
            this.gridNICs.CurrentDescriptor = null;
            this.gridNICs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridNICs.EntityType = CalnoRix.ZalriVio.eEntityType.NIC;
            this.gridNICs.GridTitle = "NICs";
            this.gridNICs.Location = new System.Drawing.Point(0, 0);
            this.gridNICs.Margin = new System.Windows.Forms.Padding(0);
            this.gridNICs.Name = "gridNICs";
            this.gridNICs.NoComputersMessageVisible = false;
            this.gridNICs.Padding = new System.Windows.Forms.Padding(1);
            this.gridNICs.RecordRowHeight = 40;
            this.gridNICs.sHiddenFilter = "";
            this.gridNICs.Size = new System.Drawing.Size(1764, 462);
            this.gridNICs.TabIndex = 3;
            this.gridNICs.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabNICs
            // 
            this.tabNICs.AttachedControl = this.superTabControlPanel22;
            this.tabNICs.GlobalItem = false;
            this.tabNICs.Name = "tabNICs";
            mouseOverGradient4.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState4.Background = mouseOverGradient4;
            colorStates4.MouseOver = mouseOverState4;
            selectedGradient4.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState4.Background = selectedGradient4;
            colorStates4.Selected = selectedState4;
            selectedMouseOverGradient4.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState4.Background = selectedMouseOverGradient4;
            colorStates4.SelectedMouseOver = selectedMouseOverState4;
            itemColorTable4.Default = colorStates4;
            this.tabNICs.TabColor = itemColorTable4;
            this.tabNICs.Text = "NICs";
            // 
            // superTabControlPanel8
            // 
            this.superTabControlPanel8.Controls.Add(this.gridSessions);
            this.superTabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel8.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel8.Name = "superTabControlPanel8";
            this.superTabControlPanel8.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel8.TabIndex = 1;
            this.superTabControlPanel8.TabItem = this.tabSessions;
            // 
            // gridSessions
            // 
            this.gridSessions.AllowGrouping = false;
            this.gridSessions.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridSessions.ColNameContextual = null;
            this.gridSessions.CurrentDescriptor = null;
            this.gridSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSessions.EntityType = CalnoRix.ZalriVio.eEntityType.Session;
            this.gridSessions.GridTitle = "Sessions";
            this.gridSessions.Location = new System.Drawing.Point(0, 0);
            this.gridSessions.Margin = new System.Windows.Forms.Padding(0);
            this.gridSessions.Name = "gridSessions";
            this.gridSessions.NoComputersMessageVisible = false;
            this.gridSessions.Padding = new System.Windows.Forms.Padding(1);
            this.gridSessions.RecordRowHeight = 40;
            this.gridSessions.sHiddenFilter = "";
            this.gridSessions.Size = new System.Drawing.Size(1764, 462);
            this.gridSessions.TabIndex = 1;
            this.gridSessions.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabSessions
            // 
            this.tabSessions.AttachedControl = this.superTabControlPanel8;
            this.tabSessions.GlobalItem = false;
            this.tabSessions.Name = "tabSessions";
            mouseOverGradient5.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState5.Background = mouseOverGradient5;
            colorStates5.MouseOver = mouseOverState5;
            selectedGradient5.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState5.Background = selectedGradient5;
            colorStates5.Selected = selectedState5;
            selectedMouseOverGradient5.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState5.Background = selectedMouseOverGradient5;
            colorStates5.SelectedMouseOver = selectedMouseOverState5;
            itemColorTable5.Default = colorStates5;
            this.tabSessions.TabColor = itemColorTable5;
            this.tabSessions.Text = "Sessions";
            // 
            // superTabControlPanel11
            // 
            this.superTabControlPanel11.Controls.Add(this.gridDatastores);
            this.superTabControlPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel11.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel11.Name = "superTabControlPanel11";
            this.superTabControlPanel11.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel11.TabIndex = 1;
            this.superTabControlPanel11.TabItem = this.tabDatastores;
            // 
            // gridDatastores
            // 
            this.gridDatastores.AllowGrouping = false;
            this.gridDatastores.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridDatastores.ColNameContextual = null;
            this.gridDatastores.CurrentDescriptor = null;
            this.gridDatastores.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridDatastores.EntityType = CalnoRix.ZalriVio.eEntityType.Datastore;
            this.gridDatastores.GridTitle = "Datastores";
            this.gridDatastores.Location = new System.Drawing.Point(0, 0);
            this.gridDatastores.Margin = new System.Windows.Forms.Padding(0);
            this.gridDatastores.Name = "gridDatastores";
            this.gridDatastores.NoComputersMessageVisible = false;
            this.gridDatastores.Padding = new System.Windows.Forms.Padding(1);
            this.gridDatastores.RecordRowHeight = 40;
            this.gridDatastores.sHiddenFilter = "";
            this.gridDatastores.Size = new System.Drawing.Size(1764, 462);
            this.gridDatastores.TabIndex = 2;
            this.gridDatastores.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabDatastores
            // 
            this.tabDatastores.AttachedControl = this.superTabControlPanel11;
            this.tabDatastores.GlobalItem = false;
            this.tabDatastores.Name = "tabDatastores";
            mouseOverGradient6.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState6.Background = mouseOverGradient6;
            colorStates6.MouseOver = mouseOverState6;
            selectedGradient6.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState6.Background = selectedGradient6;
            colorStates6.Selected = selectedState6;
            selectedMouseOverGradient6.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState6.Background = selectedMouseOverGradient6;
            colorStates6.SelectedMouseOver = selectedMouseOverState6;
            itemColorTable6.Default = colorStates6;
            this.tabDatastores.TabColor = itemColorTable6;
            this.tabDatastores.Text = "Datastores";
            // 
            // superTabControlPanel13
            // 
            this.superTabControlPanel13.Controls.Add(this.gridVDisks);
            this.superTabControlPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel13.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel13.Name = "superTabControlPanel13";
            this.superTabControlPanel13.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel13.TabIndex = 1;
            this.superTabControlPanel13.TabItem = this.tabVDisks;
            // 
            // gridVDisks
            // 
            this.gridVDisks.AllowGrouping = false;
            this.gridVDisks.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridVDisks.ColNameContextual = null;
            this.gridVDisks.CurrentDescriptor = null;
            this.gridVDisks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridVDisks.EntityType = CalnoRix.ZalriVio.eEntityType.VDisk;
            this.gridVDisks.GridTitle = "Virtual Disks";
            this.gridVDisks.Location = new System.Drawing.Point(0, 0);
            this.gridVDisks.Margin = new System.Windows.Forms.Padding(0);
            this.gridVDisks.Name = "gridVDisks";
            this.gridVDisks.NoComputersMessageVisible = false;
            this.gridVDisks.Padding = new System.Windows.Forms.Padding(1);
            this.gridVDisks.RecordRowHeight = 40;
            this.gridVDisks.sHiddenFilter = "";
            this.gridVDisks.Size = new System.Drawing.Size(939, 462);
            this.gridVDisks.TabIndex = 2;
            this.gridVDisks.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabVDisks
            // 
            this.tabVDisks.AttachedControl = this.superTabControlPanel13;
            this.tabVDisks.GlobalItem = false;
            this.tabVDisks.Name = "tabVDisks";
            mouseOverGradient7.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState7.Background = mouseOverGradient7;
            colorStates7.MouseOver = mouseOverState7;
            selectedGradient7.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState7.Background = selectedGradient7;
            colorStates7.Selected = selectedState7;
            selectedMouseOverGradient7.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState7.Background = selectedMouseOverGradient7;
            colorStates7.SelectedMouseOver = selectedMouseOverState7;
            itemColorTable7.Default = colorStates7;
            this.tabVDisks.TabColor = itemColorTable7;
            this.tabVDisks.Text = "Virtual Disks";
            // 
            // superTabControlPanel9
            // 
            this.superTabControlPanel9.Controls.Add(this.gridApplications);
            this.superTabControlPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel9.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel9.Name = "superTabControlPanel9";
            this.superTabControlPanel9.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel9.TabIndex = 1;
            this.superTabControlPanel9.TabItem = this.tabApplications;
            // 
            // gridApplications
            // 
            this.gridApplications.AllowGrouping = false;
            this.gridApplications.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridApplications.ColNameContextual = null;
            this.gridApplications.CurrentDescriptor = null;
            this.gridApplications.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridApplications.EntityType = CalnoRix.ZalriVio.eEntityType.ProcessGroup;
            this.gridApplications.GridTitle = "Applications";
            this.gridApplications.Location = new System.Drawing.Point(0, 0);
            this.gridApplications.Name = "gridApplications";
            this.gridApplications.NoComputersMessageVisible = false;
            this.gridApplications.Padding = new System.Windows.Forms.Padding(1);
            this.gridApplications.RecordRowHeight = 40;
            this.gridApplications.sHiddenFilter = "";
            this.gridApplications.Size = new System.Drawing.Size(939, 462);
            this.gridApplications.TabIndex = 1;
            this.gridApplications.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabApplications
            // 
            this.tabApplications.AttachedControl = this.superTabControlPanel9;
            this.tabApplications.GlobalItem = false;
            this.tabApplications.Name = "tabApplications";
            mouseOverGradient8.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState8.Background = mouseOverGradient8;
            colorStates8.MouseOver = mouseOverState8;
            selectedGradient8.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState8.Background = selectedGradient8;
            colorStates8.Selected = selectedState8;
            selectedMouseOverGradient8.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState8.Background = selectedMouseOverGradient8;
            colorStates8.SelectedMouseOver = selectedMouseOverState8;
            itemColorTable8.Default = colorStates8;
            this.tabApplications.TabColor = itemColorTable8;
            this.tabApplications.Text = "Applications";
            // 
            // superTabControlPanel7
            // 
            this.superTabControlPanel7.Controls.Add(this.gridAccounts);
            this.superTabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel7.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            this.superTabControlPanel7.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel7.TabIndex = 1;
            this.superTabControlPanel7.TabItem = this.tabAccounts;
            // 
            // gridAccounts
            // 
            this.gridAccounts.AllowGrouping = false;
            this.gridAccounts.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridAccounts.ColNameContextual = null;
            this.gridAccounts.CurrentDescriptor = null;
            this.gridAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAccounts.EntityType = CalnoRix.ZalriVio.eEntityType.Account;
            this.gridAccounts.GridTitle = "Accounts";
            this.gridAccounts.Location = new System.Drawing.Point(0, 0);
            this.gridAccounts.Name = "gridAccounts";
            this.gridAccounts.NoComputersMessageVisible = false;
            this.gridAccounts.Padding = new System.Windows.Forms.Padding(1);
            this.gridAccounts.RecordRowHeight = 40;
            this.gridAccounts.sHiddenFilter = "";
            this.gridAccounts.Size = new System.Drawing.Size(939, 462);
            this.gridAccounts.TabIndex = 5;
            this.gridAccounts.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabAccounts
            // 
            this.tabAccounts.AttachedControl = this.superTabControlPanel7;
            this.tabAccounts.GlobalItem = false;
            this.tabAccounts.Name = "tabAccounts";
            mouseOverGradient9.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState9.Background = mouseOverGradient9;
            colorStates9.MouseOver = mouseOverState9;
            selectedGradient9.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState9.Background = selectedGradient9;
            colorStates9.Selected = selectedState9;
            selectedMouseOverGradient9.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState9.Background = selectedMouseOverGradient9;
            colorStates9.SelectedMouseOver = selectedMouseOverState9;
            itemColorTable9.Default = colorStates9;
            this.tabAccounts.TabColor = itemColorTable9;
            this.tabAccounts.Text = "Accounts";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Controls.Add(this.gridFolders);
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel5.TabIndex = 0;
            this.superTabControlPanel5.TabItem = this.tabFolders;
            // 
            // gridFolders
            // 
            this.gridFolders.AllowGrouping = false;
            this.gridFolders.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridFolders.ColNameContextual = null;
            this.gridFolders.CurrentDescriptor = null;
            this.gridFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFolders.EntityType = CalnoRix.ZalriVio.eEntityType.Folder;
            this.gridFolders.GridTitle = "Folders";
            this.gridFolders.Location = new System.Drawing.Point(0, 0);
            this.gridFolders.Name = "gridFolders";
            this.gridFolders.NoComputersMessageVisible = false;
            this.gridFolders.Padding = new System.Windows.Forms.Padding(1);
            this.gridFolders.RecordRowHeight = 40;
            this.gridFolders.sHiddenFilter = "";
            this.gridFolders.Size = new System.Drawing.Size(939, 462);
            this.gridFolders.TabIndex = 2;
            this.gridFolders.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabFolders
            // 
            this.tabFolders.AttachedControl = this.superTabControlPanel5;
            this.tabFolders.GlobalItem = false;
            this.tabFolders.Name = "tabFolders";
            mouseOverGradient10.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState10.Background = mouseOverGradient10;
            colorStates10.MouseOver = mouseOverState10;
            selectedGradient10.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState10.Background = selectedGradient10;
            colorStates10.Selected = selectedState10;
            selectedMouseOverGradient10.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState10.Background = selectedMouseOverGradient10;
            colorStates10.SelectedMouseOver = selectedMouseOverState10;
            itemColorTable10.Default = colorStates10;
            this.tabFolders.TabColor = itemColorTable10;
            this.tabFolders.Text = "Folders";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.gridMachines);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.tabMachines;
            // 
            // gridMachines
            // 
            this.gridMachines.AllowGrouping = false;
            this.gridMachines.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridMachines.ColNameContextual = null;
            this.gridMachines.CurrentDescriptor = null;
            this.gridMachines.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMachines.EntityType = CalnoRix.ZalriVio.eEntityType.Machine;
            this.gridMachines.GridTitle = "Machines";
            this.gridMachines.Location = new System.Drawing.Point(0, 0);
            this.gridMachines.Name = "gridMachines";
            this.gridMachines.NoComputersMessageVisible = false;
            this.gridMachines.Padding = new System.Windows.Forms.Padding(1);
            this.gridMachines.RecordRowHeight = 40;
            this.gridMachines.sHiddenFilter = "";
            this.gridMachines.Size = new System.Drawing.Size(939, 462);
            this.gridMachines.TabIndex = 1;
            this.gridMachines.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabMachines
            // 
            this.tabMachines.AttachedControl = this.superTabControlPanel4;
            this.tabMachines.GlobalItem = false;
            this.tabMachines.Name = "tabMachines";
            mouseOverGradient11.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState11.Background = mouseOverGradient11;
            colorStates11.MouseOver = mouseOverState11;
            selectedGradient11.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState11.Background = selectedGradient11;
            colorStates11.Selected = selectedState11;
            selectedMouseOverGradient11.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState11.Background = selectedMouseOverGradient11;
            colorStates11.SelectedMouseOver = selectedMouseOverState11;
            itemColorTable11.Default = colorStates11;
            this.tabMachines.TabColor = itemColorTable11;
            this.tabMachines.Text = "Machines";
            // 
            // superTabControlPanel10
            // 
            this.superTabControlPanel10.Controls.Add(this.gridProcesses);
            this.superTabControlPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel10.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel10.Name = "superTabControlPanel10";
            this.superTabControlPanel10.Size = new System.Drawing.Size(939, 489);
            this.superTabControlPanel10.TabIndex = 1;
            this.superTabControlPanel10.TabItem = this.tabProcesses;
            // 
            // gridProcesses
            // 
            this.gridProcesses.AllowGrouping = false;
            this.gridProcesses.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridProcesses.ColNameContextual = null;
            this.gridProcesses.CurrentDescriptor = null;
            this.gridProcesses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridProcesses.EntityType = CalnoRix.ZalriVio.eEntityType.Process;
            this.gridProcesses.GridTitle = "Processes";
            this.gridProcesses.Location = new System.Drawing.Point(0, 0);
            this.gridProcesses.Margin = new System.Windows.Forms.Padding(0);
            this.gridProcesses.Name = "gridProcesses";
            this.gridProcesses.NoComputersMessageVisible = false;
            this.gridProcesses.Padding = new System.Windows.Forms.Padding(1);
            this.gridProcesses.RecordRowHeight = 40;
            this.gridProcesses.sHiddenFilter = "";
            this.gridProcesses.Size = new System.Drawing.Size(939, 489);
            this.gridProcesses.TabIndex = 2;
            this.gridProcesses.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabProcesses
            // 
            this.tabProcesses.AttachedControl = this.superTabControlPanel10;
            this.tabProcesses.GlobalItem = false;
            this.tabProcesses.Name = "tabProcesses";
            mouseOverGradient12.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState12.Background = mouseOverGradient12;
            colorStates12.MouseOver = mouseOverState12;
            selectedGradient12.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState12.Background = selectedGradient12;
            colorStates12.Selected = selectedState12;
            selectedMouseOverGradient12.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState12.Background = selectedMouseOverGradient12;
            colorStates12.SelectedMouseOver = selectedMouseOverState12;
            itemColorTable12.Default = colorStates12;
            this.tabProcesses.TabColor = itemColorTable12;
            this.tabProcesses.Text = "Processes";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.gridCitrixLicensing);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(930, 398);
            this.superTabControlPanel2.TabIndex = 2;
            this.superTabControlPanel2.TabItem = this.tabCitrixLicensing;
            // 
            // gridCitrixLicensing
            // 
            this.gridCitrixLicensing.AllowGrouping = false;
            this.gridCitrixLicensing.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridCitrixLicensing.ColNameContextual = null;
            this.gridCitrixLicensing.CurrentDescriptor = null;
            this.gridCitrixLicensing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCitrixLicensing.EntityType = CalnoRix.ZalriVio.eEntityType.CitrixLicensing;
            this.gridCitrixLicensing.GridTitle = "Citrix Licenses";
            this.gridCitrixLicensing.Location = new System.Drawing.Point(0, 0);
            this.gridCitrixLicensing.Margin = new System.Windows.Forms.Padding(0);
            this.gridCitrixLicensing.Name = "gridCitrixLicensing";
            this.gridCitrixLicensing.NoComputersMessageVisible = false;
            this.gridCitrixLicensing.Padding = new System.Windows.Forms.Padding(1);
            this.gridCitrixLicensing.RecordRowHeight = 40;
            this.gridCitrixLicensing.sHiddenFilter = "";
            this.gridCitrixLicensing.Size = new System.Drawing.Size(930, 398);
            this.gridCitrixLicensing.TabIndex = 1;
            this.gridCitrixLicensing.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabCitrixLicensing
            // 
            this.tabCitrixLicensing.AttachedControl = this.superTabControlPanel2;
            this.tabCitrixLicensing.GlobalItem = false;
            this.tabCitrixLicensing.Name = "tabCitrixLicensing";
            mouseOverGradient13.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState13.Background = mouseOverGradient13;
            colorStates13.MouseOver = mouseOverState13;
            selectedGradient13.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState13.Background = selectedGradient13;
            colorStates13.Selected = selectedState13;
            selectedMouseOverGradient13.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState13.Background = selectedMouseOverGradient13;
            colorStates13.SelectedMouseOver = selectedMouseOverState13;
            itemColorTable13.Default = colorStates13;
            this.tabCitrixLicensing.TabColor = itemColorTable13;
            this.tabCitrixLicensing.Text = "Citrix Licenses";
            // 
            // superTabControlPanel18
            // 
            this.superTabControlPanel18.Controls.Add(this.gridLBServices);
            this.superTabControlPanel18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel18.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel18.Name = "superTabControlPanel18";
            this.superTabControlPanel18.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel18.TabIndex = 0;
            this.superTabControlPanel18.TabItem = this.tabLBServices;
            // 
            // gridLBServices
            // 
            this.gridLBServices.AllowGrouping = false;
            this.gridLBServices.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridLBServices.ColNameContextual = null;
            this.gridLBServices.CurrentDescriptor = null;
            this.gridLBServices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLBServices.EntityType = CalnoRix.ZalriVio.eEntityType.LBService;
            this.gridLBServices.GridTitle = "LB Services";
            this.gridLBServices.Location = new System.Drawing.Point(0, 0);
            this.gridLBServices.Margin = new System.Windows.Forms.Padding(0);
            this.gridLBServices.Name = "gridLBServices";
            this.gridLBServices.NoComputersMessageVisible = false;
            this.gridLBServices.Padding = new System.Windows.Forms.Padding(1);
            this.gridLBServices.RecordRowHeight = 40;
            this.gridLBServices.sHiddenFilter = "";
            this.gridLBServices.Size = new System.Drawing.Size(930, 428);
            this.gridLBServices.TabIndex = 3;
            this.gridLBServices.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLBServices
            // 
            this.tabLBServices.AttachedControl = this.superTabControlPanel18;
            this.tabLBServices.GlobalItem = false;
            this.tabLBServices.Name = "tabLBServices";
            mouseOverGradient14.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState14.Background = mouseOverGradient14;
            colorStates14.MouseOver = mouseOverState14;
            selectedGradient14.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState14.Background = selectedGradient14;
            colorStates14.Selected = selectedState14;
            selectedMouseOverGradient14.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState14.Background = selectedMouseOverGradient14;
            colorStates14.SelectedMouseOver = selectedMouseOverState14;
            itemColorTable14.Default = colorStates14;
            this.tabLBServices.TabColor = itemColorTable14;
            this.tabLBServices.Text = "LB Services";
            // 
            // superTabControlPanel19
            // 
            this.superTabControlPanel19.Controls.Add(this.gridHDXSessions);
            this.superTabControlPanel19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel19.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel19.Name = "superTabControlPanel19";
            this.superTabControlPanel19.Size = new System.Drawing.Size(1500, 428);
            this.superTabControlPanel19.TabIndex = 0;
            this.superTabControlPanel19.TabItem = this.tabHDXSessions;
            // 
            // gridHDXSessions
            // 
            this.gridHDXSessions.AllowGrouping = false;
            this.gridHDXSessions.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridHDXSessions.ColNameContextual = null;
            this.gridHDXSessions.CurrentDescriptor = null;
            this.gridHDXSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridHDXSessions.EntityType = CalnoRix.ZalriVio.eEntityType.HDXSession;
            this.gridHDXSessions.GridTitle = "HDX Sessions";
            this.gridHDXSessions.Location = new System.Drawing.Point(0, 0);
            this.gridHDXSessions.Margin = new System.Windows.Forms.Padding(0);
            this.gridHDXSessions.Name = "gridHDXSessions";
            this.gridHDXSessions.NoComputersMessageVisible = false;
            this.gridHDXSessions.Padding = new System.Windows.Forms.Padding(1);
            this.gridHDXSessions.RecordRowHeight = 40;
            this.gridHDXSessions.sHiddenFilter = "";
            this.gridHDXSessions.Size = new System.Drawing.Size(1500, 428);
            this.gridHDXSessions.TabIndex = 3;
            this.gridHDXSessions.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabHDXSessions
            // 
            this.tabHDXSessions.AttachedControl = this.superTabControlPanel19;
            this.tabHDXSessions.GlobalItem = false;
            this.tabHDXSessions.Name = "tabHDXSessions";
            mouseOverGradient15.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState15.Background = mouseOverGradient15;
            colorStates15.MouseOver = mouseOverState15;
            selectedGradient15.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState15.Background = selectedGradient15;
            colorStates15.Selected = selectedState15;
            selectedMouseOverGradient15.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState15.Background = selectedMouseOverGradient15;
            colorStates15.SelectedMouseOver = selectedMouseOverState15;
            itemColorTable15.Default = colorStates15;
            this.tabHDXSessions.TabColor = itemColorTable15;
            this.tabHDXSessions.Text = "HDX Sessions";
            // 
            // superTabControlPanel17
            // 
            this.superTabControlPanel17.Controls.Add(this.gridLBServiceGroups);
            this.superTabControlPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel17.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel17.Name = "superTabControlPanel17";
            this.superTabControlPanel17.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel17.TabIndex = 0;
            this.superTabControlPanel17.TabItem = this.tabLBServiceGroups;
            // 
            // gridLBServiceGroups
            // 
            this.gridLBServiceGroups.AllowGrouping = false;
            this.gridLBServiceGroups.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridLBServiceGroups.ColNameContextual = null;
            this.gridLBServiceGroups.CurrentDescriptor = null;
            this.gridLBServiceGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLBServiceGroups.EntityType = CalnoRix.ZalriVio.eEntityType.LBServiceGroup;
            this.gridLBServiceGroups.GridTitle = "LB Service Groups";
            this.gridLBServiceGroups.Location = new System.Drawing.Point(0, 0);
            this.gridLBServiceGroups.Margin = new System.Windows.Forms.Padding(0);
            this.gridLBServiceGroups.Name = "gridLBServiceGroups";
            this.gridLBServiceGroups.NoComputersMessageVisible = false;
            this.gridLBServiceGroups.Padding = new System.Windows.Forms.Padding(1);
            this.gridLBServiceGroups.RecordRowHeight = 40;
            this.gridLBServiceGroups.sHiddenFilter = "";
            this.gridLBServiceGroups.Size = new System.Drawing.Size(930, 428);
            this.gridLBServiceGroups.TabIndex = 3;
            // 
            // tabLBServiceGroups
            // 
            this.tabLBServiceGroups.AttachedControl = this.superTabControlPanel17;
            this.tabLBServiceGroups.GlobalItem = false;
            this.tabLBServiceGroups.Name = "tabLBServiceGroups";
            mouseOverGradient16.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState16.Background = mouseOverGradient16;
            colorStates16.MouseOver = mouseOverState16;
            selectedGradient16.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState16.Background = selectedGradient16;
            colorStates16.Selected = selectedState16;
            selectedMouseOverGradient16.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState16.Background = selectedMouseOverGradient16;
            colorStates16.SelectedMouseOver = selectedMouseOverState16;
            itemColorTable16.Default = colorStates16;
            this.tabLBServiceGroups.TabColor = itemColorTable16;
            this.tabLBServiceGroups.Text = "LB Service Groups";
            // 
            // superTabControlPanel16
            // 
            this.superTabControlPanel16.Controls.Add(this.gridLoadBalancers);
            this.superTabControlPanel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel16.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel16.Name = "superTabControlPanel16";
            this.superTabControlPanel16.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel16.TabIndex = 0;
            this.superTabControlPanel16.TabItem = this.tabLoadBalancers;
            // 
            // gridLoadBalancers
            // 
            this.gridLoadBalancers.AllowGrouping = false;
            this.gridLoadBalancers.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridLoadBalancers.ColNameContextual = null;
            this.gridLoadBalancers.CurrentDescriptor = null;
            this.gridLoadBalancers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLoadBalancers.EntityType = CalnoRix.ZalriVio.eEntityType.LoadBalancer;
            this.gridLoadBalancers.GridTitle = "Load Balancers";
            this.gridLoadBalancers.Location = new System.Drawing.Point(0, 0);
            this.gridLoadBalancers.Margin = new System.Windows.Forms.Padding(0);
            this.gridLoadBalancers.Name = "gridLoadBalancers";
            this.gridLoadBalancers.NoComputersMessageVisible = false;
            this.gridLoadBalancers.Padding = new System.Windows.Forms.Padding(1);
            this.gridLoadBalancers.RecordRowHeight = 40;
            this.gridLoadBalancers.sHiddenFilter = "";
            this.gridLoadBalancers.Size = new System.Drawing.Size(930, 428);
            this.gridLoadBalancers.TabIndex = 3;
            this.gridLoadBalancers.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLoadBalancers
            // 
            this.tabLoadBalancers.AttachedControl = this.superTabControlPanel16;
            this.tabLoadBalancers.GlobalItem = false;
            this.tabLoadBalancers.Name = "tabLoadBalancers";
            mouseOverGradient17.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState17.Background = mouseOverGradient17;
            colorStates17.MouseOver = mouseOverState17;
            selectedGradient17.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState17.Background = selectedGradient17;
            colorStates17.Selected = selectedState17;
            selectedMouseOverGradient17.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState17.Background = selectedMouseOverGradient17;
            colorStates17.SelectedMouseOver = selectedMouseOverState17;
            itemColorTable17.Default = colorStates17;
            this.tabLoadBalancers.TabColor = itemColorTable17;
            this.tabLoadBalancers.Text = "Load Balancers";
            // 
            // superTabControlPanel15
            // 
            this.superTabControlPanel15.Controls.Add(this.gridNetScalers);
            this.superTabControlPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel15.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel15.Name = "superTabControlPanel15";
            this.superTabControlPanel15.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel15.TabIndex = 0;
            this.superTabControlPanel15.TabItem = this.tabNetScalers;
            // 
            // gridNetScalers
            // 
            this.gridNetScalers.AllowGrouping = false;
            this.gridNetScalers.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridNetScalers.ColNameContextual = null;
            this.gridNetScalers.CurrentDescriptor = null;
            this.gridNetScalers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridNetScalers.EntityType = CalnoRix.ZalriVio.eEntityType.NetScaler;
            this.gridNetScalers.GridTitle = "NetScalers";
            this.gridNetScalers.Location = new System.Drawing.Point(0, 0);
            this.gridNetScalers.Margin = new System.Windows.Forms.Padding(0);
            this.gridNetScalers.Name = "gridNetScalers";
            this.gridNetScalers.NoComputersMessageVisible = false;
            this.gridNetScalers.Padding = new System.Windows.Forms.Padding(1);
            this.gridNetScalers.RecordRowHeight = 40;
            this.gridNetScalers.sHiddenFilter = "";
            this.gridNetScalers.Size = new System.Drawing.Size(930, 428);
            this.gridNetScalers.TabIndex = 3;
            this.gridNetScalers.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabNetScalers
            // 
            this.tabNetScalers.AttachedControl = this.superTabControlPanel15;
            this.tabNetScalers.GlobalItem = false;
            this.tabNetScalers.Name = "tabNetScalers";
            mouseOverGradient18.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState18.Background = mouseOverGradient18;
            colorStates18.MouseOver = mouseOverState18;
            selectedGradient18.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState18.Background = selectedGradient18;
            colorStates18.Selected = selectedState18;
            selectedMouseOverGradient18.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState18.Background = selectedMouseOverGradient18;
            colorStates18.SelectedMouseOver = selectedMouseOverState18;
            itemColorTable18.Default = colorStates18;
            this.tabNetScalers.TabColor = itemColorTable18;
            this.tabNetScalers.Text = "NetScalers";
            // 
            // superTabControlPanel21
            // 
            this.superTabControlPanel21.Controls.Add(this.gridSTAs);
            this.superTabControlPanel21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel21.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel21.Name = "superTabControlPanel21";
            this.superTabControlPanel21.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel21.TabIndex = 0;
            this.superTabControlPanel21.TabItem = this.tabSTAs;
            // 
            // gridSTAs
            // 
            this.gridSTAs.AllowGrouping = false;
            this.gridSTAs.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridSTAs.ColNameContextual = null;
            this.gridSTAs.CurrentDescriptor = null;
            this.gridSTAs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSTAs.EntityType = CalnoRix.ZalriVio.eEntityType.STA;
            this.gridSTAs.GridTitle = "STAs";
            this.gridSTAs.Location = new System.Drawing.Point(0, 0);
            this.gridSTAs.Margin = new System.Windows.Forms.Padding(0);
            this.gridSTAs.Name = "gridSTAs";
            this.gridSTAs.NoComputersMessageVisible = false;
            this.gridSTAs.Padding = new System.Windows.Forms.Padding(1);
            this.gridSTAs.RecordRowHeight = 40;
            this.gridSTAs.sHiddenFilter = "";
            this.gridSTAs.Size = new System.Drawing.Size(930, 428);
            this.gridSTAs.TabIndex = 3;
            this.gridSTAs.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabSTAs
            // 
            this.tabSTAs.AttachedControl = this.superTabControlPanel21;
            this.tabSTAs.GlobalItem = false;
            this.tabSTAs.Name = "tabSTAs";
            mouseOverGradient19.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState19.Background = mouseOverGradient19;
            colorStates19.MouseOver = mouseOverState19;
            selectedGradient19.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState19.Background = selectedGradient19;
            colorStates19.Selected = selectedState19;
            selectedMouseOverGradient19.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState19.Background = selectedMouseOverGradient19;
            colorStates19.SelectedMouseOver = selectedMouseOverState19;
            itemColorTable19.Default = colorStates19;
            this.tabSTAs.TabColor = itemColorTable19;
            this.tabSTAs.Text = "STAs";
            // 
            // superTabControlPanel20
            // 
            this.superTabControlPanel20.Controls.Add(this.gridGateway);
            this.superTabControlPanel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel20.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel20.Name = "superTabControlPanel20";
            this.superTabControlPanel20.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel20.TabIndex = 0;
            this.superTabControlPanel20.TabItem = this.tabGateways;
            // 
            // gridGateway
            // 
            this.gridGateway.AllowGrouping = false;
            this.gridGateway.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gridGateway.ColNameContextual = null;
            this.gridGateway.CurrentDescriptor = null;
            this.gridGateway.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridGateway.EntityType = CalnoRix.ZalriVio.eEntityType.Gateway;
            this.gridGateway.GridTitle = "Gateways";
            this.gridGateway.Location = new System.Drawing.Point(0, 0);
            this.gridGateway.Margin = new System.Windows.Forms.Padding(0);
            this.gridGateway.Name = "gridGateway";
            this.gridGateway.NoComputersMessageVisible = false;
            this.gridGateway.Padding = new System.Windows.Forms.Padding(1);
            this.gridGateway.RecordRowHeight = 40;
            this.gridGateway.sHiddenFilter = "";
            this.gridGateway.Size = new System.Drawing.Size(930, 428);
            this.gridGateway.TabIndex = 3;
            this.gridGateway.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabGateways
            // 
            this.tabGateways.AttachedControl = this.superTabControlPanel20;
            this.tabGateways.GlobalItem = false;
            this.tabGateways.Name = "tabGateways";
            mouseOverGradient20.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            mouseOverState20.Background = mouseOverGradient20;
            colorStates20.MouseOver = mouseOverState20;
            selectedGradient20.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(51, 72, 91) };
            selectedState20.Background = selectedGradient20;
            colorStates20.Selected = selectedState20;
            selectedMouseOverGradient20.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(76, 98, 118) };
            selectedMouseOverState20.Background = selectedMouseOverGradient20;
            colorStates20.SelectedMouseOver = selectedMouseOverState20;
            itemColorTable20.Default = colorStates20;
            this.tabGateways.TabColor = itemColorTable20;
            this.tabGateways.Text = "Gateways";
            // 
            // timerDelayA
            // 
            this.timerDelayA.Interval = 3000;
            this.timerDelayA.Tick += new System.EventHandler(this.timerDelayA_Tick);
            // 
            // timerDelayB
            // 
            this.timerDelayB.Interval = 3000;
            this.timerDelayB.Tick += new System.EventHandler(this.timerDelayB_Tick);
            // 
            // timerShort
            // 
            this.timerShort.Interval = 50;
            this.timerShort.Tick += new System.EventHandler(this.timerShort_Tick);
            // 
            // superTabControlPanel6
            // 
            this.superTabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel6.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel6.Name = "superTabControlPanel6";
            this.superTabControlPanel6.Size = new System.Drawing.Size(273, 206);
            this.superTabControlPanel6.TabIndex = 0;
            // 
            // superTabItem1
            // 
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.GlobalItem = false;
            this.superTabItem1.Name = "superTabItem1";
            this.superTabItem1.Text = "superTabItem1";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(930, 23);
            this.superTabControlPanel1.TabIndex = 0;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            // 
            // timerExtraA
            // 
            this.timerExtraA.Tick += new System.EventHandler(this.timerExtraA_Tick);
            // 
            // timerExtraB
            // 
            this.timerExtraB.Tick += new System.EventHandler(this.timerExtraB_Tick);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.ucRemoteDxSessionsUnUsed1);
            this.panel1.Controls.Add(this.ucAlertStatus1);
            this.panel1.Controls.Add(this.ucSuggestedDrillDownAlert1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 44);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1955, 92);
            this.panel1.TabIndex = 18;
            // 
            // ucRemoteDxSessionsUnUsed1
            // 
            this.ucRemoteDxSessionsUnUsed1.BackColor = System.Drawing.Color.FromArgb(76, 91, 113);
            this.ucRemoteDxSessionsUnUsed1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucRemoteDxSessionsUnUsed1.ForeColor = System.Drawing.Color.Black;
            this.ucRemoteDxSessionsUnUsed1.Location = new System.Drawing.Point(0, 65);
            this.ucRemoteDxSessionsUnUsed1.Name = "ucRemoteDxSessionsUnUsed1";
            this.ucRemoteDxSessionsUnUsed1.Size = new System.Drawing.Size(1955, 27);
            this.ucRemoteDxSessionsUnUsed1.TabIndex = 18;
            // 
            // ucAlertStatus1
            // 
            this.ucAlertStatus1.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.ucAlertStatus1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ucAlertStatus1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucAlertStatus1.Location = new System.Drawing.Point(0, 40);
            this.ucAlertStatus1.Name = "ucAlertStatus1";
            this.ucAlertStatus1.Size = new System.Drawing.Size(1955, 25);
            this.ucAlertStatus1.TabIndex = 14;
            this.ucAlertStatus1.AlertStatusClicked += new System.EventHandler<AlertStatusEventArgs>(this.ucAlertStatus1_AlertStatusClicked);
            this.ucAlertStatus1.AlertClosedClicked += new System.EventHandler(this.ucAlertStatus1_AlertClosedClicked);
            // 
            // ucSuggestedDrillDownAlert1
            // 
            this.ucSuggestedDrillDownAlert1.BackColor = System.Drawing.Color.FromArgb(56, 146, 204);
            this.ucSuggestedDrillDownAlert1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucSuggestedDrillDownAlert1.Location = new System.Drawing.Point(0, 0);
            this.ucSuggestedDrillDownAlert1.Name = "ucSuggestedDrillDownAlert1";
            this.ucSuggestedDrillDownAlert1.Size = new System.Drawing.Size(1955, 40);
            this.ucSuggestedDrillDownAlert1.TabIndex = 8;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 136);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1955, 604);
            this.panel2.TabIndex = 17;
            // 
            // tasksBottomPanel
            // 
            this.tasksBottomPanel.BackColor = System.Drawing.Color.White;
            this.tasksBottomPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.tasksBottomPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.tasksBottomPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.tasksBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tasksBottomPanel.DrawTitleBox = false;
            this.tasksBottomPanel.Expanded = true;
            this.tasksBottomPanel.GoToImage = null;
            this.tasksBottomPanel.ItemsSize = new System.Drawing.Size(180, 35);
            this.tasksBottomPanel.Location = new System.Drawing.Point(0, 740);
            this.tasksBottomPanel.Name = "tasksBottomPanel";
            this.tasksBottomPanel.Size = new System.Drawing.Size(1955, 46);
            this.tasksBottomPanel.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.tasksBottomPanel.Style.BackColorGradientAngle = 90;
            this.tasksBottomPanel.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.tasksBottomPanel.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tasksBottomPanel.Style.BorderBottomWidth = 1;
            this.tasksBottomPanel.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.tasksBottomPanel.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tasksBottomPanel.Style.BorderLeftWidth = 1;
            this.tasksBottomPanel.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tasksBottomPanel.Style.BorderRightWidth = 1;
            this.tasksBottomPanel.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tasksBottomPanel.Style.BorderTopWidth = 1;
            this.tasksBottomPanel.Style.CornerDiameter = 4;
            this.tasksBottomPanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tasksBottomPanel.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.tasksBottomPanel.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.tasksBottomPanel.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.tasksBottomPanel.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tasksBottomPanel.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tasksBottomPanel.TabIndex = 6;
            this.tasksBottomPanel.GotoActionsClick += new System.EventHandler(this.tasksBottomPanel_GotoActionsClick);
            // 
            // toolBar
            // 
            this.toolBar.ButtonBackEnabled = false;
            this.toolBar.ButtonForwardEnabled = false;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar.HistoryCount = 10;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.MinimumSize = new System.Drawing.Size(460, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.Size = new System.Drawing.Size(1955, 44);
            this.toolBar.TabIndex = 12;
            this.toolBar.BackButtonClick += new System.EventHandler(this.toolBar_BackButtonClick);
            this.toolBar.ForwardButtonClick += new System.EventHandler(this.toolBar_ForwardButtonClick);
            // 
            // ucNavigationGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tasksBottomPanel);
            this.Controls.Add(this.toolBar);
            this.Name = "ucNavigationGrid";
            this.Size = new System.Drawing.Size(1955, 786);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ViewSelector)).EndInit();
            this.ViewSelector.ResumeLayout(false);
            this.superTabControlPanel27.ResumeLayout(false);
            this.superTabControlPanel28.ResumeLayout(false);
            this.superTabControlPanel26.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel14.ResumeLayout(false);
            this.superTabControlPanel12.ResumeLayout(false);
            this.superTabControlPanel24.ResumeLayout(false);
            this.superTabControlPanel25.ResumeLayout(false);
            this.superTabControlPanel23.ResumeLayout(false);
            this.superTabControlPanel22.ResumeLayout(false);
            this.superTabControlPanel8.ResumeLayout(false);
            this.superTabControlPanel11.ResumeLayout(false);
            this.superTabControlPanel13.ResumeLayout(false);
            this.superTabControlPanel9.ResumeLayout(false);
            this.superTabControlPanel7.ResumeLayout(false);
            this.superTabControlPanel5.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel10.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel18.ResumeLayout(false);
            this.superTabControlPanel19.ResumeLayout(false);
            this.superTabControlPanel17.ResumeLayout(false);
            this.superTabControlPanel16.ResumeLayout(false);
            this.superTabControlPanel15.ResumeLayout(false);
            this.superTabControlPanel21.ResumeLayout(false);
            this.superTabControlPanel20.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
