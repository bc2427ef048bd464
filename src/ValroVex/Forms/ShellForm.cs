using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValroVex.OS;
using PathL10N = ValroVex.Forms.Localization.PathControl;

namespace ValroVex.Forms
{
	/// <summary>
	/// Finestra di selezione di un elemento della shell: albero da RootItem (la radice del file system se non indicata),
	/// casella del percorso (modificabile se non bloccata) e OK abilitato solo sugli elementi che ValidateItem accetta.
	/// </summary>
	internal sealed class ShellForm : Form
	{
		readonly ShellTreeControl m_tree = new ShellTreeControl { Dock = DockStyle.Fill };
		readonly TextBox m_path = new TextBox { Dock = DockStyle.Fill };
		readonly Button m_ok = new Button { DialogResult = DialogResult.OK, Enabled = false };
		readonly Button m_cancel = new Button { DialogResult = DialogResult.Cancel };
		ShellItem m_selected;

		public ShellForm(ShellControlParams scp)
		{
			ShellParams = new ShellControlParams(scp);
			ViewRootItem = true;
			Text = PathL10N.Title;
			m_ok.Text = PathL10N.Ok;
			m_cancel.Text = PathL10N.Cancel;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 460);
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AcceptButton = m_ok;
			CancelButton = m_cancel;

			var top = new TableLayoutPanel { Dock = DockStyle.Top, Height = 30, ColumnCount = 2, Padding = new Padding(4) };
			top.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			top.Controls.Add(new Label { Text = PathL10N.PathLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			top.Controls.Add(m_path, 1, 0);
			var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
			bottom.Controls.Add(m_cancel);
			bottom.Controls.Add(m_ok);
			Controls.Add(m_tree);
			Controls.Add(top);
			Controls.Add(bottom);

			m_tree.AfterSelect += delegate { SelectionChanged(m_tree.GetItemData()); };
		}

		public ShellControlParams ShellParams { get; private set; }
		public ShellItem RootItem { get; set; }
		public bool ViewRootItem { get; set; }
		public bool LockPathBox { get; set; }
		public ShellFormValidateHandler ValidateItem { get; set; }

		public ShellItem SelectedItem
		{
			get { return m_selected; }
			set { m_selected = value; if (IsHandleCreated && value != null) m_tree.SelectItem(value, true); }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_path.ReadOnly = LockPathBox;
			ShellItem root = RootItem ?? new ShellItem(Path.GetPathRoot(Environment.CurrentDirectory));
			if (ViewRootItem) { TreeNode node = m_tree.AddItem(root, ShellParams); if (node != null) node.Expand(); }
			else m_tree.AddContent(root, ShellParams);
			if (m_selected == null || !m_tree.SelectItem(m_selected, true)) SelectionChanged(null);
		}

		void SelectionChanged(ShellControlData scd)
		{
			m_selected = (scd != null) ? scd.Item : null;
			m_path.Text = ((PathItem)m_selected).String;
			m_ok.Enabled = scd != null && (ValidateItem == null || ValidateItem(scd));
		}

		/// <summary>Invio nella casella del percorso: seleziona nell'albero il percorso scritto.</summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData != Keys.Enter || !m_path.Focused || LockPathBox) return base.ProcessDialogKey(keyData);
			if (!m_tree.SelectItem(new ShellItem(m_path.Text.Trim()), true)) System.Media.SystemSounds.Beep.Play();
			return true;
		}
	}
}
