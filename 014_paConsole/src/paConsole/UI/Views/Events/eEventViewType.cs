/*
 * Event view filter: All is 0, then Application, Security and System at 1 to 3.
 */
using libCalnoRixCommonGUI.CalnoRix;
using paConsole.UI;
using CalnoRix;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Query;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using CalnoRix.ZalriVio.SmartGroups;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.Common;
using libCalnoRixCommon;
namespace paConsole.UI.Views.Events
{
  public  enum eEventViewType
    {
        All,
        Application,
        Security,
        System
    }
}
