/*
 * Shows areas and archives read from a ConfigXmlSection as a WinForms tree with keyed icons.
 * AddContent clears the tree, stores the config and whether expansion state is tracked, then adds
 * the top-level nodes. A node with content gets a placeholder child so it can be expanded, and its
 * real children are loaded lazily by LoadNodeContent when it is about to expand. Expand and
 * collapse events swap the open and closed icons and, when tracking is on, write the expanded flag
 * back through the stored config, which AddNode reads to reopen nodes. SelectArea and
 * SelectArchivio search the tree by name, loading branches on the way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

using ValroVex.OS;
using ValroVex.EDM;


#pragma warning disable 1591 // XML commenti mancanti


namespace ValroVex.Forms
{
	[ToolboxBitmap(typeof(TreeView))]
	class DbElencoTreeControl : TreeView
	{
		#region Comparer

		/// <summary>
		/// Nodes without DbElencoTreeData sort first, because false.CompareTo(true) is negative.
		/// Valid nodes are ordered area, then archive, then other, and then by description,
		/// ignoring case. For example, an area named "Zeta" sorts before an archive named "Alfa".
		/// </summary>
		sealed class ElencoSorter : IComparer
		{
			public int Compare(object x, object y)
			{
				TreeNode tx = x as TreeNode;
				TreeNode ty = y as TreeNode;

				DbElencoTreeData etdx = tx.Tag as DbElencoTreeData;
				DbElencoTreeData etdy = ty.Tag as DbElencoTreeData;

				bool validx = (etdx != null);
				bool validy = (etdy != null);
				int ret = validx.CompareTo(validy);

				// The else belongs to the inner if (validx), so comparing by Text happens only
				// when neither node carries data.
				if (ret == 0) if (validx)
					{
						int canonicalx = etdx.IsArea ? 0 : etdx.IsArchivio ? 1 : 2;
						int canonicaly = etdy.IsArea ? 0 : etdy.IsArchivio ? 1 : 2;
						ret = canonicalx.CompareTo(canonicaly);

						if (ret == 0)
							ret = string.Compare(etdx.Description, etdy.Description, StringComparison.OrdinalIgnoreCase);
					}
					else ret = string.Compare(tx.Text, ty.Text, StringComparison.OrdinalIgnoreCase);
				return ret;
			}
		}

		#endregion

		#region Dati

		/// <summary>
		/// Image keys in m_il; s_hasContent names the placeholder child that LoadNodeContent
		/// removes before loading the real children.
		/// </summary>
		const string s_otherKey = "Altro";
		const string s_area0Key = "AreaChiusa";
		const string s_area1Key = "AreaAperta";
		const string s_archivioKey = "Archivio";
		const string s_hasContent = "@Enumerable";

		bool m_disposed;

		/// <summary>
		/// Optional custom images; when one is null, SetIcons falls back to the built-in 24- or
		/// 16-pixel resource for that key.
		/// </summary>
		Image m_other;
		Image m_area0;
		Image m_area1;
		Image m_archivio;

		ImageList m_il;
		readonly ElencoSorter m_sorter = new ElencoSorter();
		bool m_large = true;

		/// <summary>
		/// Set by AddContent and reset by ClearContent; m_state tells whether expansion state is
		/// read from and written to m_config.
		/// </summary>
		EDMConfig m_config;
		bool m_state;

		#endregion

		#region Construction / destruction

		public DbElencoTreeControl()
		{
			// Sorting starts off, and SmartSort turns it on.
			TreeViewNodeSorter = null;
			Sorted = false;
			SetIcons();

			FullRowSelect = true;
			ShowLines = false;
			ShowRootLines = false;
			ShowPlusMinus = false;
			HideSelection = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				// The image list is detached from the control before it is disposed; m_disposed
				// makes this run once and turns the public methods into no-ops afterwards.
				ImageList = null;
				Any.DisposeAndNull(ref m_il);

				m_disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		[Category("Behavior")]
		[Description("Flag per l'ordinamento automatizzato")]
		[DefaultValue(false)]
		public bool SmartSort
		{
			// True only while the control's sorter is this instance's comparer; the setter changes
			// the sorter and Sorted together.
			get { return object.Equals(TreeViewNodeSorter, m_sorter); }
			set
			{
				if (value != SmartSort)
				{
					TreeViewNodeSorter = value ? m_sorter : null;
					Sorted = value;
				}
			}
		}

		/// <summary>
		/// Rebuilds the same ImageList from scratch whenever size or an image changes, so all four
		/// keys stay present. Indent and row height follow the icon size: 24-pixel icons give an
		/// indent of 27 and rows 24 pixels high.
		/// </summary>
		void SetIcons()
		{
			if (m_il == null)
			{
				m_il = new ImageList();
				m_il.ColorDepth = ColorDepth.Depth32Bit;
			}

			m_il.Images.Clear();

			int size = m_large ? 24 : 16;
			m_il.ImageSize = new Size(size, size);

			m_il.Images.Add(s_otherKey, m_other ?? (m_large ? PNGx24.navigate_cross_red : PNGx16.navigate_cross_red));
			m_il.Images.Add(s_area0Key, m_area0 ?? (m_large ? PNGx24.cursor_tree_closed : PNGx16.cursor_tree_closed));
			m_il.Images.Add(s_area1Key, m_area1 ?? (m_large ? PNGx24.cursor_tree_open : PNGx16.cursor_tree_open));
			m_il.Images.Add(s_archivioKey, m_archivio ?? (m_large ? PNGx24.folder_cabinet_dark : PNGx16.folder_cabinet_dark));

			ImageList = m_il;
			Indent = size + 3;
			ItemHeight = size;
		}

		[Category("Appearance")]
		[Description("Flag icone grandi")]
		[DefaultValue(true)]
		public bool LargeIcons
		{
			get { return m_large; }
			set { m_large = value; SetIcons(); }
		}

		[Category("Appearance")]
		[Description("Immagine del nodo sconosciuto")]
		[DefaultValue(null)]
		public Image AltroImage
		{
			get { return m_other; }
			set { m_other = value; SetIcons(); }
		}

		[Category("Appearance")]
		[Description("Immagine dell'area chiusa")]
		[DefaultValue(null)]
		public Image AreaChiusaImage
		{
			get { return m_area0; }
			set { m_area0 = value; SetIcons(); }
		}

		[Category("Appearance")]
		[Description("Immagine dell'area aperta")]
		[DefaultValue(null)]
		public Image AreaApertaImage
		{
			get { return m_area1; }
			set { m_area1 = value; SetIcons(); }
		}

		[Category("Appearance")]
		[Description("Immagine dell'archivio")]
		[DefaultValue(null)]
		public Image ArchivioImage
		{
			get { return m_archivio; }
			set { m_archivio = value; SetIcons(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only areas have an open variant; archives and other nodes keep one key in both states.
		/// </summary>
		string GetIconKey(DbElencoTreeData etd, bool open = false)
		{
			if (etd.IsArea)
				return open ? s_area1Key : s_area0Key;

			else
				return etd.IsArchivio ? s_archivioKey : s_otherKey;
		}

		/// <summary>
		/// Invalid data adds no node. A node is expanded only after it has been added to the tree,
		/// and only when tracking is on and the config records it as expanded. Expanding it fires
		/// OnBeforeExpand, which loads its children.
		/// </summary>
		void AddNode(DbElencoTreeData etd, TreeNode parent = null)
		{
			if (etd.IsValid)
			{
				TreeNode node = new TreeNode();
				node.Text = etd.Description;
				node.ImageKey = GetIconKey(etd);
				node.SelectedImageKey = node.ImageKey;
				node.Tag = etd;

				if (etd.HasContent)
					node.Nodes.Add(s_hasContent, "");

				(parent == null ? Nodes : parent.Nodes).Add(node);

				if (m_state && etd.IsAreaExpanded(m_config))
					node.Expand();
			}
		}

		/// <summary>
		/// Child sections become nodes first, then plain key/value entries; a null section adds
		/// nothing.
		/// </summary>
		void AddNodes(ConfigXmlSection section, TreeNode parent = null)
		{
			if (section != null)
				using (new WaitCursor(this))
				{
					string[] names = section.GetSectionNames();
					for (int i = 0; i < names.Length; ++i)
						AddNode(new DbElencoTreeData(section.Section(names[i])), parent);

					names = section.GetKeys();
					for (int i = 0; i < names.Length; ++i)
						AddNode(new DbElencoTreeData(names[i], (string)section.GetValue(names[i])), parent);
				}
		}

		/// <summary>
		/// Never returns null: when no node is given it uses the selection, and it returns an empty
		/// DbElencoTreeData when there is no node, the Tag holds another type, the control is
		/// disposed or an exception occurs.
		/// </summary>
		public DbElencoTreeData GetNodeData(TreeNode node = null)
		{
			DbElencoTreeData etd = null;

			if (!m_disposed)
				try
				{
					if (node == null) node = SelectedNode;
					if (node != null) etd = node.Tag as DbElencoTreeData;
				}
				catch { }

			return etd ?? new DbElencoTreeData();
		}

		/// <summary>
		/// Children are loaded only when none remain after the placeholder is removed, so repeated
		/// expands add no duplicates; any failure is swallowed.
		/// </summary>
		void LoadNodeContent(TreeNode node)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					TreeNodeCollection nodes = node.Nodes;
					if (nodes.ContainsKey(s_hasContent)) nodes.RemoveByKey(s_hasContent);
					if (nodes.Count == 0) AddNodes(GetNodeData(node).XmlArea, node);
				}
			}
			catch { }
		}

		/// <summary>
		/// Depth-first search that returns the first Match. On IsContained it loads that node's
		/// children and recurses; if nothing is found there, the search goes on with the next
		/// sibling.
		/// </summary>
		TreeNode SearchInNodes(string name, TreeNodeCollection nodes)
		{
			TreeNode ret = null;

			for (int i = 0; i < nodes.Count; ++i)
			{
				TreeNode node = nodes[i];

				switch (GetNodeData(node).CheckNodeName(name))
				{
					case DbElencoTreeResult.Match:
						ret = node;
						break;

					case DbElencoTreeResult.IsContained:
						LoadNodeContent(node);
						ret = SearchInNodes(name, node.Nodes);
						break;
				}

				if (ret != null) break;
			}

			return ret;
		}

		void SelectNode(string name)
		{
			if (!m_disposed)
				try
				{
					using (new WaitCursor(this))
					{
						TreeNode node = SearchInNodes(name, Nodes);
						if (node != null) SelectedNode = node;
					}
				}
				catch { }
		}

		public void SelectArea(int id)
		{
			// Areas are looked up by their id converted to a string through Any, and archives by
			// serial, both through CheckNodeName.
			SelectNode((string)new Any(id));
		}

		public void SelectArchivio(string seriale)
		{
			SelectNode(seriale);
		}

		/// <summary>
		/// Returns false when the control is disposed or loading fails; on failure the tree is
		/// cleared and the error goes to Fault.Catch. Old content is cleared before the config
		/// check, so it is gone even when that check throws.
		/// </summary>
		public bool AddContent(EDMConfig config, ConfigXmlSection section, DbElencoTreeStateUsage state = DbElencoTreeStateUsage.No)
		{
			bool ret = !m_disposed;

			if (ret)
				try
				{
					using (Fault.ActionThrow())
					{
						ClearContent();
						config.NotExistsException();

						m_config = config;
						// Assigned before AddNodes because AddNode reads both to decide whether to
						// expand nodes.
						m_state = state == DbElencoTreeStateUsage.Yes;
						AddNodes(Aree.SkipFirstArea(section), null);
						// When there is only one top-level node, it is opened at once.
						if (Nodes.Count == 1) Nodes[0].Expand();
					}
				}
				catch (Exception e)
				{
					ret = false;
					ClearContent();
					Fault.Catch(e);
				}

			return ret;
		}

		public void ClearContent()
		{
			if (!m_disposed)
			{
				Nodes.Clear();
				m_config = null;
				m_state = false;
			}
		}

		#endregion

		#region eventi

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			TreeNode node = e.Node;
			// A left click toggles an area, since plus/minus glyphs are hidden by the constructor.
			if (e.Button == MouseButtons.Left && GetNodeData(node).IsArea)
				if (node.IsExpanded) node.Collapse();
				else node.Expand();

			base.OnNodeMouseClick(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			// Suspends redrawing while the children are added, so the tree is repainted once
			// rather than once per node.
			BeginUpdate();
			LoadNodeContent(e.Node);
			EndUpdate();

			base.OnBeforeExpand(e);
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			DbElencoTreeData etd = GetNodeData(node);
			if (etd.IsValid)
			{
				node.ImageKey = GetIconKey(etd, true);
				node.SelectedImageKey = node.ImageKey;
				// Records the open state only while tracking is on; OnAfterCollapse mirrors this
				// with false.
				if (m_state) etd.SetAreaExpanded(m_config, true);
			}

			base.OnAfterExpand(e);
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			DbElencoTreeData etd = GetNodeData(node);
			if (etd.IsValid)
			{
				node.ImageKey = GetIconKey(etd);
				node.SelectedImageKey = node.ImageKey;
				if (m_state) etd.SetAreaExpanded(m_config, false);
			}

			base.OnAfterCollapse(e);
		}

		#endregion
	}
}
