/*
 * Shows a shell namespace as a tree that is filled on demand. Each node's Tag holds a
 * ShellControlData that gives its text, sort order and icon keys. A node whose item has content
 * gets a placeholder child keyed s_hasContent, which makes the node expandable. Expanding the node
 * replaces that placeholder with the real children through LoadNodeContent and AddContent.
 * SearchItem walks down from the roots and loads the levels in between, so an item deep in the
 * tree can be found and selected before its parents have been opened.
 */
using ValroVex;
using ValroVex.OS;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [ToolboxBitmap(typeof(TreeView))]
    internal class ShellTreeControl : TreeView
    {
        #region Definizioni interne

        private class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                TreeNode left = x as TreeNode;
                TreeNode right = y as TreeNode;
                return ShellControlData.Compare( left.Tag as ShellControlData, right.Tag as ShellControlData, left.Text, right.Text );
            }
        }

        #endregion

        #region Inizializzazione

        /// <summary>
        /// Key of the empty placeholder child; LoadNodeContent takes its presence to mean that the
        /// children were never loaded.
        /// </summary>
        private const string s_hasContent = "@Enumerable";

        public ShellTreeControl()
        {
            SetIcons( false );
            TreeViewNodeSorter = new NodeSorter();
            HideSelection = false;
        }

        /// <summary>
        /// Matches indent and row height to the image size. With 16x16 images, for example, Indent
        /// becomes 19 and ItemHeight becomes 16.
        /// </summary>
        private void SetIcons( bool large = false )
        {
            ImageList = large ? ShellControlData.LargeImageList : ShellControlData.SmallImageList;
            Size s = ImageList.ImageSize;
            Indent = s.Width + 3;
            ItemHeight = s.Height;
        }

        #endregion

        #region Condivisione dati

        [DefaultValue( false )]
        [Category( "Appearance" )]
        [Description( "Dimensione delle icone" )]
        public bool LargeIcons
        {
            // Large mode is detected by identity with the shared large list, and the setter
            // rebuilds the layout only when the mode actually changes.
            get { return ( ImageList != null ) ? ImageList.Equals( ShellControlData.LargeImageList ) : false; }
            set { if ( LargeIcons != value ) SetIcons( value ); }
        }

        [Category("Behavior")]
        [Description("Evento per controllo elemento da aggiungere")]
        public event EventHandler<ShellControlCheckEventArgs> BeforeAdd;

        protected virtual void OnBeforeAdd( object sender, ShellControlCheckEventArgs e )
        {
            if ( BeforeAdd != null )
                BeforeAdd( this, e );
        }

        #endregion Condivisione dati

        #region Azioni

        /// <summary>
        /// Returns the new node, or null when si is null, Check rejects the item or a step throws.
        /// The node joins parent's children, or the roots when parent is null. The placeholder is
        /// added only when the parameters ask for enumeration and the item reports content.
        /// </summary>
        public TreeNode AddItem( ShellItem si, ShellControlParams scp = null, TreeNode parent = null )
        {
            TreeNode tn = null;
            try
            {
                if ( si != null )
                {
                    var scd = new ShellControlData( si, scp );
                    if ( scd.Check( OnBeforeAdd ) )
                    {
                        tn = new TreeNode();
                        tn.Text = scd.Info.DisplayName;
                        tn.ImageKey = scd.GetIconKey( ShellItemIcons.Small );
                        tn.SelectedImageKey = scd.GetIconKey( ShellItemIcons.Selected );
                        tn.Tag = scd;
                        if ( scd.Params.Enumerate && scd.Item.HasContent() )
                            tn.Nodes.Add( s_hasContent, "" );
                        ( ( parent != null ) ? parent.Nodes : Nodes ).Add( tn );
                    }
                }
            }
            catch ( Exception e )
            {
                tn = null;
                Fault.Catch( e );
            }
            return tn;
        }

        public bool AddContent( ShellItem si, ShellControlParams scp, TreeNode parent = null )
        {
            bool res = ( si != null );
            if ( res )
            using ( new WaitCursor( this ) )
            {
                try
                {
                    if ( scp == null )
                        scp = new ShellControlParams( null );
                    // Each child goes under parent through AddItem, which catches its own
                    // exceptions, so a failed child is skipped without making the result false.
                    if ( si.EnumObjects( scp.EnumFlags ) )
                    {
                        ShellItem sin;
                        while ( ( sin = si.EnumNext() ) != null )
                            using ( Fault.ActionNone( FaultSeverity.Information ) )
                            {
                                AddItem( sin, scp, parent );
                            }
                        si.EnumRelease();
                    }
                }
                catch ( Exception e )
                {
                    res = false;
                    Fault.Catch( e );
                }
            }
            return res;
        }

        public bool AddContent( ShellControlData scd, TreeNode parent = null )
        {
            if ( scd == null )
                return false;
            return AddContent( scd.Item, scd.Params, parent );
        }
        
        /// <summary>
        /// Returns false only for a null node or a failed load. A node that already has real
        /// children is left unchanged, even when forced is true.
        /// </summary>
        public bool LoadNodeContent( TreeNode node, bool forced = false )
        {
            bool res = ( node != null );
            if ( res )
            {
                try
                {
                    var tncl = node.Nodes;
                    // The placeholder is removed, and loading is forced because the children were
                    // never read.
                    if ( tncl.ContainsKey( s_hasContent ) )
                    {
                        tncl.RemoveByKey( s_hasContent );
                        forced = true;
                    }
                    // Loading needs both an empty child list and forced: a node holding only the
                    // placeholder gets filled, while a childless node with forced false is
                    // skipped.
                    if ( tncl.Count == 0 )
                        if ( forced )
                            using ( Fault.ActionThrow( FaultSeverity.Warning ) )
                                res = AddContent( node.Tag as ShellControlData, node );
                }
                catch ( Exception e )
                {
                    res = false;
                    Fault.Catch( e );
                }
            }
            return res;
        }

        /// <summary>
        /// Depth-first search that stops at the first hit. Each node either matches si exactly or,
        /// when si lies inside that node's item, has its children loaded and searched in turn.
        /// </summary>
        private TreeNode SearchInNodes( ShellItem si, TreeNodeCollection nodes )
        {
            TreeNode tn = null;
            for ( int i = 0; i < nodes.Count; i++ )
            {
                TreeNode node = nodes[ i ];
                ShellControlData conData = ( node.Tag as ShellControlData );
                ShellItem sin = ( conData == null ) ? null : conData.Item;
                // The else belongs to the Equals test, so the containment branch runs only for
                // items that differ from si.
                if ( sin != null )
                    if ( si.Equals( sin ) )
                        tn = node;
                    else
                        if ( si.IsContainedIn( sin, false ) )
                        {
                            using ( Fault.ActionNone( FaultSeverity.Information ) )
                                LoadNodeContent( node, false );
                            tn = SearchInNodes( si, node.Nodes );
                            // If the loaded children lead nowhere, the item from
                            // si.GetFirstParent(sin) is added under node with the node's own
                            // parameters, and the children are searched once more.
                            if ( ( tn == null ) && ( AddItem( si.GetFirstParent( sin ), conData.Params, node ) != null ) )
                                tn = SearchInNodes( si, node.Nodes );
                        }
                if ( tn != null )
                    break;
            }
            return tn;
        }

        /// <summary>
        /// Any exception during the search gives null.
        /// </summary>
        public TreeNode SearchItem( ShellItem si )
        {
            try
            {
                using ( new WaitCursor( this ) )
                {
                    return SearchInNodes( si, Nodes );
                }
            }
            catch
            {
                return null;
            }
        }

        public bool SelectItem( ShellItem si, bool expand = false )
        {
            TreeNode node = SearchItem( si );
            bool res = ( node != null );
            if ( res )
            {
                SelectedNode = node;
                if ( expand )
                    node.Expand();
            }
            return res;
        }

        public ShellControlData GetItemData( TreeNode node = null )
        {
            ShellControlData conData = null;
            try
            {
                if ( node == null )
                    node = SelectedNode;
                if ( node != null )
                    conData = node.Tag as ShellControlData;
            }
            catch
            {
            }
            return conData;
        }

        public ShellItem GetItem( TreeNode node = null )
        {
            ShellControlData conData = GetItemData( node );
            return ( conData != null ) ? conData.Item : null;
        }

        /// <summary>
        /// Children are loaded just before the node opens, between BeginUpdate and EndUpdate so the
        /// tree redraws once. A failed load does not cancel the expansion.
        /// </summary>
        protected override void OnBeforeExpand( TreeViewCancelEventArgs e )
        {
            BeginUpdate();
            using ( Fault.ActionNone( FaultSeverity.Information ) )
                LoadNodeContent( e.Node, false );
            EndUpdate();
            base.OnBeforeExpand( e );
        }

        /// <summary>
        /// Switches the node to its open icons; OnAfterCollapse restores the closed keys that
        /// AddItem first set.
        /// </summary>
        protected override void OnAfterExpand( TreeViewEventArgs e )
        {
            TreeNode node = e.Node;
            ShellControlData conData = ( node.Tag as ShellControlData );
            if ( conData != null )
            {
                node.ImageKey = conData.GetIconKey( ShellItemIcons.Open );
                node.SelectedImageKey = conData.GetIconKey( ShellItemIcons.OpenSelected );
            }
            base.OnAfterExpand( e );
        }

        protected override void OnAfterCollapse( TreeViewEventArgs e )
        {
            TreeNode node = e.Node;
            ShellControlData conData = ( node.Tag as ShellControlData );
            if ( conData != null )
            {
                node.ImageKey = conData.GetIconKey( ShellItemIcons.Small );
                node.SelectedImageKey = conData.GetIconKey( ShellItemIcons.Selected );
            }
            base.OnAfterCollapse( e );
        }

        #endregion Azioni
    }
}
