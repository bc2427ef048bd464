using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValroVex;
using ValroVex.EDM;
using ValroVex.Forms;
using ValroVex.OS;
using Xunit;

namespace DocPortalExt.Tests
{
    public class FormsTests : IDisposable
    {
        private readonly PathItem m_dir = Path.Combine(Path.GetTempPath(), "vvforms_" + Guid.NewGuid().ToString("N"));

        public FormsTests() { Assert.True(m_dir.CreateDirectory()); }

        public void Dispose() { m_dir.DeleteTree(true); }

        /// <summary>The archive list as DbElenco.ToXmlSection writes it: areas as sections (id, "@Area"), archives as keys.</summary>
        private ConfigXml Elenco()
        {
            var xml = new ConfigXml(m_dir.Append("elenco.xml"));
            var amm = xml.Section("1");
            amm.SetValue(Aree.DescriptionKey, "Amministrazione");
            var forn = amm.Section("2");
            forn.SetValue(Aree.DescriptionKey, "Fornitori");
            forn.SetValue("ARC00001", "Fatture fornitori");
            xml.Section("4").SetValue(Aree.DescriptionKey, "Vuota");
            return xml;
        }

        [Fact]
        public void DbElencoTreeDataAreasAndArchivi()
        {
            var xml = Elenco();
            var amm = new DbElencoTreeData(xml.Section("1"));
            Assert.True(amm.IsArea && !amm.IsArchivio && amm.HasContent);
            Assert.Equal("Amministrazione", amm.Description);
            Assert.False(new DbElencoTreeData(xml.Section("4")).HasContent);
            Assert.Equal(DbElencoTreeResult.Match, amm.CheckNodeName(" 1 "));
            Assert.Equal(DbElencoTreeResult.IsContained, amm.CheckNodeName("2"));
            Assert.Equal(DbElencoTreeResult.IsContained, amm.CheckNodeName("ARC00001"));
            Assert.Equal(DbElencoTreeResult.Unknown, amm.CheckNodeName("ARC00002"));

            var arc = new DbElencoTreeData("ARC00001", "Fatture fornitori");
            Assert.True(arc.IsArchivio && !arc.IsArea && !arc.HasContent);
            Assert.Equal(DbElencoTreeResult.Match, arc.CheckNodeName("arc00001"));
            Assert.Equal("ARC00002", new DbElencoTreeData("ARC00002", " ").Description);
            // the description key and a missing node are no nodes
            Assert.False(new DbElencoTreeData(Aree.DescriptionKey, "Amministrazione").IsValid);
            Assert.False(new DbElencoTreeData().IsValid);
            Assert.Equal(DbElencoTreeResult.Unknown, new DbElencoTreeData().CheckNodeName("1"));

            // small icons chosen in the designer are written into the form's code
            Screen.Ensure();
            using (var tree = new DbElencoTreeControl { LargeIcons = false })
                Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(tree)["LargeIcons"].ShouldSerializeValue(tree));

            using (var config = new EDMConfig())
            {
                Assert.False(amm.IsAreaExpanded(config));
                amm.SetAreaExpanded(config, true);
                Assert.True(new DbElencoTreeData(xml.Section("1")).IsAreaExpanded(config));
                Assert.False(new DbElencoTreeData(xml.Section("2")).IsAreaExpanded(config));
                arc.SetAreaExpanded(config, true);
                Assert.False(arc.IsAreaExpanded(config));
                amm.SetAreaExpanded(config, false);
                Assert.False(amm.IsAreaExpanded(config));
            }
        }

        [Fact]
        public void ShellControlDataSortingAndChecks()
        {
            m_dir.Append("b").CreateDirectory();
            File.WriteAllText(m_dir.Append("A.txt"), "a");
            File.WriteAllText(m_dir.Append("c.pdf"), "c");
            var scp = new ShellControlParams(null);
            scp.Hidden.Add(new ShellItem(m_dir.Append("c.pdf")));
            Func<string, ShellControlData> data = _n => new ShellControlData(new ShellItem(m_dir.Append(_n)), scp);
            ShellControlData a = data("A.txt"), b = data("b"), c = data("c.pdf");

            // folders first, then by name ignoring case
            Assert.True(ShellControlData.Compare(b, a, "b", "A.txt") < 0);
            Assert.True(ShellControlData.Compare(a, c, "A.txt", "c.pdf") < 0);
            Assert.True(ShellControlData.Compare(c, a, "c.pdf", "a.txt") > 0);
            Assert.Equal("text/plain", a.Info.TypeName);
            Assert.Equal("text-plain", a.GetIconKey(ShellItemIcons.Small));
            Assert.Equal("folder-open", b.GetIconKey(ShellItemIcons.OpenSelected));
            Assert.True(ShellControlData.LargeImageList.Images.ContainsKey("folder-open"));

            // hidden items and items a handler cancels are left out
            Assert.False(c.Check(null));
            Assert.True(a.Check(null));
            EventHandler<ShellControlCheckEventArgs> noText = (s, e) => e.Cancel = e.Data.Info.TypeName.StartsWith("text/");
            Assert.False(a.Check(noText));
            Assert.True(b.Check(noText));
        }

