/*
 * Shows the children of a shell item as a sorted list view with one row per item. Each row keeps a
 * ShellControlData in its Tag, which supplies the display name, small icon key, detail subitems
 * and sort order, and which the lookup and selection methods read back. AddContent enumerates a
 * container and feeds each child through AddItem, where the BeforeAdd event can veto it.
 */
using ValroVex;
using ValroVex.OS;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [ToolboxBitmap(typeof(ListView))]
    internal class ShellListControl : ListView
    {
        #region Definizioni interne

        /// <summary>
        /// Orders rows by passing both rows' ShellControlData and text to ShellControlData.Compare;
        /// AddContent removes this sorter while it loads rows.
        /// </summary>
        private class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                ListViewItem left = x as ListViewItem;
                ListViewItem right = y as ListViewItem;
                return ShellControlData.Compare(left.Tag as ShellControlData, right.Tag as ShellControlData, left.Text, right.Text);
            }
        }

        #endregion

        #region Inizializzazione

        public ShellListControl()
        {
            // Both image lists come from ShellControlData, so the icon keys produced by GetIconKey
            // resolve in every view mode.
            SmallImageList = ShellControlData.SmallImageList;
            LargeImageList = ShellControlData.LargeImageList;
            ListViewItemSorter = new NodeSorter();
            HideSelection = false;

            // Only the name column is created here, so the detail subitems that AddItem appends
            // are displayed only when more columns exist.
            Columns.Add("Nome", "Nome", 200);
        }

        #endregion

        #region Condivisione dati

        [Category("Behavior")]
        [Description("Evento per controllo elemento da aggiungere")]
        public event EventHandler<ShellControlCheckEventArgs> BeforeAdd;
        
        /// <summary>
        /// The sender argument is ignored, and subscribers always see this control as sender.
        /// AddItem hands this method to ShellControlData.Check as its callback.
        /// </summary>
        protected virtual void OnBeforeAdd( object sender, ShellControlCheckEventArgs e )
        {
            if ( BeforeAdd != null )
                BeforeAdd( this, e );
        }

        #endregion Condivisione dati

        #region Azioni

        /// <summary>
        /// Returns the new row, or null when si is null, when Check rejects the item, or when any
        /// step throws (the fault goes to Fault.Catch). Each Details entry becomes a subitem, in
        /// order, after the name.
        /// </summary>
        public ListViewItem AddItem( ShellItem si, ShellControlParams scp = null )
        {
            ListViewItem li = null;
            try
            {
                if ( si != null )
                {
                    ShellControlData scd = new ShellControlData( si, scp );
                    if ( scd.Check( OnBeforeAdd ) )
                    {
                        li = new ListViewItem();
                        li.Text = scd.Info.DisplayName;
                        li.ImageKey = scd.GetIconKey( ShellItemIcons.Small );
                        for ( int i = 0; i < scd.Details.Count; i++ )
                            li.SubItems.Add( scd.Details[i] );
                        li.Tag = scd;
                        Items.Add( li );
                    }
                }
            }
            catch ( Exception e )
            {
                li = null;
                Fault.Catch( e );
            }
            return li;
        }

        public bool AddContent( ShellItem si, ShellControlParams scp )
        {
            bool res = ( si != null );
            if ( res )
            using ( new WaitCursor( this ) )
            {
                try
                {
                    // With no sorter the list is not re-sorted on each insert; the finally block
                    // restores the sorter and sorts once, also when enumeration throws.
                    ListViewItemSorter = null;
                    // A null scp is replaced by new ShellControlParams(null), whose EnumFlags
                    // drive the enumeration and which every child row then shares.
                    if ( scp == null )
                        scp = new ShellControlParams( null );
                    if ( si.EnumObjects( scp.EnumFlags ) )
                    {
                        ShellItem sin;
                        // EnumNext returns null at the end. AddItem catches its own exceptions, so
                        // a child that fails or is vetoed is skipped, the loop goes on and the
                        // result stays true.
                        while ( ( sin = si.EnumNext() ) != null )
                        using ( Fault.ActionNone( FaultSeverity.Information ) )
                        {
                            AddItem( sin, scp );
                        }
                        si.EnumRelease();
                    }
                }
                catch ( Exception e )
                {
                    res = false;
                    Fault.Catch( e );
                }
                finally
                {
                    ListViewItemSorter = new NodeSorter();
                    Sort();
                }
            }
            return res;
        }

        public bool AddContent( ShellControlData scd )
        {
            if ( scd == null )
                return false;
            return AddContent( scd.Item, scd.Params );
        }

        /// <summary>
        /// Linear scan using ShellItem.Equals in which the first match wins and rows without
        /// ShellControlData are skipped. Any exception, including one caused by a null si, gives
        /// null.
        /// </summary>
        public ListViewItem SearchItem( ShellItem si )
        {
            ListViewItem lvi = null;
            try
            {
                using ( new WaitCursor( this ) )
                {
                    for ( int i = 0; i < Items.Count; i++ )
                    {
                        ListViewItem li = Items[ i ];
                        ShellControlData conData = ( li.Tag as ShellControlData );
                        ShellItem sin = ( conData != null ) ? conData.Item : null;
                        if ( sin != null )
                        {
                            if ( si.Equals( sin ) )
                            {
                                lvi = li;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                lvi = null;
            }
            return lvi;
        }

        /// <summary>
        /// Other selected rows keep their selection, because only the found row's Selected flag is
        /// set.
        /// </summary>
        public bool SelectItem( ShellItem si )
        {
            ListViewItem lvi = SearchItem( si );
            bool res = ( lvi != null );
            if ( res )
                lvi.Selected = true;
            return res;
        }

        /// <summary>
        /// With no argument it reads the first selected row. It returns null when nothing is
        /// selected or the Tag holds no ShellControlData.
        /// </summary>
        public ShellControlData GetItemData( ListViewItem item = null )
        {
            ShellControlData conData = null;
            try
            {
                if ( item == null )
                    if ( SelectedItems.Count > 0 )
                        item = SelectedItems[ 0 ];
                if ( item != null )
                    conData = item.Tag as ShellControlData;
            }
            catch
            {
            }
            return conData;
        }

        public ShellItem GetItem( ListViewItem item = null )
        {
            ShellControlData conData = GetItemData( item );
            return ( conData != null ) ? conData.Item : null;
        }

        /// <summary>
        /// Rows without ShellControlData are left out, so the count can be smaller than
        /// SelectedItems.Count.
        /// </summary>
        public ShellControlDataCollection GetSelectedItemsData()
        {
            ShellControlDataCollection sicol = new ShellControlDataCollection();
            for ( int i = 0; i < SelectedItems.Count; i++ )
            {
                ShellControlData conData = GetItemData( SelectedItems[ i ] );
                if ( conData != null )
                    sicol.Add( conData );
            }
            return sicol;
        }

        public ShellItemCollection GetSelectedItems()
        {
            ShellItemCollection sicol = new ShellItemCollection();
            for ( int i = 0; i < SelectedItems.Count; i++ )
            {
                ShellItem si = GetItem( SelectedItems[ i ] );
                if ( si != null )
                    sicol.Add( si );
            }
            return sicol;
        }

        #endregion Azioni
    }
}
