/*
 * Holds small nested state types for the navigation grid plus a few grid-related classes. BPE
 * groups the available entity types, a default entity, a one-tab flag and the last selection. That
 * selection is a VPE, which pairs an entity type with an EPE, which in turn pairs a DotNetBar tab
 * with its ucGridView. ProccesSessionChangedEventArgs carries an entity type with an event, and
 * paFilterHeaderCellModel makes Syncfusion header cells draw with paFilterHeaderCellRenderer.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion


namespace paConsole.UI
{
    public partial class ucNavigationGrid : UserControl, ModelView.IViewController
    {
        #region private class

        /// <summary>
        /// Default, EntityTypes and the one-tab flag can only be set in the constructor, while
        /// LastSelection stays writable afterwards.
        /// </summary>
        private class BPE {
            public CalnoRix.ZalriVio.eEntityType Default {
                get;
            }
            public VPE LastSelection { get; set; }
            public List<CalnoRix.ZalriVio.eEntityType> EntityTypes { get; }

            private readonly bool _isOneTab;

            public BPE(VPE lastSelection, List<CalnoRix.ZalriVio.eEntityType> entityTypes, CalnoRix.ZalriVio.eEntityType defaultEntity, bool isOneTab)
            {
                LastSelection = lastSelection;
                Default = defaultEntity;

                // The caller's list reference is stored as given, not copied, so later changes to
                // that list show through EntityTypes.
                EntityTypes = entityTypes;
                _isOneTab = isOneTab;
            }

            public bool IsOneTab => _isOneTab;
        }

        /// <summary>
        /// Both Entity and TabAndGrid are writable, so one instance can be repointed to another
        /// entity or tab-and-grid pair after construction.
        /// </summary>
        private class VPE {
            public CalnoRix.ZalriVio.eEntityType Entity { get; set; }

            public EPE TabAndGrid
            {
                get {
                    return _tabAndGrid;
                }
                set {
                    _tabAndGrid = value;
                }
            }

            EPE _tabAndGrid;

            public VPE(CalnoRix.ZalriVio.eEntityType entity, EPE tabAndGrid)
            {
                Entity = entity;
                TabAndGrid = tabAndGrid;
            }
        }

        /// <summary>
        /// Pairs one tab item with one grid control; either side can be replaced after
        /// construction.
        /// </summary>
        private class EPE {
            public DevComponents.DotNetBar.SuperTabItem Tab
            {
                get {
                    return m_Tab;
                }
                set {
                    m_Tab = value;
                }
            }

            public ucGridView Grid
            {
                get {
                    return m_Grid;
                }
                set {
                    m_Grid = value;
                }
            }

            DevComponents.DotNetBar.SuperTabItem m_Tab;
            ucGridView m_Grid;

            public EPE(DevComponents.DotNetBar.SuperTabItem tab, ucGridView grid)
            {
                Tab = tab;
                Grid = grid;
            }
        }
        #endregion

    }


    public class ProccesSessionChangedEventArgs : EventArgs
    {
        public ProccesSessionChangedEventArgs(CalnoRix.ZalriVio.eEntityType eType)
        {
            this.eType = eType;
        }
        /// <summary>
        /// The setter is public, so any holder of these args can change the entity type after
        /// construction.
        /// </summary>
        public CalnoRix.ZalriVio.eEntityType eType
        {
            get;
            set;
        }
    }

    public class paFilterHeaderCellModel : Syncfusion.Windows.Forms.Grid.GridHeaderCellModel
    {
        public paFilterHeaderCellModel(Syncfusion.Windows.Forms.Grid.GridModel oModel) : base(oModel)
        {
        }

        /// <summary>
        /// The grid asks each cell model for its renderer, so every cell using this model is drawn
        /// by paFilterHeaderCellRenderer, which is given this model.
        /// </summary>
        public override Syncfusion.Windows.Forms.Grid.GridCellRendererBase CreateRenderer(Syncfusion.Windows.Forms.Grid.GridControlBase control)
        {
            return new paFilterHeaderCellRenderer(control, this);
        }
    }

    public class Foo : Syncfusion.Windows.Forms.Grid.GridFilterBar
    {

    }
}
