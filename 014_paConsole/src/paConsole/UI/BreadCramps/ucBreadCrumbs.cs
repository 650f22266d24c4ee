/*
 * Shows a navigation history as a strip of clickable crumb controls inside a panel. It keeps a
 * linked list of items, each pairing a history command with its control, or with null when that
 * crumb is hidden for lack of room. Init subscribes to the history and builds the list, and later
 * history events insert, trim or reselect items. Each of these changes runs RecalcLayout, which
 * decides which crumbs fit the width and keeps the current one visible. A crumb click is passed to
 * history.SetCurrentView, while Forward and Back move the selection locally and raise
 * BreadCrumbClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace paConsole.UI.BreadCramps
{
    public partial class ucBreadCrumbs : UserControl
    {
        public int iCountRecords;
        public int iMaxRecords = 3;
        public int iCurrentLength;
        private NavigationHistory history = null;
        private LinkedList<BreadCrumsItemInfo> items = new LinkedList<BreadCrumsItemInfo>();
        /// <summary>
        /// Maps each command to its list node so Find needs no scan; FillControls, Add and Remove
        /// keep it in step with items.
        /// </summary>
        private Dictionary<ViewCommand, LinkedListNode<BreadCrumsItemInfo>> commandIndex = new Dictionary<ViewCommand, LinkedListNode<BreadCrumsItemInfo>>();
        private LinkedListNode<BreadCrumsItemInfo> first;
        /// <summary>
        /// Node shown as selected; RecalcLayout creates a control for this node when it has none,
        /// so it stays on screen.
        /// </summary>
        private LinkedListNode<BreadCrumsItemInfo> current;
        private int itemsGemeralWidth;

        public ucBreadCrumbs()
        {
            InitializeComponent();          
        }


        /// <summary>
        /// Stores the history, subscribes to its add and current-change events, then builds a crumb
        /// for every history entry; the event handlers rely on the list this builds.
        /// </summary>
        public void Init(NavigationHistory history)
        {
            this.history = history;
            history.ViewAdded += new EventHandler<HistoryItemAddedEventArgs>(history_ViewAdded);
            history.CurrentChanged += new EventHandler(history_CurrentChanged);
            FillControls();
        }

        /// <summary>
        /// Moves the highlight to the history's new current entry. If that entry's crumb was hidden
        /// by layout, RecalcLayout runs first, because it creates a control for the current node,
        /// so the highlight call has a control to act on.
        /// </summary>
        void history_CurrentChanged(object sender, EventArgs e)
        {
            // check right itew selected
            if (current.Value.ViewCommand == history.Current)
                return;


            // Null when the history's current command has no item, and then nothing is
            // highlighted.
            LinkedListNode<BreadCrumsItemInfo> itemToSet = Find(history.Current);
            current.Value.Control.SetBreadCrumbSelected(false);
            current = itemToSet;
            if (current != null)
            {
                // control nullified. it has not controlled a Current location
                
                if (current.Value.Control == null)
                {
                    RecalcLayout();
                }

                // set
                current.Value.Control.SetBreadCrumbSelected(true) ;
            }

        }

        /// <summary>
        /// Unhighlights the old crumb, inserts the new one (Add makes it current) and highlights
        /// that, so the highlight follows the new entry.
        /// </summary>
        void history_ViewAdded(object sender, HistoryItemAddedEventArgs e)
        {
            // disable selection on all
            if (current != null)
            {
                current.Value.Control.SetBreadCrumbSelected(false);
            }

            Add(e.InsertionLocation, e.NewItew, e.DiscardForwardsItems);

            // select current
            if (current != null)
            {
                current.Value.Control.SetBreadCrumbSelected(true);
            }

        }

        /// <summary>
        /// Rebuilds items in the order of the history's inner list, with a control for each, then
        /// lets RecalcLayout hide the ones that do not fit.
        /// </summary>
        private void FillControls()
        {
            items.Clear();
            for (LinkedListNode<ViewCommand> command = history.InnerList.First; command != null; command = command.Next)
            {
                ViewCommand view = command.Value;
                ucBreadCrumb c = AddBreadCrumsControl(view);
                BreadCrumsItemInfo info = new BreadCrumsItemInfo(c, view);
                items.AddLast(info);
                commandIndex[view] = items.Last;
            }

            current = Find(history.Current);

            RecalcLayout();
        }


        /// <summary>
        /// Inserts a crumb for newCommand after the node of insertionPoint and makes it current. A
        /// null insertionPoint clears the list and starts it again with this one item.
        /// </summary>
        private void Add(ViewCommand insertionPoint, ViewCommand newCommand, bool removeSuccesors)
        {
            // find List Node
            LinkedListNode<BreadCrumsItemInfo> q = Find(insertionPoint);

            // add control
            ucBreadCrumb c = AddBreadCrumsControl(newCommand);

            // add item object
            BreadCrumsItemInfo info = new BreadCrumsItemInfo(c, newCommand);

            if (insertionPoint == null)
            {
                items.Clear();
                items.AddFirst(info);
                commandIndex[newCommand] = items.First;
                current = items.First;
            }
            else
            {
                // With removeSuccesors, items.Last is removed until the new node is last; e.g.
                // inserting N after A in A,B,C gives A,N,B,C and then A,N.
                LinkedListNode<BreadCrumsItemInfo> itemNode = items.AddAfter(q, info);
                commandIndex[newCommand] = itemNode;
                current = itemNode;
                // remove all successors
                if (removeSuccesors)
                    while (itemNode != items.Last)
                        Remove(items.Last);
            }
       
            RecalcLayout();
        }

        /// <summary>
        /// Chooses which crumbs are visible and places them left to right. The first pass walks
        /// from the first node. Before current, it sums widths and drops crumbs from the left when
        /// the sum passes the panel width. From current on, hidden crumbs get controls again, and
        /// the first crumb that overflows starts overflow mode. That mode hides this crumb (or,
        /// when it is current, earlier ones) and every crumb after it. Then hidden crumbs to the
        /// left are restored while they fit, and the visible run is placed from x = 0.
        /// </summary>
        private void RecalcLayout()
        {
            // stop recalc if va list empty
            if (items.Count == 0)
                return;

            // calc available from the last
            int iAvailable = 0;

            // node to check adding
            LinkedListNode<BreadCrumsItemInfo> fromNode = null;

            int iAvialableWidth = this.Width;

            LinkedListNode<BreadCrumsItemInfo> node = items.First;

            bool overflow = false;
            bool startFromCurrent = false;

            while (node != null)
            {
                // The finally block advances node, so each continue below still moves on to the
                // next item.
                try
                {

                    ucBreadCrumb c = node.Value.Control;
                    // Stays true from the current node onward, marking where crumbs must be shown
                    // rather than skipped.
                    startFromCurrent |= node == current;

                    // let's remove all controls if we are in overflow mode
                    // if overflow mode started
                    if (overflow)
                    {
                        // alredy required to be hidden
                        // so do not do nothing
                        if (c == null)
                            break;

                        // start hidding controll
                        RemoveControl(c);
                        // link item with no control
                        node.Value.Control = null;
                        continue;
                    }

                    // if we are built existing controls -  control is there
                    // else - check if there are not more space for this one
                    if (c == null)
                    {
                        // initially no control exist. 
                        // we should show everyone item to current (not only to current)
                        if (startFromCurrent)
                        {
                            // A crumb hidden by an earlier layout gets a new control once the walk
                            // reaches current or a later node.
                            node.Value.Control = AddBreadCrumsControl(node.Value.ViewCommand);
                            c = node.Value.Control;
                        }
                        else
                            continue; // there is no enough space
                    }

                    // calc position
                    if (fromNode == null)
                        fromNode = node;

                    // add with
                    iAvailable += c.Width;

                    // is there any empty space? if there is not hide all other
                    if (iAvailable > iAvialableWidth)
                    {
                        // Before current, room is made by dropping crumbs from the left of the
                        // window; if the node alone is wider than the panel it is dropped too and
                        // the window restarts empty.
                        if (!startFromCurrent)
                        {
                            // remove all items above to free place
                            while (iAvailable > iAvialableWidth && fromNode != node)
                            {
                                // special case
                                iAvailable -= fromNode.Value.Control.Width;
                                DismissControl(fromNode.Value);
                                fromNode = fromNode.Next;
                            }

                            if (iAvailable > iAvialableWidth)
                            {
                                // special case
                                iAvailable -= fromNode.Value.Control.Width;
                                DismissControl(fromNode.Value);
                                fromNode = null;
                            }
                        }
                        else
                        {
                            // Example: width 300, crumbs A, B, C of 120 each, C current. A and B
                            // sum to 240 and C makes 360, so A is dropped from the left and B, C
                            // remain at 240, and the nodes after them are hidden by overflow mode.
                            overflow = true;
                            while (fromNode != node && iAvailable > iAvialableWidth)
                            {
                                BreadCrumsItemInfo theLastItem = null;
                                // An overflowing current node must stay, so crumbs come off the
                                // left. Any other overflowing node is hidden itself, which brings
                                // the sum back under the width in one step because the sum fitted
                                // before this node was added.
                                if (node == current)
                                {
                                    theLastItem =fromNode.Value; 
                                    fromNode = fromNode.Next;
                                }
                                else
                                    theLastItem = node.Value;

                                // remove item
                                iAvailable -= theLastItem.Control.Width;
                                DismissControl(theLastItem);
                            }
                        }
                    }
                }
                finally
                {

                    if (node != null)
                        node = node.Next;
                }
            }

            // add controls at left
            while (iAvailable < iAvialableWidth && fromNode != null && fromNode.Previous != null)
            {
                // A trial control for the previous item is kept only if it fits strictly within
                // the width; otherwise it is disposed and filling stops.
                ucBreadCrumb t = CreateBreadCrumsControl(fromNode.Previous.Value.ViewCommand);
                if (iAvailable + t.Width < iAvialableWidth)
                {
                    iAvailable += t.Width;
                    flowLayoutPanel1.Controls.Add(t);
                    fromNode = fromNode.Previous;
                    fromNode.Value.Control = t;
                }
                else
                {
                    t.Dispose();
                    break;
                }
            }

            // go to the start and relocate
            node = fromNode;
            // Placement runs from fromNode until the first node without a control, so only the
            // contiguous visible window is laid out.
            int x = 0;
            while (node != null && node.Value.Control != null)
            {
                node.Value.Control.Location = new System.Drawing.Point(x, 0);
                x += node.Value.Control.Width;
                node = node.Next;
            }
		
        }

        /// <summary>
        /// Hides a crumb but keeps its item in the list, so layout can show it again later.
        /// </summary>
        private void DismissControl(BreadCrumsItemInfo item)
        {
            RemoveControl(item.Control);
            item.Control = null;
        }

        /// <summary>
        /// Deletes an item completely: its index entry, its control and its list node.
        /// </summary>
        private void Remove(LinkedListNode<BreadCrumsItemInfo> linkedListNode)
        {
            commandIndex.Remove(linkedListNode.Value.ViewCommand);

            RemoveControl(linkedListNode.Value.Control);
            items.Remove(linkedListNode);
        }


        /// <summary>
        /// Takes the control out of the panel and disposes it; any exception, such as from the null
        /// control of a hidden item, is discarded.
        /// </summary>
        private void RemoveControl(ucBreadCrumb ucBreadCrumb)
        {
			try
			{
				flowLayoutPanel1.Controls.Remove(ucBreadCrumb);	
				ucBreadCrumb.Dispose();
			}
			catch(Exception)
			{
				
			}

        }

        /// <summary>
        /// Creates a crumb without adding it to the panel, so RecalcLayout can test its width
        /// first; AddBreadCrumsControl also adds it.
        /// </summary>
        private ucBreadCrumb CreateBreadCrumsControl(ViewCommand newCommand)
        {
            ucBreadCrumb ret = new ucBreadCrumb(newCommand);
            ret.BreadCrampClick += new EventHandler<BreadCrampClickEventArgs>(ret_BreadCrampClick);
            return ret;
        }

        /// <summary>
        /// A click does not change current here; it asks the history to switch, and any highlight
        /// change is left to the history's events.
        /// </summary>
        void ret_BreadCrampClick(object sender, BreadCrampClickEventArgs e)
        {
            history.SetCurrentView(e.oRecord);
        }

        private ucBreadCrumb AddBreadCrumsControl(ViewCommand newCommand)
        {
            ucBreadCrumb ret = CreateBreadCrumsControl(newCommand);
            flowLayoutPanel1.Controls.Add(ret);
            return ret;
        }

        /// <summary>
        /// returns Node which insertion Point is related to
        /// </summary>
        /// <param name="insertionPoint"></param>
        /// <returns></returns>
        private LinkedListNode<BreadCrumsItemInfo> Find(ViewCommand insertionPoint)
        {
            // A null or unknown command gives null, which callers treat as no item.
            if (insertionPoint == null || !commandIndex.ContainsKey(insertionPoint))
                return null;
            return commandIndex[insertionPoint];
        }

        /// <summary>
        /// Backing delegate for BreadCrumbClick, raised by Forward and Back.
        /// </summary>
        private EventHandler<BreadCrampClickEventArgs> mo;
        public event EventHandler<BreadCrampClickEventArgs> BreadCrumbClick
        {
            add { this.mo = (EventHandler<BreadCrampClickEventArgs>)Delegate.Combine(this.mo, value); }
            remove { this.mo = (EventHandler<BreadCrampClickEventArgs>)Delegate.Remove(this.mo, value); }
        }

        /// <summary>
        /// Highlights each item whose command Url equals the given one and unhighlights the rest,
        /// walking from first. The last match becomes current, and the result tells whether any
        /// item matched.
        /// </summary>
        public bool SetSelectedViewColor(ViewCommand viewCommand)
        {
            bool ret = false;
            for (LinkedListNode<BreadCrumsItemInfo> itew = first; itew != null; itew = itew.Next)
            {
                if (itew.Value.ViewCommand.Url == viewCommand.Url)
                {
                    ret = true;
                    itew.Value.Control.SetBreadCrumbSelected(true);
                    current = itew;
                }
                else
                {
                    itew.Value.Control.SetBreadCrumbSelected(false);
                }
            }


            return ret;
        }

        /// <summary>
        /// Relays out the crumbs on every resize so the visible window matches the new width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RecalcLayout();
        }

        /// <summary>
        /// Moves the selection one item forward, swaps the highlight and raises BreadCrumbClick
        /// with the new command; the history is not called here.
        /// </summary>
        public void Forward()
        {
            // chech if exists
            if (current == null || current.Next == null) return;

            // set color bolted
            current.Next.Value.Control.SetBreadCrumbSelected(true);
            current.Value.Control.SetBreadCrumbSelected(false);

            // get link to next node
            current = current.Next;

            // raise event
            if (mo != null)
                mo(this, new BreadCrampClickEventArgs(current.Value.ViewCommand));
        }

        /// <summary>
        /// Same as Forward, one item back.
        /// </summary>
        public void Back()
        {
            // chech if exists
            if (current == null || current.Previous == null) return;

            // set color bolted
            current.Previous.Value.Control.SetBreadCrumbSelected(true);
            current.Value.Control.SetBreadCrumbSelected(false);

            // get link to previous node
            current = current.Previous;

            // raise event
            if (mo != null)
                mo(this, new BreadCrampClickEventArgs(current.Value.ViewCommand));
        }

        #region Public Properties
        /// <summary>
        /// False when the previous item exists but layout has hidden it, since only items with a
        /// control count.
        /// </summary>
        public bool HasBack
        {
            get { return current != null && current.Previous != null && current.Previous.Value.Control != null; }
        }

        /// <summary>
        /// Same rule as HasBack, for the next item.
        /// </summary>
        public bool HasForward
        {
            get { return current != null && current.Next != null && current.Next.Value.Control != null; }
        }

        public ViewCommand Current
        {
            get { return current == null ? null : current.Value.ViewCommand; }
        }



        #endregion

        /// <summary>
        /// Makes the first item whose command Equals viewCommand current, walking from first, and
        /// changes no highlight.
        /// </summary>
        internal void SetCurrentView(ViewCommand viewCommand)
        {
            for (LinkedListNode<BreadCrumsItemInfo> itew = first; itew != null; itew = 
                 itew.Next)
            {
                if (itew.Value.ViewCommand.Equals(viewCommand))
                {
                    // select
                    current = itew;
                    return;
                }
            }
        }
    }
}
