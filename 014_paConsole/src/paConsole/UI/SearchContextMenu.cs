/*
 * Hides and shows a tree of menu items from search text, matching case-insensitively on each
 * item's text. The two-argument method lowercases the text once and walks the top level, and the
 * overload recurses into drop-downs. An item stays visible if it matches or if any child stays
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace paConsole.UI
{
    public class SearchContextMenu : UserControl
    {
        public SearchContextMenu()
        {
        }
        public void ApplyVisibility(System.Collections.IEnumerable items, string searchText)
        {
            // Any exception is written to the trace and ends the pass, so items already processed
            // keep their new visibility.
            try
            {
                searchText = searchText.ToLower();
                foreach (object item in items)
                {
                    ToolStripMenuItem asMenuItem = item as ToolStripMenuItem;
                    if (asMenuItem == null)
                    {
                        // Non-menu entries such as separators are skipped and keep their current
                        // visibility.
                        continue;
                    }
                    bool itemMatches = asMenuItem.Text.ToLower().Contains(searchText);
                    // Passing itemMatches down makes every direct child of a matching item
                    // visible.
                    bool hasVisibleChildren = asMenuItem.DropDownItems.Count > 0 &&
                        ApplyVisibility(asMenuItem.DropDownItems, itemMatches, searchText);
                    asMenuItem.Visible = itemMatches || hasVisibleChildren;
                }
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
            }
        }

        /// <summary>
        /// Expects searchText already lowercased. When parentVisible is true, children are shown
        /// without recursing further and false is returned.
        /// </summary>
        public bool ApplyVisibility(System.Collections.IEnumerable items, bool parentVisible, string searchText)
        {
            bool hasVisibleChildren = false;
            foreach (object item in items)
            {
                ToolStripMenuItem asMenuItem = item as ToolStripMenuItem;
                if (asMenuItem == null)
                {
                    continue;
                }
                if (parentVisible)
                {
                    asMenuItem.Visible = true;
                }
                else
                {
                    bool itemMatches = asMenuItem.Text.ToLower().Contains(searchText);
                    bool childIsVisible = asMenuItem.DropDownItems.Count > 0 &&
                        ApplyVisibility(asMenuItem.DropDownItems, itemMatches, searchText);
                    // The assignment yields the new visibility, which is ORed into the result, so
                    // children "Copy" and "Paste" searched with "pa" return true.
                    hasVisibleChildren |= asMenuItem.Visible = itemMatches || childIsVisible;
                }
            }
            return hasVisibleChildren;
        }
    }
}