        private static RowsetControl Grid(int rows)
        {
            Screen.Ensure();
            var t = new DataTable();
            t.Columns.Add("ID", typeof(int));
            t.Columns.Add("NOME", typeof(string));
            for (int i = 0; i < rows; i++) t.Rows.Add(i, "riga " + i);
            var grid = new RowsetControl { BindingContext = new BindingContext(), Size = new Size(300, 200), AllowUserToAddRows = false };
            grid.DataSource = t;
            return grid;
        }

        [Fact]
        public void RowsetControlMarking()
        {
            using (var grid = Grid(5))
            {
                Assert.True(grid.HasRowset);
                Assert.Equal(2, grid.RowIndexOf(grid.GetDataRow(2)));
                grid.Mark(0);
                Assert.Empty(grid.MarkedDataRows);   // marking disabled

                int changes = 0;
                grid.MarkedRowsChanged += delegate { changes++; };
                grid.Marking = RowsetMarking.Multiple;
                grid.Mark(1);
                grid.MarkTo(3);                       // from the last marked row on
                Assert.Equal(new[] { 1, 2, 3 }, grid.MarkedDataRows.Select(_r => (int)_r["ID"]));
                Assert.True(grid.Rows[2].IsMarked());
                grid.MarkAll();
                Assert.Equal(5, grid.MarkedDataRows.Count);
                grid.MarkAll(false);
                Assert.Empty(grid.MarkedDataRows);
                Assert.Equal(4, changes);

                grid.Marking = RowsetMarking.Single;
                grid.Mark(1);
                grid.Mark(grid.GetDataRow(4));
                Assert.Equal(4, (int)Assert.Single(grid.MarkedDataRows)["ID"]);

                grid.MultiSelect = true;              // multiple selection switches marking off
                Assert.Equal(RowsetMarking.Disabled, grid.Marking);
            }
        }

        [Fact]
        public void RowsetControlColumnImages()
        {
            foreach (var image in new[] { PNGx12.outlook_downloaded, PNGx12.outlook_importance, PNGx12.outlook_icon, PNGx12.outlook_attachment, PNGx12.outlook_statusflag })
                Assert.Equal(new Size(12, 12), image.Size);
            Assert.Equal(new Size(16, 16), PNGx16.folder_cabinet_dark.Size);
            Assert.Equal(new Size(24, 24), PNGx24.folder_cabinet_dark.Size);

            using (var grid = Grid(2))
            using (var red = new Bitmap(6, 6))
            using (var shot = new Bitmap(grid.Width, grid.Height))
            {
                using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
                int asked = 0;
                grid.ColumnImage += (s, e) => { asked++; if (e.ColumnIndex == 1) e.Custom = red; };
                grid.DrawToBitmap(shot, new Rectangle(Point.Empty, grid.Size));
                Assert.True(asked >= 2);
                Rectangle h = grid.GetCellDisplayRectangle(1, -1, false);
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(h.X + h.Width / 2, h.Y + h.Height / 2).ToArgb());
                h = grid.GetCellDisplayRectangle(0, -1, false);
                Assert.NotEqual(Color.Red.ToArgb(), shot.GetPixel(h.X + h.Width / 2, h.Y + h.Height / 2).ToArgb());
            }
        }
    }

    /// <summary>Windows Forms under Mono needs an X display: a private Xvfb when none is set.</summary>
    internal static class Screen
    {
        private static Process s_xvfb;

        public static void Ensure()
        {
            lock (typeof(Screen))
            {
                if (s_xvfb != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
                s_xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 800x600x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                Environment.SetEnvironmentVariable("DISPLAY", ":" + s_xvfb.StandardOutput.ReadLine().Trim());
                AppDomain.CurrentDomain.ProcessExit += delegate { try { s_xvfb.Kill(); } catch { } };
            }
        }
    }
}
