/*
 * Applies a common look and behaviour to Syncfusion grouping grids. InitGridStyle first builds a
 * Metro colour set from the nested SyncfusionDefaultColors and applies it, along with selection
 * and group drop panel colours. With themeOnly set, it stops there and leaves the grid's behaviour
 * settings untouched. Otherwise it makes the grid a read-only viewer. Users can sort by one column
 * and group by dragging headers to the drop area, but cannot edit, add or delete. Cells show
 * single-line text trimmed with an ellipsis, in 40-pixel rows. After list changes, only the
 * visible area is redrawn. Call it once after the grid is created and before users work with it.
 */
namespace paConsole.UI
{
    using System.Drawing;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid.Grouping;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid;

    public static class ZalriVioStyleProvider
    {
        public static void InitGridStyle(GridGroupingControl grid, bool themeOnly = false)
        {
            grid.GridVisualStyles = GridVisualStyles.Metro;
            // The colours are collected in one GridMetroColors object and take effect through the
            // SetMetroStyle call below.
            GridMetroColors metroColor = new GridMetroColors();
            metroColor.HeaderColor.HoverColor = SyncfusionDefaultColors.visualHoverColor;
            metroColor.HeaderColor.PressedColor = SyncfusionDefaultColors.visualColorPressed;
            metroColor.GroupDropAreaColor.BackColor = SyncfusionDefaultColors.visualGroupBarColor;
            metroColor.HeaderBottomBorderColor = SyncfusionDefaultColors.visualGroupBarColor;

            grid.SetMetroStyle(metroColor);
            grid.TableOptions.SelectionBackColor = SyncfusionDefaultColors.visualSelectionBackColor;
            grid.TableOptions.SelectionTextColor = Color.Black;
            grid.GroupDropPanel.BackColor = SyncfusionDefaultColors.visualGroupBarColor;
            grid.GroupDropPanel.ForeColor = SyncfusionDefaultColors.visualColorPressed;

            // themeOnly exists for grids whose behaviour is set up elsewhere but should still
            // match the colours.
            if (themeOnly) 
                return;
            // Header clicks sort by one column at a time.
            grid.TableOptions.AllowMultiColumnSort = false;
            grid.TableOptions.AllowSortColumns = true;

            grid.TableOptions.AllowSelection= GridSelectionFlags.None;

            grid.AllowResetTableDescriptorWhenDataSourceSetNull = false;
            grid.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Middle;
            grid.AutoPopulateRelations = false;
            grid.ChildGroupOptions.ShowColumnHeaders = true;
            grid.ShowGroupDropArea = true;
            // Cell tooltips appear after 4000 ms.
            grid.TableControl.CellToolTip.AutomaticDelay = 4000;
            grid.TableDescriptor.ForceEmptyColumns = false;
            grid.TableDescriptor.ForceEmptyRelations = false;
            grid.TableDescriptor.ForceEmptyVisibleColumns = false;
            // Column widths are measured from the first 20 records only, not the whole data set.
            grid.TableOptions.ColumnsMaxLengthFirstNRecords = 20;
            grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.FirstNRecords;
            grid.TableOptions.DrawTextWithGdiInterop = false;
            grid.TableOptions.VerticalPixelScroll = false;

            grid.TableOptions.AllowSelection = GridSelectionFlags.None;
            // Record selection uses list-box MultiExtended mode (Ctrl and Shift extend the
            // selection), driven only by the left mouse button.
            grid.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            grid.TableModel.Options.SelectCellsMouseButtonsMask = MouseButtons.Left;

            // Together with ReadOnly on every cell below, the grid cannot be edited, added to or
            // removed from.
            grid.TableDescriptor.AllowEdit = false;
            grid.TableDescriptor.AllowNew = false;
            grid.TableDescriptor.AllowRemove = false;

            grid.TableDescriptor.Appearance.AnyCell.ReadOnly = true;

            grid.TableDescriptor.Appearance.AnyRecordFieldCell.WrapText = false;
            // Long values stay on one line and end with an ellipsis instead of wrapping.
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.TextColor = SystemColors.ControlText;
            grid.TableDescriptor.Appearance.GroupCaptionCell.WrapText = false;
            grid.TableDescriptor.Appearance.GroupCaptionCell.Trimming = StringTrimming.EllipsisCharacter;

            grid.TableDescriptor.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Middle;

            grid.TableDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.AutoSize = true;

            grid.TableDescriptor.Appearance.AnyRecordFieldCell.CellType = "TextBox";

            // Header and record rows share the same 40-pixel height.
            grid.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 40;
            grid.TableDescriptor.TableOptions.RecordRowHeight = 40;

            grid.ShowNestedPropertiesFields = false;
            // Together with the next two settings, list changes, inserts, removals and sort moves
            // redraw only the visible part of the grid.
            grid.InvalidateAllWhenListChanged = false;
            // Counters count filtered records.
            grid.CounterLogic = Syncfusion.Grouping.EngineCounters.FilteredRecords;
            grid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.InvalidateVisible;
            grid.SortPositionChangedBehavior = GridListChangedInsertRemoveBehavior.InvalidateVisible;
            grid.UpdateDisplayFrequency = 1000;
            grid.BlinkTime = 0;
            grid.BindToCurrencyManager = false;
            grid.AllowSwapDataViewWithDataTableList = true;
            grid.ActivateCurrentCellBehavior = GridCellActivateAction.PositionCaret;
        }

        /// <summary>
        /// Shared palette for InitGridStyle. The selection colour comes from the light theme
        /// resources. The hover colour and the group bar colour have the same RGB value, 87, 113,
        /// 137.
        /// </summary>
        public static class SyncfusionDefaultColors
        {
            public static readonly Color visualSelectionBackColor = CalnoRix.ZalriVio.Client.StaticResources.LightColorThemeResources.Colors.SelectionBackgroundColor;
            public static readonly Color visualHoverColor = Color.FromArgb(87, 113, 137);
            public static readonly Color visualColorPressed = Color.FromArgb(205, 233, 238);
            public static readonly Color visualGroupBarColor = Color.FromArgb(87, 113, 137);
        }
    }
}
