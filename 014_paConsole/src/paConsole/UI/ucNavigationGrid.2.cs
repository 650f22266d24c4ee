/*
 * Builds the navigation view: toolbar on top, alert panel beneath, and a split with a parent grid
 * above a tab control holding one ucGridView per entity type, with an actions bar at the bottom.
 * Tab headers are hidden, so code switches views.
 */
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
        /// Controls are added fill-first because docking lays out in reverse add order. The timers
        /// are created but not enabled here.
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
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.parentGridView = new ucParentGridView();
            this.superTabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.gpusGrid = new ucGridView();
            this.gpusTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel27 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.vGpusGrid = new ucGridView();
            this.vGpusTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel28 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabControlPanel26 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.fsLogixDisksGrid = new ucGridView();
            this.fsLogixDisksTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.hostsGrid = new ucGridView();
            this.hostsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel14 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.logicalDisksGrid = new ucGridView();
            this.logicalDisksTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel12 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.dshaGrid = new ucGridView();
            this.dshaTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel24 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.avdApplicationGroupsGrid = new ucGridView();
            this.avdApplicationGroupsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel25 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.avdHostPoolsGrid = new ucGridView();
            this.avdHostPoolsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel23 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.avdWorkspacesGrid = new ucGridView();
            this.avdWorkspacesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel22 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.nicsGrid = new ucGridView();
            this.nicsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel8 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.sessionsGrid = new ucGridView();
            this.sessionsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel11 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.datastoresGrid = new ucGridView();
            this.datastoresTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel13 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.vDisksGrid = new ucGridView();
            this.vDisksTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel9 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.processGroupsGrid = new ucGridView();
            this.processGroupsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.accountsGrid = new ucGridView();
            this.accountsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.foldersGrid = new ucGridView();
            this.foldersTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.machinesGrid = new ucGridView();
            this.machinesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel10 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.processesGrid = new ucGridView();
            this.processesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.citrixLicensingGrid = new ucGridView();
            this.citrixLicensingTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel18 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.lbServicesGrid = new ucGridView();
            this.lbServicesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel19 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.hdxSessionsGrid = new ucGridView();
            this.hdxSessionsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel17 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.lbServiceGroupsGrid = new ucGridView();
            this.lbServiceGroupsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel16 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.loadBalancersGrid = new ucGridView();
            this.loadBalancersTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel15 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.netScalersGrid = new ucGridView();
            this.netScalersTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel21 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.stasGrid = new ucGridView();
            this.stasTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel20 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.gatewaysGrid = new ucGridView();
            this.gatewaysTab = new DevComponents.DotNetBar.SuperTabItem();
            this.timerDelayA = new System.Windows.Forms.Timer(this.components);
            this.timerDelayB = new System.Windows.Forms.Timer(this.components);
            this.timerShort = new System.Windows.Forms.Timer(this.components);
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.timerExtraA = new System.Windows.Forms.Timer(this.components);
            this.timerExtraB = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.remoteDxSessionsUnUsed = new paConsole.UI.AlertOnStatus.ucRemoteDxSessionsUnUsed();
            this.alertStatus = new ucAlertStatus();
            this.suggestedDrillDownAlert = new ucSuggestedDrillDownAlert();
            this.panel2 = new System.Windows.Forms.Panel();
            this.actionsProgressBar = new paConsole.UI.Instructions.ActionsProgressBar();
            this.navigationToolBar = new NavigationToolBar();
            this.admControlsComponent = new CalnoRix.Core.ADM.ADMControlsComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).BeginInit();
            this.superTabControl.SuspendLayout();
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
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent)).BeginInit();
            this.SuspendLayout();
            // 
            // timerUpdate
            // 
            this.timerUpdate.Interval = 1000;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // splitContainer1
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer1";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.parentGridView);
            this.splitContainer.Panel1MinSize = 0;
            this.splitContainer.Panel2.Controls.Add(this.superTabControl);
            this.splitContainer.Size = new System.Drawing.Size(1955, 604);
            this.splitContainer.SplitterDistance = 115;
            this.splitContainer.TabIndex = 17;
            this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // ucParentGridView1
            // 
            this.parentGridView.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.parentGridView.ColNameContextual = null;
            this.parentGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parentGridView.IsVisible = false;
            this.parentGridView.Location = new System.Drawing.Point(0, 0);
            this.parentGridView.Name = "ucParentGridView1";
            this.parentGridView.Padding = new System.Windows.Forms.Padding(1);
            this.parentGridView.Size = new System.Drawing.Size(930, 85);
            this.parentGridView.TabIndex = 16;
            // 
            // ViewSelector
            // 
            this.superTabControl.BackColor = System.Drawing.Color.White;
            this.superTabControl.ControlBox.CloseBox.Name = "";
            this.superTabControl.ControlBox.MenuBox.Name = "";
            this.superTabControl.ControlBox.Name = "";
            this.superTabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl.ControlBox.MenuBox,
            this.superTabControl.ControlBox.CloseBox});
            this.superTabControl.Controls.Add(this.superTabControlPanel27);
            this.superTabControl.Controls.Add(this.superTabControlPanel28);
            this.superTabControl.Controls.Add(this.superTabControlPanel26);
            this.superTabControl.Controls.Add(this.superTabControlPanel24);
            this.superTabControl.Controls.Add(this.superTabControlPanel3);
            this.superTabControl.Controls.Add(this.superTabControlPanel14);
            this.superTabControl.Controls.Add(this.superTabControlPanel12);
            this.superTabControl.Controls.Add(this.superTabControlPanel25);
            this.superTabControl.Controls.Add(this.superTabControlPanel23);
            this.superTabControl.Controls.Add(this.superTabControlPanel22);
            this.superTabControl.Controls.Add(this.superTabControlPanel8);
            this.superTabControl.Controls.Add(this.superTabControlPanel11);
            this.superTabControl.Controls.Add(this.superTabControlPanel13);
            this.superTabControl.Controls.Add(this.superTabControlPanel9);
            this.superTabControl.Controls.Add(this.superTabControlPanel7);
            this.superTabControl.Controls.Add(this.superTabControlPanel5);
            this.superTabControl.Controls.Add(this.superTabControlPanel4);
            this.superTabControl.Controls.Add(this.superTabControlPanel10);
            this.superTabControl.Controls.Add(this.superTabControlPanel2);
            this.superTabControl.Controls.Add(this.superTabControlPanel18);
            this.superTabControl.Controls.Add(this.superTabControlPanel19);
            this.superTabControl.Controls.Add(this.superTabControlPanel17);
            this.superTabControl.Controls.Add(this.superTabControlPanel16);
            this.superTabControl.Controls.Add(this.superTabControlPanel15);
            this.superTabControl.Controls.Add(this.superTabControlPanel21);
            this.superTabControl.Controls.Add(this.superTabControlPanel20);
            this.superTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl.ForeColor = System.Drawing.Color.Black;
            this.superTabControl.Location = new System.Drawing.Point(0, 0);
            this.superTabControl.Name = "ViewSelector";
            this.superTabControl.ReorderTabsEnabled = false;
            this.superTabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl.SelectedTabIndex = 0;
            this.superTabControl.Size = new System.Drawing.Size(1955, 485);
            this.superTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.superTabControl.TabIndex = 1;
            this.superTabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.hostsTab,
            this.machinesTab,
            this.foldersTab,
            this.accountsTab,
            this.processGroupsTab,
            this.sessionsTab,
            this.processesTab,
            this.logicalDisksTab,
            this.citrixLicensingTab,
            this.datastoresTab,
            this.dshaTab,
            this.vDisksTab,
            this.netScalersTab,
            this.loadBalancersTab,
            this.lbServicesTab,
            this.lbServiceGroupsTab,
            this.hdxSessionsTab,
            this.gatewaysTab,
            this.stasTab,
            this.nicsTab,
            this.avdWorkspacesTab,
            this.avdHostPoolsTab,
            this.avdApplicationGroupsTab,
            this.fsLogixDisksTab,
            this.gpusTab,
            this.vGpusTab});
            tabStripBackground.Colors = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(88, 114, 139) };
            tabStripColorTable.Background = tabStripBackground;
            this.superTabControl.TabStripColor = tabStripColorTable;
            this.superTabControl.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.Office2010BackstageBlue;
            this.superTabControl.TabsVisible = false;
            this.superTabControl.Text = "AVD Application Groups";
            this.superTabControl.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.ViewSelector_SelectedTabChanged);
            // 
            // superTabControlPanel27
            // 
            this.superTabControlPanel27.Controls.Add(this.gpusGrid);
            this.superTabControlPanel27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel27.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel27.Name = "superTabControlPanel27";
            this.superTabControlPanel27.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel27.TabIndex = 0;
            this.superTabControlPanel27.TabItem = this.gpusTab;
            // 
            // gridGPUs
            // 
            this.gpusGrid.AllowGrouping = false;
            this.gpusGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gpusGrid.ColNameContextual = null;
            this.gpusGrid.CurrentDescriptor = null;
            this.gpusGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpusGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Gpu;
            this.gpusGrid.GridTitle = "GPUs";
            this.gpusGrid.Location = new System.Drawing.Point(0, 0);
            this.gpusGrid.Margin = new System.Windows.Forms.Padding(0);
            this.gpusGrid.Name = "gridGPUs";
            this.gpusGrid.NoComputersMessageVisible = false;
            this.gpusGrid.Padding = new System.Windows.Forms.Padding(1);
            this.gpusGrid.RecordRowHeight = 40;
            this.gpusGrid.sHiddenFilter = "";
            this.gpusGrid.Size = new System.Drawing.Size(1955, 462);
            this.gpusGrid.TabIndex = 3;
            this.gpusGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // superTabControlPanel28
            // 
            this.superTabControlPanel28.Controls.Add(this.vGpusGrid);
            this.superTabControlPanel28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel28.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel28.Name = "superTabControlPanel28";
            this.superTabControlPanel28.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel28.TabIndex = 0;
            this.superTabControlPanel28.TabItem = this.vGpusTab;
            // 
            // gridVGPUs
            // 
            this.vGpusGrid.AllowGrouping = false;
            this.vGpusGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.vGpusGrid.ColNameContextual = null;
            this.vGpusGrid.CurrentDescriptor = null;
            this.vGpusGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vGpusGrid.EntityType = CalnoRix.ZalriVio.eEntityType.VGpu;
            this.vGpusGrid.GridTitle = "vGPUs";
            this.vGpusGrid.Location = new System.Drawing.Point(0, 0);
            this.vGpusGrid.Margin = new System.Windows.Forms.Padding(0);
            this.vGpusGrid.Name = "gridVGPUs";
            this.vGpusGrid.NoComputersMessageVisible = false;
            this.vGpusGrid.Padding = new System.Windows.Forms.Padding(1);
            this.vGpusGrid.RecordRowHeight = 40;
            this.vGpusGrid.sHiddenFilter = "";
            this.vGpusGrid.Size = new System.Drawing.Size(1955, 462);
            this.vGpusGrid.TabIndex = 3;
            this.vGpusGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // superTabControlPanel26
            // 
            this.superTabControlPanel26.Controls.Add(this.fsLogixDisksGrid);
            this.superTabControlPanel26.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel26.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel26.Name = "superTabControlPanel26";
            this.superTabControlPanel26.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel26.TabIndex = 0;
            this.superTabControlPanel26.TabItem = this.fsLogixDisksTab;
            // 
            // gridFsLogixDisks
            // 
            this.fsLogixDisksGrid.AllowGrouping = false;
            this.fsLogixDisksGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.fsLogixDisksGrid.ColNameContextual = null;
            this.fsLogixDisksGrid.CurrentDescriptor = null;
            this.fsLogixDisksGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fsLogixDisksGrid.EntityType = CalnoRix.ZalriVio.eEntityType.FsLogixDisk;
            this.fsLogixDisksGrid.GridTitle = "FSLogix Disks";
            this.fsLogixDisksGrid.Location = new System.Drawing.Point(0, 0);
            this.fsLogixDisksGrid.Margin = new System.Windows.Forms.Padding(0);
            this.fsLogixDisksGrid.Name = "gridFsLogixDisks";
            this.fsLogixDisksGrid.NoComputersMessageVisible = false;
            this.fsLogixDisksGrid.Padding = new System.Windows.Forms.Padding(1);
            this.fsLogixDisksGrid.RecordRowHeight = 40;
            this.fsLogixDisksGrid.sHiddenFilter = "";
            this.fsLogixDisksGrid.Size = new System.Drawing.Size(1955, 462);
            this.fsLogixDisksGrid.TabIndex = 3;
            // 
            // tabGPUs
            // 
            this.gpusTab.AttachedControl = this.superTabControlPanel27;
            this.gpusTab.GlobalItem = false;
            this.gpusTab.Name = "tabGPUs";
            this.gpusTab.Text = "GPUs";
            // 
            // tabVGPUs
            // 
            this.vGpusTab.AttachedControl = this.superTabControlPanel28;
            this.vGpusTab.GlobalItem = false;
            this.vGpusTab.Name = "tabVGPUs";
            this.vGpusTab.Text = "vGPUs";
            // 
            // tabFsLogixDisks
            // 
            this.fsLogixDisksTab.AttachedControl = this.superTabControlPanel26;
            this.fsLogixDisksTab.GlobalItem = false;
            this.fsLogixDisksTab.Name = "tabFsLogixDisks";
            this.fsLogixDisksTab.Text = "FSLogix Disks";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.hostsGrid);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel3.TabIndex = 1;
            this.superTabControlPanel3.TabItem = this.hostsTab;
            // 
            // gridHosts
            // 
            this.hostsGrid.AllowGrouping = false;
            this.hostsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.hostsGrid.ColNameContextual = null;
            this.hostsGrid.CurrentDescriptor = null;
            this.hostsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hostsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Hosts;
            this.hostsGrid.GridTitle = "Hosts";
            this.hostsGrid.Location = new System.Drawing.Point(0, 0);
            this.hostsGrid.Name = "gridHosts";
            this.hostsGrid.NoComputersMessageVisible = false;
            this.hostsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.hostsGrid.RecordRowHeight = 40;
            this.hostsGrid.sHiddenFilter = "";
            this.hostsGrid.Size = new System.Drawing.Size(1955, 462);
            this.hostsGrid.TabIndex = 2;
            this.hostsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabHosts
            // 
            this.hostsTab.AttachedControl = this.superTabControlPanel3;
            this.hostsTab.GlobalItem = false;
            this.hostsTab.Name = "tabHosts";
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
            this.hostsTab.TabColor = itemColorTable1;
            this.hostsTab.Text = "Hosts";
            // 
            // superTabControlPanel14
            // 
            this.superTabControlPanel14.Controls.Add(this.logicalDisksGrid);
            this.superTabControlPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel14.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel14.Name = "superTabControlPanel14";
            this.superTabControlPanel14.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel14.TabIndex = 3;
            this.superTabControlPanel14.TabItem = this.logicalDisksTab;
            // 
            // gridLogicalDisks
            // 
            this.logicalDisksGrid.AllowGrouping = false;
            this.logicalDisksGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.logicalDisksGrid.ColNameContextual = null;
            this.logicalDisksGrid.CurrentDescriptor = null;
            this.logicalDisksGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logicalDisksGrid.EntityType = CalnoRix.ZalriVio.eEntityType.LogicalDisk;
            this.logicalDisksGrid.GridTitle = "Logical Disks";
            this.logicalDisksGrid.Location = new System.Drawing.Point(0, 0);
            this.logicalDisksGrid.Margin = new System.Windows.Forms.Padding(0);
            this.logicalDisksGrid.Name = "gridLogicalDisks";
            this.logicalDisksGrid.NoComputersMessageVisible = false;
            this.logicalDisksGrid.Padding = new System.Windows.Forms.Padding(1);
            this.logicalDisksGrid.RecordRowHeight = 40;
            this.logicalDisksGrid.sHiddenFilter = "";
            this.logicalDisksGrid.Size = new System.Drawing.Size(1955, 462);
            this.logicalDisksGrid.TabIndex = 2;
            this.logicalDisksGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLogicalDisk
            // 
            this.logicalDisksTab.AttachedControl = this.superTabControlPanel14;
            this.logicalDisksTab.GlobalItem = false;
            this.logicalDisksTab.Name = "tabLogicalDisk";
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
            this.logicalDisksTab.TabColor = itemColorTable2;
            this.logicalDisksTab.Text = "Logical Disks";
            // 
            // superTabControlPanel12
            // 
            this.superTabControlPanel12.Controls.Add(this.dshaGrid);
            this.superTabControlPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel12.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel12.Name = "superTabControlPanel12";
            this.superTabControlPanel12.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel12.TabIndex = 1;
            this.superTabControlPanel12.TabItem = this.dshaTab;
            // 
            // gridDSHAs
            // 
            this.dshaGrid.AllowGrouping = false;
            this.dshaGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.dshaGrid.ColNameContextual = null;
            this.dshaGrid.CurrentDescriptor = null;
            this.dshaGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dshaGrid.EntityType = CalnoRix.ZalriVio.eEntityType.DSHA;
            this.dshaGrid.GridTitle = "Datastores on Hosts";
            this.dshaGrid.Location = new System.Drawing.Point(0, 0);
            this.dshaGrid.Margin = new System.Windows.Forms.Padding(0);
            this.dshaGrid.Name = "gridDSHAs";
            this.dshaGrid.NoComputersMessageVisible = false;
            this.dshaGrid.Padding = new System.Windows.Forms.Padding(1);
            this.dshaGrid.RecordRowHeight = 40;
            this.dshaGrid.sHiddenFilter = "";
            this.dshaGrid.Size = new System.Drawing.Size(1955, 462);
            this.dshaGrid.TabIndex = 2;
            this.dshaGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabDSHAs
            // 
            this.dshaTab.AttachedControl = this.superTabControlPanel12;
            this.dshaTab.GlobalItem = false;
            this.dshaTab.Name = "tabDSHAs";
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
            this.dshaTab.TabColor = itemColorTable3;
            this.dshaTab.Text = "Datastores on Hosts";
            // 
            // superTabControlPanel24
            // 
            this.superTabControlPanel24.Controls.Add(this.avdApplicationGroupsGrid);
            this.superTabControlPanel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel24.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel24.Name = "superTabControlPanel24";
            this.superTabControlPanel24.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel24.TabIndex = 0;
            this.superTabControlPanel24.TabItem = this.avdApplicationGroupsTab;
            // 
            // gridAvdAppGroups
            // 
            this.avdApplicationGroupsGrid.AllowGrouping = false;
            this.avdApplicationGroupsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.avdApplicationGroupsGrid.ColNameContextual = null;
            this.avdApplicationGroupsGrid.CurrentDescriptor = null;
            this.avdApplicationGroupsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avdApplicationGroupsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.AvdApplicationGroup;
            this.avdApplicationGroupsGrid.GridTitle = "Sessions";
            this.avdApplicationGroupsGrid.Location = new System.Drawing.Point(0, 0);
            this.avdApplicationGroupsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.avdApplicationGroupsGrid.Name = "gridAvdAppGroups";
            this.avdApplicationGroupsGrid.NoComputersMessageVisible = false;
            this.avdApplicationGroupsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.avdApplicationGroupsGrid.RecordRowHeight = 40;
            this.avdApplicationGroupsGrid.sHiddenFilter = "";
            this.avdApplicationGroupsGrid.Size = new System.Drawing.Size(1955, 462);
            this.avdApplicationGroupsGrid.TabIndex = 3;
            // 
            // tabAvdAppGroups
            // 
            this.avdApplicationGroupsTab.AttachedControl = this.superTabControlPanel24;
            this.avdApplicationGroupsTab.GlobalItem = false;
            this.avdApplicationGroupsTab.Name = "tabAvdAppGroups";
            this.avdApplicationGroupsTab.Text = "Application Groups";
            // 
            // superTabControlPanel25
            // 
            this.superTabControlPanel25.Controls.Add(this.avdHostPoolsGrid);
            this.superTabControlPanel25.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel25.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel25.Name = "superTabControlPanel25";
            this.superTabControlPanel25.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel25.TabIndex = 0;
            this.superTabControlPanel25.TabItem = this.avdHostPoolsTab;
            // 
            // gridAvdHostPools
            // 
            this.avdHostPoolsGrid.AllowGrouping = false;
            this.avdHostPoolsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.avdHostPoolsGrid.ColNameContextual = null;
            this.avdHostPoolsGrid.CurrentDescriptor = null;
            this.avdHostPoolsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avdHostPoolsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.AvdHostPool;
            this.avdHostPoolsGrid.GridTitle = "Sessions";
            this.avdHostPoolsGrid.Location = new System.Drawing.Point(0, 0);
            this.avdHostPoolsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.avdHostPoolsGrid.Name = "gridAvdHostPools";
            this.avdHostPoolsGrid.NoComputersMessageVisible = false;
            this.avdHostPoolsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.avdHostPoolsGrid.RecordRowHeight = 40;
            this.avdHostPoolsGrid.sHiddenFilter = "";
            this.avdHostPoolsGrid.Size = new System.Drawing.Size(1955, 462);
            this.avdHostPoolsGrid.TabIndex = 4;
            // 
            // tabAvdHostPools
            // 
            this.avdHostPoolsTab.AttachedControl = this.superTabControlPanel25;
            this.avdHostPoolsTab.GlobalItem = false;
            this.avdHostPoolsTab.Name = "tabAvdHostPools";
            this.avdHostPoolsTab.Text = "Host Pools";
            // 
            // superTabControlPanel23
            // 
            this.superTabControlPanel23.Controls.Add(this.avdWorkspacesGrid);
            this.superTabControlPanel23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel23.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel23.Name = "superTabControlPanel23";
            this.superTabControlPanel23.Size = new System.Drawing.Size(1955, 462);
            this.superTabControlPanel23.TabIndex = 0;
            this.superTabControlPanel23.TabItem = this.avdWorkspacesTab;
            // 
            // gridAvdWorkspaces
            // 
            this.avdWorkspacesGrid.AllowGrouping = false;
            this.avdWorkspacesGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.avdWorkspacesGrid.ColNameContextual = null;
            this.avdWorkspacesGrid.CurrentDescriptor = null;
            this.avdWorkspacesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avdWorkspacesGrid.EntityType = CalnoRix.ZalriVio.eEntityType.AvdWorkspace;
            this.avdWorkspacesGrid.GridTitle = "Sessions";
            this.avdWorkspacesGrid.Location = new System.Drawing.Point(0, 0);
            this.avdWorkspacesGrid.Margin = new System.Windows.Forms.Padding(0);
            this.avdWorkspacesGrid.Name = "gridAvdWorkspaces";
            this.avdWorkspacesGrid.NoComputersMessageVisible = false;
            this.avdWorkspacesGrid.Padding = new System.Windows.Forms.Padding(1);
            this.avdWorkspacesGrid.RecordRowHeight = 40;
            this.avdWorkspacesGrid.sHiddenFilter = "";
            this.avdWorkspacesGrid.Size = new System.Drawing.Size(1955, 462);
            this.avdWorkspacesGrid.TabIndex = 2;
            // 
            // tabAvdWorkspaces
            // 
            this.avdWorkspacesTab.AttachedControl = this.superTabControlPanel23;
            this.avdWorkspacesTab.GlobalItem = false;
            this.avdWorkspacesTab.Name = "tabAvdWorkspaces";
            this.avdWorkspacesTab.Text = "Workspaces";
            // 
            // superTabControlPanel22
            // 
            this.superTabControlPanel22.Controls.Add(this.nicsGrid);
            this.superTabControlPanel22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel22.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel22.Name = "superTabControlPanel22";
            this.superTabControlPanel22.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel22.TabIndex = 0;
            this.superTabControlPanel22.TabItem = this.nicsTab;
            // 
            // gridNICs
            // 
            this.nicsGrid.AllowGrouping = false;
            this.nicsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.nicsGrid.ColNameContextual = null;
            this.nicsGrid.CurrentDescriptor = null;
            this.nicsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nicsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.NIC;
            this.nicsGrid.GridTitle = "NICs";
            this.nicsGrid.Location = new System.Drawing.Point(0, 0);
            this.nicsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.nicsGrid.Name = "gridNICs";
            this.nicsGrid.NoComputersMessageVisible = false;
            this.nicsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.nicsGrid.RecordRowHeight = 40;
            this.nicsGrid.sHiddenFilter = "";
            this.nicsGrid.Size = new System.Drawing.Size(1764, 462);
            this.nicsGrid.TabIndex = 3;
            this.nicsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabNICs
            // 
            this.nicsTab.AttachedControl = this.superTabControlPanel22;
            this.nicsTab.GlobalItem = false;
            this.nicsTab.Name = "tabNICs";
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
            this.nicsTab.TabColor = itemColorTable4;
            this.nicsTab.Text = "NICs";
            // 
            // superTabControlPanel8
            // 
            this.superTabControlPanel8.Controls.Add(this.sessionsGrid);
            this.superTabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel8.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel8.Name = "superTabControlPanel8";
            this.superTabControlPanel8.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel8.TabIndex = 1;
            this.superTabControlPanel8.TabItem = this.sessionsTab;
            // 
            // gridSessions
            // 
            this.sessionsGrid.AllowGrouping = false;
            this.sessionsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.sessionsGrid.ColNameContextual = null;
            this.sessionsGrid.CurrentDescriptor = null;
            this.sessionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sessionsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Session;
            this.sessionsGrid.GridTitle = "Sessions";
            this.sessionsGrid.Location = new System.Drawing.Point(0, 0);
            this.sessionsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.sessionsGrid.Name = "gridSessions";
            this.sessionsGrid.NoComputersMessageVisible = false;
            this.sessionsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.sessionsGrid.RecordRowHeight = 40;
            this.sessionsGrid.sHiddenFilter = "";
            this.sessionsGrid.Size = new System.Drawing.Size(1764, 462);
            this.sessionsGrid.TabIndex = 1;
            this.sessionsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabSessions
            // 
            this.sessionsTab.AttachedControl = this.superTabControlPanel8;
            this.sessionsTab.GlobalItem = false;
            this.sessionsTab.Name = "tabSessions";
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
            this.sessionsTab.TabColor = itemColorTable5;
            this.sessionsTab.Text = "Sessions";
            // 
            // superTabControlPanel11
            // 
            this.superTabControlPanel11.Controls.Add(this.datastoresGrid);
            this.superTabControlPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel11.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel11.Name = "superTabControlPanel11";
            this.superTabControlPanel11.Size = new System.Drawing.Size(1764, 462);
            this.superTabControlPanel11.TabIndex = 1;
            this.superTabControlPanel11.TabItem = this.datastoresTab;
            // 
            // gridDatastores
            // 
            this.datastoresGrid.AllowGrouping = false;
            this.datastoresGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.datastoresGrid.ColNameContextual = null;
            this.datastoresGrid.CurrentDescriptor = null;
            this.datastoresGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.datastoresGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Datastore;
            this.datastoresGrid.GridTitle = "Datastores";
            this.datastoresGrid.Location = new System.Drawing.Point(0, 0);
            this.datastoresGrid.Margin = new System.Windows.Forms.Padding(0);
            this.datastoresGrid.Name = "gridDatastores";
            this.datastoresGrid.NoComputersMessageVisible = false;
            this.datastoresGrid.Padding = new System.Windows.Forms.Padding(1);
            this.datastoresGrid.RecordRowHeight = 40;
            this.datastoresGrid.sHiddenFilter = "";
            this.datastoresGrid.Size = new System.Drawing.Size(1764, 462);
            this.datastoresGrid.TabIndex = 2;
            this.datastoresGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabDatastores
            // 
            this.datastoresTab.AttachedControl = this.superTabControlPanel11;
            this.datastoresTab.GlobalItem = false;
            this.datastoresTab.Name = "tabDatastores";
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
            this.datastoresTab.TabColor = itemColorTable6;
            this.datastoresTab.Text = "Datastores";
            // 
            // superTabControlPanel13
            // 
            this.superTabControlPanel13.Controls.Add(this.vDisksGrid);
            this.superTabControlPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel13.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel13.Name = "superTabControlPanel13";
            this.superTabControlPanel13.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel13.TabIndex = 1;
            this.superTabControlPanel13.TabItem = this.vDisksTab;
            // 
            // gridVDisks
            // 
            this.vDisksGrid.AllowGrouping = false;
            this.vDisksGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.vDisksGrid.ColNameContextual = null;
            this.vDisksGrid.CurrentDescriptor = null;
            this.vDisksGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vDisksGrid.EntityType = CalnoRix.ZalriVio.eEntityType.VDisk;
            this.vDisksGrid.GridTitle = "Virtual Disks";
            this.vDisksGrid.Location = new System.Drawing.Point(0, 0);
            this.vDisksGrid.Margin = new System.Windows.Forms.Padding(0);
            this.vDisksGrid.Name = "gridVDisks";
            this.vDisksGrid.NoComputersMessageVisible = false;
            this.vDisksGrid.Padding = new System.Windows.Forms.Padding(1);
            this.vDisksGrid.RecordRowHeight = 40;
            this.vDisksGrid.sHiddenFilter = "";
            this.vDisksGrid.Size = new System.Drawing.Size(939, 462);
            this.vDisksGrid.TabIndex = 2;
            this.vDisksGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabVDisks
            // 
            this.vDisksTab.AttachedControl = this.superTabControlPanel13;
            this.vDisksTab.GlobalItem = false;
            this.vDisksTab.Name = "tabVDisks";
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
            this.vDisksTab.TabColor = itemColorTable7;
            this.vDisksTab.Text = "Virtual Disks";
            // 
            // superTabControlPanel9
            // 
            this.superTabControlPanel9.Controls.Add(this.processGroupsGrid);
            this.superTabControlPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel9.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel9.Name = "superTabControlPanel9";
            this.superTabControlPanel9.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel9.TabIndex = 1;
            this.superTabControlPanel9.TabItem = this.processGroupsTab;
            // 
            // gridApplications
            // 
            this.processGroupsGrid.AllowGrouping = false;
            this.processGroupsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.processGroupsGrid.ColNameContextual = null;
            this.processGroupsGrid.CurrentDescriptor = null;
            this.processGroupsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processGroupsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.ProcessGroup;
            this.processGroupsGrid.GridTitle = "Applications";
            this.processGroupsGrid.Location = new System.Drawing.Point(0, 0);
            this.processGroupsGrid.Name = "gridApplications";
            this.processGroupsGrid.NoComputersMessageVisible = false;
            this.processGroupsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.processGroupsGrid.RecordRowHeight = 40;
            this.processGroupsGrid.sHiddenFilter = "";
            this.processGroupsGrid.Size = new System.Drawing.Size(939, 462);
            this.processGroupsGrid.TabIndex = 1;
            this.processGroupsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabApplications
            // 
            this.processGroupsTab.AttachedControl = this.superTabControlPanel9;
            this.processGroupsTab.GlobalItem = false;
            this.processGroupsTab.Name = "tabApplications";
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
            this.processGroupsTab.TabColor = itemColorTable8;
            this.processGroupsTab.Text = "Applications";
            // 
            // superTabControlPanel7
            // 
            this.superTabControlPanel7.Controls.Add(this.accountsGrid);
            this.superTabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel7.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            this.superTabControlPanel7.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel7.TabIndex = 1;
            this.superTabControlPanel7.TabItem = this.accountsTab;
            // 
            // gridAccounts
            // 
            this.accountsGrid.AllowGrouping = false;
            this.accountsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.accountsGrid.ColNameContextual = null;
            this.accountsGrid.CurrentDescriptor = null;
            this.accountsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accountsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Account;
            this.accountsGrid.GridTitle = "Accounts";
            this.accountsGrid.Location = new System.Drawing.Point(0, 0);
            this.accountsGrid.Name = "gridAccounts";
            this.accountsGrid.NoComputersMessageVisible = false;
            this.accountsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.accountsGrid.RecordRowHeight = 40;
            this.accountsGrid.sHiddenFilter = "";
            this.accountsGrid.Size = new System.Drawing.Size(939, 462);
            this.accountsGrid.TabIndex = 5;
            this.accountsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabAccounts
            // 
            this.accountsTab.AttachedControl = this.superTabControlPanel7;
            this.accountsTab.GlobalItem = false;
            this.accountsTab.Name = "tabAccounts";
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
            this.accountsTab.TabColor = itemColorTable9;
            this.accountsTab.Text = "Accounts";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Controls.Add(this.foldersGrid);
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel5.TabIndex = 0;
            this.superTabControlPanel5.TabItem = this.foldersTab;
            // 
            // gridFolders
            // 
            this.foldersGrid.AllowGrouping = false;
            this.foldersGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.foldersGrid.ColNameContextual = null;
            this.foldersGrid.CurrentDescriptor = null;
            this.foldersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.foldersGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Folder;
            this.foldersGrid.GridTitle = "Folders";
            this.foldersGrid.Location = new System.Drawing.Point(0, 0);
            this.foldersGrid.Name = "gridFolders";
            this.foldersGrid.NoComputersMessageVisible = false;
            this.foldersGrid.Padding = new System.Windows.Forms.Padding(1);
            this.foldersGrid.RecordRowHeight = 40;
            this.foldersGrid.sHiddenFilter = "";
            this.foldersGrid.Size = new System.Drawing.Size(939, 462);
            this.foldersGrid.TabIndex = 2;
            this.foldersGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabFolders
            // 
            this.foldersTab.AttachedControl = this.superTabControlPanel5;
            this.foldersTab.GlobalItem = false;
            this.foldersTab.Name = "tabFolders";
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
            this.foldersTab.TabColor = itemColorTable10;
            this.foldersTab.Text = "Folders";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.machinesGrid);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(939, 462);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.machinesTab;
            // 
            // gridMachines
            // 
            this.machinesGrid.AllowGrouping = false;
            this.machinesGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.machinesGrid.ColNameContextual = null;
            this.machinesGrid.CurrentDescriptor = null;
            this.machinesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.machinesGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Machine;
            this.machinesGrid.GridTitle = "Machines";
            this.machinesGrid.Location = new System.Drawing.Point(0, 0);
            this.machinesGrid.Name = "gridMachines";
            this.machinesGrid.NoComputersMessageVisible = false;
            this.machinesGrid.Padding = new System.Windows.Forms.Padding(1);
            this.machinesGrid.RecordRowHeight = 40;
            this.machinesGrid.sHiddenFilter = "";
            this.machinesGrid.Size = new System.Drawing.Size(939, 462);
            this.machinesGrid.TabIndex = 1;
            this.machinesGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabMachines
            // 
            this.machinesTab.AttachedControl = this.superTabControlPanel4;
            this.machinesTab.GlobalItem = false;
            this.machinesTab.Name = "tabMachines";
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
            this.machinesTab.TabColor = itemColorTable11;
            this.machinesTab.Text = "Machines";
            // 
            // superTabControlPanel10
            // 
            this.superTabControlPanel10.Controls.Add(this.processesGrid);
            this.superTabControlPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel10.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel10.Name = "superTabControlPanel10";
            this.superTabControlPanel10.Size = new System.Drawing.Size(939, 489);
            this.superTabControlPanel10.TabIndex = 1;
            this.superTabControlPanel10.TabItem = this.processesTab;
            // 
            // gridProcesses
            // 
            this.processesGrid.AllowGrouping = false;
            this.processesGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.processesGrid.ColNameContextual = null;
            this.processesGrid.CurrentDescriptor = null;
            this.processesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processesGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Process;
            this.processesGrid.GridTitle = "Processes";
            this.processesGrid.Location = new System.Drawing.Point(0, 0);
            this.processesGrid.Margin = new System.Windows.Forms.Padding(0);
            this.processesGrid.Name = "gridProcesses";
            this.processesGrid.NoComputersMessageVisible = false;
            this.processesGrid.Padding = new System.Windows.Forms.Padding(1);
            this.processesGrid.RecordRowHeight = 40;
            this.processesGrid.sHiddenFilter = "";
            this.processesGrid.Size = new System.Drawing.Size(939, 489);
            this.processesGrid.TabIndex = 2;
            this.processesGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabProcesses
            // 
            this.processesTab.AttachedControl = this.superTabControlPanel10;
            this.processesTab.GlobalItem = false;
            this.processesTab.Name = "tabProcesses";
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
            this.processesTab.TabColor = itemColorTable12;
            this.processesTab.Text = "Processes";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.citrixLicensingGrid);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(930, 398);
            this.superTabControlPanel2.TabIndex = 2;
            this.superTabControlPanel2.TabItem = this.citrixLicensingTab;
            // 
            // gridCitrixLicensing
            // 
            this.citrixLicensingGrid.AllowGrouping = false;
            this.citrixLicensingGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.citrixLicensingGrid.ColNameContextual = null;
            this.citrixLicensingGrid.CurrentDescriptor = null;
            this.citrixLicensingGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.citrixLicensingGrid.EntityType = CalnoRix.ZalriVio.eEntityType.CitrixLicensing;
            this.citrixLicensingGrid.GridTitle = "Citrix Licenses";
            this.citrixLicensingGrid.Location = new System.Drawing.Point(0, 0);
            this.citrixLicensingGrid.Margin = new System.Windows.Forms.Padding(0);
            this.citrixLicensingGrid.Name = "gridCitrixLicensing";
            this.citrixLicensingGrid.NoComputersMessageVisible = false;
            this.citrixLicensingGrid.Padding = new System.Windows.Forms.Padding(1);
            this.citrixLicensingGrid.RecordRowHeight = 40;
            this.citrixLicensingGrid.sHiddenFilter = "";
            this.citrixLicensingGrid.Size = new System.Drawing.Size(930, 398);
            this.citrixLicensingGrid.TabIndex = 1;
            this.citrixLicensingGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabCitrixLicensing
            // 
            this.citrixLicensingTab.AttachedControl = this.superTabControlPanel2;
            this.citrixLicensingTab.GlobalItem = false;
            this.citrixLicensingTab.Name = "tabCitrixLicensing";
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
            this.citrixLicensingTab.TabColor = itemColorTable13;
            this.citrixLicensingTab.Text = "Citrix Licenses";
            // 
            // superTabControlPanel18
            // 
            this.superTabControlPanel18.Controls.Add(this.lbServicesGrid);
            this.superTabControlPanel18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel18.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel18.Name = "superTabControlPanel18";
            this.superTabControlPanel18.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel18.TabIndex = 0;
            this.superTabControlPanel18.TabItem = this.lbServicesTab;
            // 
            // gridLBServices
            // 
            this.lbServicesGrid.AllowGrouping = false;
            this.lbServicesGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.lbServicesGrid.ColNameContextual = null;
            this.lbServicesGrid.CurrentDescriptor = null;
            this.lbServicesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbServicesGrid.EntityType = CalnoRix.ZalriVio.eEntityType.LBService;
            this.lbServicesGrid.GridTitle = "LB Services";
            this.lbServicesGrid.Location = new System.Drawing.Point(0, 0);
            this.lbServicesGrid.Margin = new System.Windows.Forms.Padding(0);
            this.lbServicesGrid.Name = "gridLBServices";
            this.lbServicesGrid.NoComputersMessageVisible = false;
            this.lbServicesGrid.Padding = new System.Windows.Forms.Padding(1);
            this.lbServicesGrid.RecordRowHeight = 40;
            this.lbServicesGrid.sHiddenFilter = "";
            this.lbServicesGrid.Size = new System.Drawing.Size(930, 428);
            this.lbServicesGrid.TabIndex = 3;
            this.lbServicesGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLBServices
            // 
            this.lbServicesTab.AttachedControl = this.superTabControlPanel18;
            this.lbServicesTab.GlobalItem = false;
            this.lbServicesTab.Name = "tabLBServices";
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
            this.lbServicesTab.TabColor = itemColorTable14;
            this.lbServicesTab.Text = "LB Services";
            // 
            // superTabControlPanel19
            // 
            this.superTabControlPanel19.Controls.Add(this.hdxSessionsGrid);
            this.superTabControlPanel19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel19.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel19.Name = "superTabControlPanel19";
            this.superTabControlPanel19.Size = new System.Drawing.Size(1500, 428);
            this.superTabControlPanel19.TabIndex = 0;
            this.superTabControlPanel19.TabItem = this.hdxSessionsTab;
            // 
            // gridHDXSessions
            // 
            this.hdxSessionsGrid.AllowGrouping = false;
            this.hdxSessionsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.hdxSessionsGrid.ColNameContextual = null;
            this.hdxSessionsGrid.CurrentDescriptor = null;
            this.hdxSessionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdxSessionsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.HDXSession;
            this.hdxSessionsGrid.GridTitle = "HDX Sessions";
            this.hdxSessionsGrid.Location = new System.Drawing.Point(0, 0);
            this.hdxSessionsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.hdxSessionsGrid.Name = "gridHDXSessions";
            this.hdxSessionsGrid.NoComputersMessageVisible = false;
            this.hdxSessionsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.hdxSessionsGrid.RecordRowHeight = 40;
            this.hdxSessionsGrid.sHiddenFilter = "";
            this.hdxSessionsGrid.Size = new System.Drawing.Size(1500, 428);
            this.hdxSessionsGrid.TabIndex = 3;
            this.hdxSessionsGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabHDXSessions
            // 
            this.hdxSessionsTab.AttachedControl = this.superTabControlPanel19;
            this.hdxSessionsTab.GlobalItem = false;
            this.hdxSessionsTab.Name = "tabHDXSessions";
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
            this.hdxSessionsTab.TabColor = itemColorTable15;
            this.hdxSessionsTab.Text = "HDX Sessions";
            // 
            // superTabControlPanel17
            // 
            this.superTabControlPanel17.Controls.Add(this.lbServiceGroupsGrid);
            this.superTabControlPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel17.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel17.Name = "superTabControlPanel17";
            this.superTabControlPanel17.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel17.TabIndex = 0;
            this.superTabControlPanel17.TabItem = this.lbServiceGroupsTab;
            // 
            // gridLBServiceGroups
            // 
            this.lbServiceGroupsGrid.AllowGrouping = false;
            this.lbServiceGroupsGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.lbServiceGroupsGrid.ColNameContextual = null;
            this.lbServiceGroupsGrid.CurrentDescriptor = null;
            this.lbServiceGroupsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbServiceGroupsGrid.EntityType = CalnoRix.ZalriVio.eEntityType.LBServiceGroup;
            this.lbServiceGroupsGrid.GridTitle = "LB Service Groups";
            this.lbServiceGroupsGrid.Location = new System.Drawing.Point(0, 0);
            this.lbServiceGroupsGrid.Margin = new System.Windows.Forms.Padding(0);
            this.lbServiceGroupsGrid.Name = "gridLBServiceGroups";
            this.lbServiceGroupsGrid.NoComputersMessageVisible = false;
            this.lbServiceGroupsGrid.Padding = new System.Windows.Forms.Padding(1);
            this.lbServiceGroupsGrid.RecordRowHeight = 40;
            this.lbServiceGroupsGrid.sHiddenFilter = "";
            this.lbServiceGroupsGrid.Size = new System.Drawing.Size(930, 428);
            this.lbServiceGroupsGrid.TabIndex = 3;
            // 
            // tabLBServiceGroups
            // 
            this.lbServiceGroupsTab.AttachedControl = this.superTabControlPanel17;
            this.lbServiceGroupsTab.GlobalItem = false;
            this.lbServiceGroupsTab.Name = "tabLBServiceGroups";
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
            this.lbServiceGroupsTab.TabColor = itemColorTable16;
            this.lbServiceGroupsTab.Text = "LB Service Groups";
            // 
            // superTabControlPanel16
            // 
            this.superTabControlPanel16.Controls.Add(this.loadBalancersGrid);
            this.superTabControlPanel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel16.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel16.Name = "superTabControlPanel16";
            this.superTabControlPanel16.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel16.TabIndex = 0;
            this.superTabControlPanel16.TabItem = this.loadBalancersTab;
            // 
            // gridLoadBalancers
            // 
            this.loadBalancersGrid.AllowGrouping = false;
            this.loadBalancersGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.loadBalancersGrid.ColNameContextual = null;
            this.loadBalancersGrid.CurrentDescriptor = null;
            this.loadBalancersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadBalancersGrid.EntityType = CalnoRix.ZalriVio.eEntityType.LoadBalancer;
            this.loadBalancersGrid.GridTitle = "Load Balancers";
            this.loadBalancersGrid.Location = new System.Drawing.Point(0, 0);
            this.loadBalancersGrid.Margin = new System.Windows.Forms.Padding(0);
            this.loadBalancersGrid.Name = "gridLoadBalancers";
            this.loadBalancersGrid.NoComputersMessageVisible = false;
            this.loadBalancersGrid.Padding = new System.Windows.Forms.Padding(1);
            this.loadBalancersGrid.RecordRowHeight = 40;
            this.loadBalancersGrid.sHiddenFilter = "";
            this.loadBalancersGrid.Size = new System.Drawing.Size(930, 428);
            this.loadBalancersGrid.TabIndex = 3;
            this.loadBalancersGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabLoadBalancers
            // 
            this.loadBalancersTab.AttachedControl = this.superTabControlPanel16;
            this.loadBalancersTab.GlobalItem = false;
            this.loadBalancersTab.Name = "tabLoadBalancers";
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
            this.loadBalancersTab.TabColor = itemColorTable17;
            this.loadBalancersTab.Text = "Load Balancers";
            // 
            // superTabControlPanel15
            // 
            this.superTabControlPanel15.Controls.Add(this.netScalersGrid);
            this.superTabControlPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel15.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel15.Name = "superTabControlPanel15";
            this.superTabControlPanel15.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel15.TabIndex = 0;
            this.superTabControlPanel15.TabItem = this.netScalersTab;
            // 
            // gridNetScalers
            // 
            this.netScalersGrid.AllowGrouping = false;
            this.netScalersGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.netScalersGrid.ColNameContextual = null;
            this.netScalersGrid.CurrentDescriptor = null;
            this.netScalersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.netScalersGrid.EntityType = CalnoRix.ZalriVio.eEntityType.NetScaler;
            this.netScalersGrid.GridTitle = "NetScalers";
            this.netScalersGrid.Location = new System.Drawing.Point(0, 0);
            this.netScalersGrid.Margin = new System.Windows.Forms.Padding(0);
            this.netScalersGrid.Name = "gridNetScalers";
            this.netScalersGrid.NoComputersMessageVisible = false;
            this.netScalersGrid.Padding = new System.Windows.Forms.Padding(1);
            this.netScalersGrid.RecordRowHeight = 40;
            this.netScalersGrid.sHiddenFilter = "";
            this.netScalersGrid.Size = new System.Drawing.Size(930, 428);
            this.netScalersGrid.TabIndex = 3;
            this.netScalersGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabNetScalers
            // 
            this.netScalersTab.AttachedControl = this.superTabControlPanel15;
            this.netScalersTab.GlobalItem = false;
            this.netScalersTab.Name = "tabNetScalers";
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
            this.netScalersTab.TabColor = itemColorTable18;
            this.netScalersTab.Text = "NetScalers";
            // 
            // superTabControlPanel21
            // 
            this.superTabControlPanel21.Controls.Add(this.stasGrid);
            this.superTabControlPanel21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel21.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel21.Name = "superTabControlPanel21";
            this.superTabControlPanel21.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel21.TabIndex = 0;
            this.superTabControlPanel21.TabItem = this.stasTab;
            // 
            // gridSTAs
            // 
            this.stasGrid.AllowGrouping = false;
            this.stasGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.stasGrid.ColNameContextual = null;
            this.stasGrid.CurrentDescriptor = null;
            this.stasGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stasGrid.EntityType = CalnoRix.ZalriVio.eEntityType.STA;
            this.stasGrid.GridTitle = "STAs";
            this.stasGrid.Location = new System.Drawing.Point(0, 0);
            this.stasGrid.Margin = new System.Windows.Forms.Padding(0);
            this.stasGrid.Name = "gridSTAs";
            this.stasGrid.NoComputersMessageVisible = false;
            this.stasGrid.Padding = new System.Windows.Forms.Padding(1);
            this.stasGrid.RecordRowHeight = 40;
            this.stasGrid.sHiddenFilter = "";
            this.stasGrid.Size = new System.Drawing.Size(930, 428);
            this.stasGrid.TabIndex = 3;
            this.stasGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabSTAs
            // 
            this.stasTab.AttachedControl = this.superTabControlPanel21;
            this.stasTab.GlobalItem = false;
            this.stasTab.Name = "tabSTAs";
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
            this.stasTab.TabColor = itemColorTable19;
            this.stasTab.Text = "STAs";
            // 
            // superTabControlPanel20
            // 
            this.superTabControlPanel20.Controls.Add(this.gatewaysGrid);
            this.superTabControlPanel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel20.Location = new System.Drawing.Point(0, 23);
            this.superTabControlPanel20.Name = "superTabControlPanel20";
            this.superTabControlPanel20.Size = new System.Drawing.Size(930, 428);
            this.superTabControlPanel20.TabIndex = 0;
            this.superTabControlPanel20.TabItem = this.gatewaysTab;
            // 
            // gridGateway
            // 
            this.gatewaysGrid.AllowGrouping = false;
            this.gatewaysGrid.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gatewaysGrid.ColNameContextual = null;
            this.gatewaysGrid.CurrentDescriptor = null;
            this.gatewaysGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gatewaysGrid.EntityType = CalnoRix.ZalriVio.eEntityType.Gateway;
            this.gatewaysGrid.GridTitle = "Gateways";
            this.gatewaysGrid.Location = new System.Drawing.Point(0, 0);
            this.gatewaysGrid.Margin = new System.Windows.Forms.Padding(0);
            this.gatewaysGrid.Name = "gridGateway";
            this.gatewaysGrid.NoComputersMessageVisible = false;
            this.gatewaysGrid.Padding = new System.Windows.Forms.Padding(1);
            this.gatewaysGrid.RecordRowHeight = 40;
            this.gatewaysGrid.sHiddenFilter = "";
            this.gatewaysGrid.Size = new System.Drawing.Size(930, 428);
            this.gatewaysGrid.TabIndex = 3;
            this.gatewaysGrid.sortedColumnChanged += new System.EventHandler(this.FireSelectedColumnChanged);
            // 
            // tabGateways
            // 
            this.gatewaysTab.AttachedControl = this.superTabControlPanel20;
            this.gatewaysTab.GlobalItem = false;
            this.gatewaysTab.Name = "tabGateways";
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
            this.gatewaysTab.TabColor = itemColorTable20;
            this.gatewaysTab.Text = "Gateways";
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
            this.panel1.Controls.Add(this.remoteDxSessionsUnUsed);
            this.panel1.Controls.Add(this.alertStatus);
            this.panel1.Controls.Add(this.suggestedDrillDownAlert);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 44);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1955, 92);
            this.panel1.TabIndex = 18;
            // 
            // ucRemoteDxSessionsUnUsed1
            // 
            this.remoteDxSessionsUnUsed.BackColor = System.Drawing.Color.FromArgb(76, 91, 113);
            this.remoteDxSessionsUnUsed.Dock = System.Windows.Forms.DockStyle.Top;
            this.remoteDxSessionsUnUsed.ForeColor = System.Drawing.Color.Black;
            this.remoteDxSessionsUnUsed.Location = new System.Drawing.Point(0, 65);
            this.remoteDxSessionsUnUsed.Name = "ucRemoteDxSessionsUnUsed1";
            this.remoteDxSessionsUnUsed.Size = new System.Drawing.Size(1955, 27);
            this.remoteDxSessionsUnUsed.TabIndex = 18;
            // 
            // ucAlertStatus1
            // 
            this.alertStatus.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.alertStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.alertStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.alertStatus.Location = new System.Drawing.Point(0, 40);
            this.alertStatus.Name = "ucAlertStatus1";
            this.alertStatus.Size = new System.Drawing.Size(1955, 25);
            this.alertStatus.TabIndex = 14;
            this.alertStatus.AlertStatusClicked += new System.EventHandler<AlertStatusEventArgs>(this.ucAlertStatus1_AlertStatusClicked);
            this.alertStatus.AlertClosedClicked += new System.EventHandler(this.ucAlertStatus1_AlertClosedClicked);
            // 
            // ucSuggestedDrillDownAlert1
            // 
            this.suggestedDrillDownAlert.BackColor = System.Drawing.Color.FromArgb(56, 146, 204);
            this.suggestedDrillDownAlert.Dock = System.Windows.Forms.DockStyle.Top;
            this.suggestedDrillDownAlert.Location = new System.Drawing.Point(0, 0);
            this.suggestedDrillDownAlert.Name = "ucSuggestedDrillDownAlert1";
            this.suggestedDrillDownAlert.Size = new System.Drawing.Size(1955, 40);
            this.suggestedDrillDownAlert.TabIndex = 8;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 136);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1955, 604);
            this.panel2.TabIndex = 17;
            // 
            // tasksBottomPanel
            // 
            this.actionsProgressBar.BackColor = System.Drawing.Color.White;
            this.actionsProgressBar.CanvasColor = System.Drawing.SystemColors.Control;
            this.actionsProgressBar.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.actionsProgressBar.DisabledBackColor = System.Drawing.Color.Empty;
            this.actionsProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.actionsProgressBar.DrawTitleBox = false;
            this.actionsProgressBar.Expanded = true;
            this.actionsProgressBar.GoToImage = null;
            this.actionsProgressBar.ItemsSize = new System.Drawing.Size(180, 35);
            this.actionsProgressBar.Location = new System.Drawing.Point(0, 740);
            this.actionsProgressBar.Name = "tasksBottomPanel";
            this.actionsProgressBar.Size = new System.Drawing.Size(1955, 46);
            this.actionsProgressBar.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.actionsProgressBar.Style.BackColorGradientAngle = 90;
            this.actionsProgressBar.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.actionsProgressBar.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.actionsProgressBar.Style.BorderBottomWidth = 1;
            this.actionsProgressBar.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.actionsProgressBar.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.actionsProgressBar.Style.BorderLeftWidth = 1;
            this.actionsProgressBar.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.actionsProgressBar.Style.BorderRightWidth = 1;
            this.actionsProgressBar.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.actionsProgressBar.Style.BorderTopWidth = 1;
            this.actionsProgressBar.Style.CornerDiameter = 4;
            this.actionsProgressBar.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.actionsProgressBar.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.actionsProgressBar.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.actionsProgressBar.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.actionsProgressBar.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.actionsProgressBar.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.actionsProgressBar.TabIndex = 6;
            this.actionsProgressBar.GotoActionsClick += new System.EventHandler(this.tasksBottomPanel_GotoActionsClick);
            // 
            // toolBar
            // 
            this.navigationToolBar.ButtonBackEnabled = false;
            this.navigationToolBar.ButtonForwardEnabled = false;
            this.navigationToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationToolBar.HistoryCount = 10;
            this.navigationToolBar.Location = new System.Drawing.Point(0, 0);
            this.navigationToolBar.MinimumSize = new System.Drawing.Size(460, 0);
            this.navigationToolBar.Name = "toolBar";
            this.navigationToolBar.Size = new System.Drawing.Size(1955, 44);
            this.navigationToolBar.TabIndex = 12;
            this.navigationToolBar.BackButtonClick += new System.EventHandler(this.toolBar_BackButtonClick);
            this.navigationToolBar.ForwardButtonClick += new System.EventHandler(this.toolBar_ForwardButtonClick);
            // 
            // ucNavigationGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.actionsProgressBar);
            this.Controls.Add(this.navigationToolBar);
            this.Name = "ucNavigationGrid";
            this.Size = new System.Drawing.Size(1955, 786);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).EndInit();
            this.superTabControl.ResumeLayout(false);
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
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
