using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValroVex;
using ValroVex.EDM;
using ValroVex.Forms;
using ValroVex.OS;

namespace FormsDemo
{
	/// <summary>
	/// The ValroVex.Forms controls on the demo installation: the archives of the demo database (DbElencoTreeControl),
	/// the rows of the selected archive (RowsetControl, multiple marking), the demo documents folder (ShellTreeControl,
	/// ShellListControl), the demo TIFF (PictureControl) and the folder dialog of FormPath (PathDirectoryDialog).
	/// Usage: FormsDemo.exe demo-dir [shared-path] [--dialog]  (without a shared path the EDM controls stay empty).
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 1) { Console.Error.WriteLine("Usage: FormsDemo.exe <demo-dir> [<shared-path>] [--dialog]"); return 2; }
			Application.EnableVisualStyles();
			string demo = Path.GetFullPath(args[0]);
			string shared = (args.Length > 1 && !args[1].StartsWith("--")) ? args[1] : null;
			bool dialog = Array.IndexOf(args, "--dialog") >= 0;
			using (EDMConfig config = Open(shared))
				Application.Run(new DemoForm(demo, config, dialog));
			return 0;
		}

		/// <summary>The demo database from its shared path, signed in as the demo administrator.</summary>
		static EDMConfig Open(string shared)
		{
			if (shared == null) return null;
			AppCore.SetMainAssembly(typeof(EDMConfig).Assembly);
			EDMCore.BaseApp = EDMBaseApp.Archivia;
			var config = new EDMConfig();
			if (config.Init(shared) && config.Login("ADMIN", "ADMIN", false)) return config;
			Console.Error.WriteLine("Demo database not available at {0}", shared);
			config.Dispose();
			return null;
		}
	}

	sealed class DemoForm : Form
	{
		readonly EDMConfig m_config;
		readonly string m_demo;
		readonly DbElencoTreeControl m_archivi = new DbElencoTreeControl { Dock = DockStyle.Fill, SmartSort = true };
		readonly RowsetControl m_rows = new RowsetControl { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
		readonly ShellTreeControl m_tree = new ShellTreeControl { Dock = DockStyle.Fill };
		readonly ShellListControl m_list = new ShellListControl { Dock = DockStyle.Fill, View = View.Details };
		readonly PictureControl m_picture = new PictureControl { Dock = DockStyle.Fill };
		readonly Label m_path = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
		Archivio m_archivio;

		public DemoForm(string demo, EDMConfig config, bool dialog)
		{
			m_demo = demo;
			m_config = config;
			Text = "ValroVex.Forms - " + (config != null ? config.Descrizione : "senza database");
			ClientSize = new Size(1260, 860);
			StartPosition = FormStartPosition.Manual;
			Location = new Point(0, 0);

			var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3 };
			grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
			grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35));
			grid.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
			grid.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
			grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
			grid.Controls.Add(Box("DbElencoTreeControl", m_archivi), 0, 0);
			grid.Controls.Add(Box("RowsetControl", m_rows), 1, 0);
			grid.SetColumnSpan(grid.GetControlFromPosition(1, 0), 2);
			grid.Controls.Add(Box("ShellTreeControl", m_tree), 0, 1);
			grid.Controls.Add(Box("ShellListControl", m_list), 1, 1);
			grid.Controls.Add(Box("PictureControl", m_picture), 2, 1);
			var browse = new Button { Text = "Cartella...", Dock = DockStyle.Left };
			browse.Click += delegate { Browse(); };
			grid.Controls.Add(browse, 0, 2);
			grid.Controls.Add(m_path, 1, 2);
			grid.SetColumnSpan(m_path, 2);
			Controls.Add(grid);

			m_archivi.AfterSelect += delegate { ShowArchivio(m_archivi.GetNodeData()); };
			m_tree.AfterSelect += delegate { ShowFolder(m_tree.GetItem()); };
			m_list.Columns.Add("Tipo", 110);
			m_list.Columns.Add("Dimensione", 80, HorizontalAlignment.Right);
			m_list.Columns.Add("Modificato", 120);
			m_rows.Marking = RowsetMarking.Multiple;
			if (dialog) Shown += delegate { BeginInvoke((Action)Browse); };
		}

		static Control Box(string title, Control control)
		{
			var box = new GroupBox { Text = title, Dock = DockStyle.Fill };
			box.Controls.Add(control);
			return box;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			PathItem docs = Path.Combine(m_demo, "docs");
			var scp = new ShellControlParams(null);
			TreeNode root = m_tree.AddItem(new ShellItem(docs), scp);
			m_tree.SelectItem(new ShellItem(docs.Append("ARC00001").Append("00000000")), true);
			if (root != null) root.Expand();

			m_picture.Image = Image.FromFile(docs.Append("ARC00001").Append("00000000").Append("00000003.tif"));
			m_picture.Zoom(PictureZoom.Fit);

			if (m_config != null && m_archivi.AddContent(m_config, DbElenco.GetArchiviXml(m_config), DbElencoTreeStateUsage.Yes))
				m_archivi.SelectArchivio("ARC00001");
		}

		void ShowFolder(ShellItem folder)
		{
			m_list.Items.Clear();
			m_list.AddContent(folder, new ShellControlParams(null) { EnumFlags = ShellItemEnums.Folders | ShellItemEnums.NonFolders });
		}

		void ShowArchivio(DbElencoTreeData etd)
		{
			if (!etd.IsArchivio) return;
			m_rows.DataSource = null;
			Any.DisposeAndNull(ref m_archivio);
			m_archivio = new Archivio(etd.Name, m_config);
			if (!m_archivio.Open()) { m_path.Text = "Archivio " + etd.Name + " non aperto"; return; }
			m_rows.DataSource = m_archivio.Table;
			if (m_rows.Rows.Count > 1) m_rows.Mark(new[] { m_rows.GetDataRow(0), m_rows.GetDataRow(1) });
		}

		void Browse()
		{
			var dialog = new PathDirectoryDialog(Path.Combine(m_demo, "docs", "ARC00001", "00000000"), null, "00000003.tif") { RootItem = new ShellItem(m_demo) };
			if (dialog.ShowDialog() == DialogResult.OK) m_path.Text = dialog.Path.String;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_rows.DataSource = null;
			Any.DisposeAndNull(ref m_archivio);
			base.OnFormClosed(e);
		}
	}
}
