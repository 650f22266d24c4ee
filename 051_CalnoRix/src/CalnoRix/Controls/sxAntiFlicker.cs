/*
 * Keeps a form from flickering by hiding a main panel on one window message and re-showing it on
 * several others, with the form's repainting suspended while the panel is shown. The owning form
 * passes every message from its WndProc into MessageRecivied, which picks HideScreen or ShowScreen
 * by the raw message number. ShowScreen wraps the panel's Show call in FreezePainting true/false,
 * and that property uses a counter so only the outermost pair sends WM_SETREDRAW to the form's
 * handle. Message handling is skipped entirely when the current process is named devenv.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace CalnoRix.Controls
{
    /// <summary>
    /// autoflicker.
    /// </summary>
    public class sxAntiFlicker
    {
        /// <summary>
        /// Form whose window handle receives WM_SETREDRAW and which is invalidated when painting
        /// resumes.
        /// </summary>
        private System.Windows.Forms.Form antiFlickerForm;
        /// <summary>
        /// Control hidden on WM_GETMINMAXINFO and shown again on the messages listed in
        /// MessageRecivied.
        /// </summary>
        private System.Windows.Forms.Control _mainPanel;

        /// <summary>
        /// Nesting depth of FreezePainting = true calls that actually took effect; redraw is off
        /// exactly while it is above zero.
        /// </summary>
        private int freezeCount = 0;

        /// <summary>
        /// Stores both references without checking them; both must be non-null before
        /// FreezePainting is set or a message is passed in, since those paths dereference them.
        /// </summary>
        public sxAntiFlicker(System.Windows.Forms.Form oForm, System.Windows.Forms.Control oMainPanel)
        {
            antiFlickerForm = oForm;
            _mainPanel = oMainPanel;
        }

        #region Show/Hide Screen

        #region constants

        /// <summary>
        /// Win32 window-message identifiers, mostly in decimal with a few in hex; some names share
        /// a value, e.g. WM_KEYDOWN and WM_KEYFIRST are both 256 and WM_SETTINGCHANGE and
        /// WM_WININICHANGE are both 26.
        /// </summary>
        private const int WM_ACTIVATE = 6;
        private const int WM_ACTIVATEAPP = 28;
        private const int WM_AFXFIRST = 864;
        private const int WM_AFXLAST = 895;
        private const int WM_APP = 32768;
        private const int WM_ASKCBFORMATNAME = 780;
        private const int WM_CANCELJOURNAL = 75;
        private const int WM_CANCELMODE = 31;
        private const int WM_CAPTURECHANGED = 533;
        private const int WM_CHANGECBCHAIN = 781;
        private const int WM_CHANGEUISTATE = 295;
        private const int WM_CHAR = 258;
        private const int WM_CHARTOITEM = 47;
        private const int WM_CHILDACTIVATE = 34;
        private const int WM_CLEAR = 771;
        private const int WM_CLOSE = 16;
        private const int WM_COMMAND = 273;
        private const int WM_COMMNOTIFY = 65;
        private const int WM_COMPACTING = 57;
        private const int WM_CONTEXTMENU = 123;
        private const int WM_COPY = 769;
        private const int WM_COPYDATA = 74;
        private const int WM_CREATE = 1;
        private const int WM_CTLCOLORBTN = 309;
        private const int WM_CTLCOLORDLG = 310;
        private const int WM_CTLCOLOREDIT = 307;
        private const int WM_CTLCOLORLISTBOX = 308;
        private const int WM_CTLCOLORMSGBOX = 306;
        private const int WM_CTLCOLORSCROLLBAR = 311;
        private const int WM_CTLCOLORSTATIC = 312;
        private const int WM_CUT = 768;
        private const int WM_DEADCHAR = 259;
        private const int WM_DELETEITEM = 45;
        private const int WM_DESTROY = 2;
        private const int WM_DESTROYCLIPBOARD = 775;
        private const int WM_DEVICECHANGE = 537;
        private const int WM_DEVMODECHANGE = 27;
        private const int WM_DISPLAYCHANGE = 126;
        private const int WM_DRAWCLIPBOARD = 776;
        private const int WM_DRAWITEM = 43;
        private const int WM_DROPFILES = 563;
        private const int WM_ENABLE = 10;
        private const int WM_ENDSESSION = 22;
        private const int WM_ENTERIDLE = 289;
        private const int WM_ENTERMENULOOP = 529;
        private const int WM_ENTERSIZEMOVE = 561;
        private const int WM_ERASEBKGND = 0x0014;
        private const int WM_EXITMENULOOP = 530;
        private const int WM_EXITSIZEMOVE = 562;
        private const int WM_FONTCHANGE = 29;
        private const int WM_GETDLGCODE = 135;
        private const int WM_GETFONT = 49;
        private const int WM_GETHOTKEY = 51;
        private const int WM_GETICON = 127;
        private const int WM_GETMINMAXINFO = 36;
        private const int WM_GETOBJECT = 61;
        private const int WM_GETTEXT = 13;
        private const int WM_GETTEXTLENGTH = 14;
        private const int WM_HANDHELDFIRST = 856;
        private const int WM_HANDHELDLAST = 863;
        private const int WM_HELP = 83;
        private const int WM_HOTKEY = 786;
        private const int WM_HSCROLL = 0x0114;
        private const int WM_HSCROLLCLIPBOARD = 782;
        private const int WM_ICONERASEBKGND = 39;
        private const int WM_IME_CHAR = 646;
        private const int WM_IME_COMPOSITION = 271;
        private const int WM_IME_COMPOSITIONFULL = 644;
        private const int WM_IME_CONTROL = 643;
        private const int WM_IME_ENDCOMPOSITION = 270;
        private const int WM_IME_KEYDOWN = 656;
        private const int WM_IME_KEYLAST = 271;
        private const int WM_IME_KEYUP = 657;
        private const int WM_IME_NOTIFY = 642;
        private const int WM_IME_REQUEST = 648;
        private const int WM_IME_SELECT = 645;
        private const int WM_IME_SETCONTEXT = 641;
        private const int WM_IME_STARTCOMPOSITION = 269;
        private const int WM_INITDIALOG = 272;
        private const int WM_INITMENU = 278;
        private const int WM_INITMENUPOPUP = 279;
        private const int WM_INPUTLANGCHANGE = 81;
        private const int WM_INPUTLANGCHANGEREQUEST = 80;
        private const int WM_KEYDOWN = 256;
        private const int WM_KEYFIRST = 256;
        private const int WM_KEYLAST = 264;
        private const int WM_KEYUP = 257;
        private const int WM_KILLFOCUS = 8;
        private const int WM_LBUTTONDBLCLK = 515;
        private const int WM_LBUTTONDOWN = 513;
        private const int WM_LBUTTONUP = 514;
        private const int WM_MBUTTONDBLCLK = 521;
        private const int WM_MBUTTONDOWN = 519;
        private const int WM_MBUTTONUP = 520;
        private const int WM_MDIACTIVATE = 546;
        private const int WM_MDICASCADE = 551;
        private const int WM_MDICREATE = 544;
        private const int WM_MDIDESTROY = 545;
        private const int WM_MDIGETACTIVE = 553;
        private const int WM_MDIICONARRANGE = 552;
        private const int WM_MDIMAXIMIZE = 549;
        private const int WM_MDINEXT = 548;
        private const int WM_MDIREFRESHMENU = 564;
        private const int WM_MDIRESTORE = 547;
        private const int WM_MDISETMENU = 560;
        private const int WM_MDITILE = 550;
        private const int WM_MEASUREITEM = 44;
        private const int WM_MENUCHAR = 288;
        private const int WM_MENUCOMMAND = 294;
        private const int WM_MENUDRAG = 291;
        private const int WM_MENUGETOBJECT = 292;
        private const int WM_MENURBUTTONUP = 290;
        private const int WM_MENUSELECT = 287;
        private const int WM_MOUSEACTIVATE = 33;
        private const int WM_MOUSEFIRST = 512;
        private const int WM_MOUSEHOVER = 673;
        private const int WM_MOUSELAST = 525;
        private const int WM_MOUSELEAVE = 675;
        private const int WM_MOUSEMOVE = 512;
        private const int WM_MOUSEWHEEL = 522;
        private const int WM_MOUSEHWHEEL = 526;
        private const int WM_MOVE = 3;
        private const int WM_MOVING = 534;
        private const int WM_NCACTIVATE = 134;
        private const int WM_NCCALCSIZE = 131;
        private const int WM_NCCREATE = 129;
        private const int WM_NCDESTROY = 130;
        private const int WM_NCHITTEST = 132;
        private const int WM_NCLBUTTONDBLCLK = 163;
        private const int WM_NCLBUTTONDOWN = 161;
        private const int WM_NCLBUTTONUP = 162;
        private const int WM_NCMBUTTONDBLCLK = 169;
        private const int WM_NCMBUTTONDOWN = 167;
        private const int WM_NCMBUTTONUP = 168;
        private const int WM_NCMOUSEMOVE = 160;
        private const int WM_NCPAINT = 133;
        private const int WM_NCRBUTTONDBLCLK = 166;
        private const int WM_NCRBUTTONDOWN = 164;
        private const int WM_NCRBUTTONUP = 165;
        private const int WM_NEXTDLGCTL = 40;
        private const int WM_NEXTMENU = 531;
        private const int WM_NOTIFY = 0x004E;
        private const int WM_NOTIFYFORMAT = 85;
        private const int WM_NULL = 0;
        private const int WM_PAINT = 15;
        private const int WM_PAINTCLIPBOARD = 777;
        private const int WM_PAINTICON = 38;
        private const int WM_PALETTECHANGED = 785;
        private const int WM_PALETTEISCHANGING = 784;
        private const int WM_PARENTNOTIFY = 528;
        private const int WM_PASTE = 770;
        private const int WM_PENWINFIRST = 896;
        private const int WM_PENWINLAST = 911;
        private const int WM_POWER = 72;
        private const int WM_POWERBROADCAST = 536;
        private const int WM_PRINT = 791;
        private const int WM_PRINTCLIENT = 792;
        private const int WM_QUERYDRAGICON = 55;
        private const int WM_QUERYENDSESSION = 17;
        private const int WM_QUERYNEWPALETTE = 783;
        private const int WM_QUERYOPEN = 19;
        private const int WM_QUEUESYNC = 35;
        private const int WM_QUIT = 18;
        private const int WM_RBUTTONDBLCLK = 518;
        private const int WM_RBUTTONDOWN = 516;
        private const int WM_RBUTTONUP = 517;
        private const int WM_RENDERALLFORMATS = 774;
        private const int WM_RENDERFORMAT = 773;
        private const int WM_SETCURSOR = 32;
        private const int WM_SETFOCUS = 7;
        private const int WM_SETFONT = 48;
        private const int WM_SETHOTKEY = 50;
        private const int WM_SETICON = 128;
        /// <summary>
        /// Sent with wParam 0 to stop the window from redrawing and with wParam 1 to let it redraw
        /// again.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        private const int WM_SETTEXT = 12;
        private const int WM_SETTINGCHANGE = 26;
        private const int WM_SHOWWINDOW = 24;
        private const int WM_SIZE = 5;
        private const int WM_SIZECLIPBOARD = 779;
        private const int WM_SIZING = 532;
        private const int WM_SPOOLERSTATUS = 42;
        private const int WM_STYLECHANGED = 125;
        private const int WM_STYLECHANGING = 124;
        private const int WM_SYNCPAINT = 136;
        private const int WM_SYSCHAR = 262;
        private const int WM_SYSCOLORCHANGE = 21;
        private const int WM_SYSCOMMAND = 274;
        private const int WM_SYSDEADCHAR = 263;
        private const int WM_SYSKEYDOWN = 260;
        private const int WM_SYSKEYUP = 261;
        private const int WM_TCARD = 82;
        private const int WM_TIMECHANGE = 30;
        private const int WM_TIMER = 275;
        private const int WM_UNDO = 772;
        private const int WM_UNINITMENUPOPUP = 293;
        private const int WM_USER = 0x400;
        private const int WM_USERCHANGED = 84;
        private const int WM_VKEYTOITEM = 46;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_VSCROLLCLIPBOARD = 778;
        private const int WM_WINDOWPOSCHANGED = 71;
        private const int WM_WINDOWPOSCHANGING = 70;
        private const int WM_WININICHANGE = 26;
        private const int WM_XBUTTONDBLCLK = 525;
        private const int WM_XBUTTONDOWN = 523;
        private const int WM_XBUTTONUP = 524;
        #endregion

        /// <summary>
        /// Synchronous Win32 SendMessage; the call returns after the target window has handled the
        /// message.
        /// </summary>
        [DllImport("User32", CharSet = CharSet.Auto)]
        private static extern bool SendMessage(
            IntPtr hWnd, int msg, int wParam, int lParam
        );

        #region Freeze,Melt - freeze control painting

        /// <summary>
        /// Reference-counted freeze: each true must be matched by a false, and only the transitions
        /// 0→1 and 1→0 touch the window. Example: true (0→1, redraw off), true (1→2), false (2→1),
        /// false (1→0, redraw on and repaint).
        /// </summary>
        public bool FreezePainting
        {
            get
            {
                // Reports frozen only while at least one counted freeze is outstanding.
                return freezeCount > 0;
            }

            set
            {
                if (value)
                {
                    // A freeze is counted only when the form has a handle and is visible;
                    // otherwise true does nothing and the count stays unchanged.
                    if (antiFlickerForm.IsHandleCreated)
                    {
                        if (antiFlickerForm.Visible)
                        {
                            // Post-increment compares the old value, so the message goes out only
                            // when moving from 0 to 1.
                            if (freezeCount++ == 0)
                            {
                                // Suspends drawing for the form window so changes to it and its
                                // children are not painted piecemeal.
                                SendMessage(antiFlickerForm.Handle, WM_SETREDRAW, 0, 0);
                            }
                        }
                    }

                }

                #region un-freeze,melt control painting
                if (!value)
                {
                    // An unmatched false, including one after a true that was ignored because the
                    // form was hidden, returns here and leaves the count at zero instead of going
                    // negative.
                    if (freezeCount == 0)
                        return;

                    // Pre-decrement compares the new value, so redraw is restored only when the
                    // last outstanding freeze ends.
                    if (--freezeCount == 0)
                    {
                        bool bResult = SendMessage(
                            antiFlickerForm.Handle, WM_SETREDRAW, 1, 0
                        );

                        // Re-enabling redraw does not repaint what changed while frozen, so the
                        // form and all its child controls are invalidated to be painted in one
                        // pass.
                        antiFlickerForm.Invalidate(true);
                    }
                }
                #endregion
            }

        }
        #endregion

        /// <summary>
        /// Lower-cased name of the current process, read once on first use of IsDebugEnv and reused
        /// afterwards.
        /// </summary>
        private string processName = null;

        /// <summary>
        /// True when the process name is devenv; MessageRecivied then does nothing.
        /// </summary>
        private bool IsDebugEnv
        {
            get
            {
                if (processName == null)
                {
                    processName = Process.GetCurrentProcess().ProcessName.ToLower();
                }

                return processName == "devenv";
            }
        }

        #region IntMsg Control Paint
        /// <summary>
        /// Hides the main panel; called when the form receives WM_GETMINMAXINFO.
        /// </summary>
        private void HideScreen()
        {
            _mainPanel.Hide();
        }

        /// <summary>
        /// 화면을 업데이트 시킨다.
        /// </summary>
        public void ShowScreenContentNow()
        {
            // Public entry that runs the same freeze, show, unfreeze sequence used for the show
            // messages.
            ShowScreen();
        }

        /// <summary>
        /// Shows the main panel inside a freeze so its appearance is painted once, by the
        /// invalidate issued when FreezePainting returns to false. If the form is hidden or has no
        /// handle, no freeze is counted and the panel is simply shown.
        /// </summary>
        private void ShowScreen()
        {
            // Must come before Show so the panel and the layout change it causes are not drawn
            // while redraw is still enabled.
            FreezePainting = true;
            _mainPanel.Show();
            // Ends the freeze taken above; at depth zero this re-enables redraw and invalidates
            // the form.
            FreezePainting = false;
        }
        #endregion

        #endregion


        /// <summary>
        /// WndProc에서 호출된다.
        /// </summary>
        public void MessageRecivied(ref System.Windows.Forms.Message m)
        {
            // Returns before the switch, so neither hiding nor showing happens in that process.
            if (IsDebugEnv)
                return;

            #region WndProc event

            // Case labels are raw message numbers equal to the constants named beside them, e.g.
            // 0x0024 is 36, matching WM_GETMINMAXINFO above. The message itself is never altered.
            switch (m.Msg)
            {
                // WM_GETMINMAXINFO is sent while the window is being sized, so the panel is hidden
                // then.
                case 0x0024: //WM_GETMINMAXINFO:
                    HideScreen(); break;
                // WM_SHOWWINDOW, WM_ACTIVATEAPP, WM_SYSCOMMAND, WM_DEVICECHANGE and WM_MOUSELEAVE
                // all fall through to ShowScreen; any other message is ignored.
                case 0x0018: //WM_SHOWWINDOW:
                case 28: //WM_ACTIVATEAPP:
                case 0x0112:// WM_SYSCOMMAND:
                case 0x0219: // WM_DEVICECHANGE
                case 0x02A3: // WM_MOUSELEAVE
                    ShowScreen(); break;
                default:
                    break;
            }
            #endregion

        }

    }
}
