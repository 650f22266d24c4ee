/*
 * Lists four kinds of record information: Start, Update, Performance and Exit. Having no explicit
 * values, they are numbered 0 to 3 in declaration order.
 */
using System.Net.Sockets;
using CalnoRix.General;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Config;
using System.Security.Cryptography;
using System.Xml.Serialization;
using ZalriVio.WS.Shared;
using System.ServiceModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.ServiceModel.Channels;
using CalnoRix.ZalriVio.UI.Dialogs;
using CalnoRix.ZalriVio.Common;


namespace CalnoRix.ZalriVio.Client
{
    public enum eRecordInformarionType
    {
        Start,
        Update,
        Performance,
        Exit
    }
}
