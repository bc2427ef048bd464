using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DocPortalExt.UI;
using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using ValroVex.Web;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>The tool windows of the portal frame on the demo installation, with a signed-in session.</summary>
  [Collection("Demo")]
  public class WindowsTests
  {
    readonly EdmFixture m_fx;

    public WindowsTests(EdmFixture fx) { m_fx = fx; }

    static void SetField(object target, string name, object value) =>
      target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static void Invoke(object target, string name, params object[] args) =>
      target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    static StoreReadDataEventArgs Read(int page, int limit, string sort = null, string filter = null, params string[] parameters)
    {
      var p = new Dictionary<string, object> { ["page"] = page.ToString(), ["limit"] = limit.ToString(), ["start"] = ((page - 1) * limit).ToString(), ["sort"] = sort, ["filter"] = filter };
      var extra = new ParameterCollection();
      for (int i = 0; i + 1 < parameters.Length; i += 2) extra.Add(parameters[i], parameters[i + 1]);
      return (StoreReadDataEventArgs)typeof(StoreReadDataEventArgs).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0]
        .Invoke(new object[] { new StoreRequestParameters(p), extra });
    }

    static DirectEventArgs Event(params string[] parameters)
    {
      var extra = new ParameterCollection();
      for (int i = 0; i + 1 < parameters.Length; i += 2) extra.Add(parameters[i], parameters[i + 1]);
      return new DirectEventArgs(extra);
    }

    [Fact]
    public void DossiersGridReadsDossiersFoldersAndDocuments()
    {
      EDMCore.Config = m_fx.Login("ADMIN", "ADMIN");
      var grid = new DossiersGrid();
      var store = new Store();
      SetField(grid, "storeFascioli", store);
      SetField(grid, "gridFascicoli", new MMGrid());
      SetField(grid, "pnlFilterDossier", new SchedaFormPanel());

      var e = Read(1, 10, null, null, "DossierKind", "dossiers");
      Invoke(grid, "OnGridReadData", store, e);
      Assert.Equal(1, e.Total);
      Assert.Equal("DOS00001", ((DataTable)store.Data).Rows[0]["SYS_SERIALE"]);

      e = Read(1, 2, "[{\"property\":\"SYS_DESCR\",\"direction\":\"ASC\"}]", null, "DossierKind", "folders", "DossierSerial", "DOS00001");
      Invoke(grid, "OnGridReadData", store, e);
      Assert.Equal(3, e.Total);
      var folders = ((DataTable)store.Data).Rows.Cast<DataRow>().Select(r => (string)r["SYS_DESCR"]).ToList();
      Assert.Equal(new[] { "Alfa Forniture S.r.l. 2024", "Beta Servizi S.n.c. 2025" }, folders);

      e = Read(1, 10, null, null, "DossierKind", "documents", "DossierSerial", "DOS00001", "SysRecordFolder", "1");
      Invoke(grid, "OnGridReadData", store, e);
      Assert.Equal(3, e.Total);
      var docs = ((DataTable)store.Data).Rows.Cast<DataRow>().Select(r => r["SYS_SERIALE"] + "/" + r["SYS_RECORD"]).OrderBy(s => s).ToList();
      Assert.Equal(new[] { "ARC00001/1", "ARC00001/4", "ARC00002/1" }, docs);

      e = Read(1, 10, null, "[{\"property\":\"ARCHIVIO\",\"value\":\"Documenti generali\"}]", "DossierKind", "documents", "DossierSerial", "DOS00001", "SysRecordFolder", "1");
      Invoke(grid, "OnGridReadData", store, e);
      Assert.Equal("ARC00002", ((DataTable)store.Data).Rows.Cast<DataRow>().Single()["SYS_SERIALE"]);
      Assert.Equal(1, e.Total);
    }

    [Fact]
    public void LogViewerGridPagesFiltersAndSorts()
    {
      EDMCore.Config = m_fx.Login("ADMIN", "ADMIN");
      var log = new LogViewerGrid();
      var store = new Store();
      SetField(log, "storeLog", store);
      Func<StoreReadDataEventArgs, List<DataRow>> read = e => { Invoke(log, "OnStoreLogReadData", store, e); return ((DataTable)store.Data).Rows.Cast<DataRow>().ToList(); };

      var all = Read(1, 100);
      var rows = read(all);
      Assert.True(all.Total >= 5);
      Assert.Equal(rows.Select(r => Convert.ToInt32(r["ID_LOG"])).OrderByDescending(i => i), rows.Select(r => Convert.ToInt32(r["ID_LOG"])));

      var first = read(Read(1, 2));
      var second = read(Read(2, 2));
      Assert.Equal(2, first.Count);
      Assert.Equal(2, second.Count);
      Assert.Empty(first.Select(r => r["ID_LOG"]).Intersect(second.Select(r => r["ID_LOG"])));

      var filter = Read(1, 10, null, "[{\"property\":\"UTENTE\",\"value\":\"DEMO\"},{\"property\":\"DESCRIZIONE\",\"value\":\"Accesso fallito\"}]");
      rows = read(filter);
      Assert.Equal(1, filter.Total);
      Assert.Equal("DEMO", rows.Single()["UTENTE"]);

      rows = read(Read(1, 100, "[{\"property\":\"UTENTE\",\"direction\":\"DESC\"}]"));
      var users = rows.Select(r => (string)r["UTENTE"]).ToList();
      Assert.Equal(users.OrderByDescending(u => u, StringComparer.OrdinalIgnoreCase), users);
    }

    [Fact]
    public void ThemeChoiceMakesItsCss()
    {
      string template = Path.Combine(Layout.Program.FindDemo(), "..", "src", "DocPortalExt", "Content", "ThemeTemplate", "theme.css");
      string target = Path.Combine(m_fx.Root, "theme-green.css");
      var theme = new Theme("green_blue_orange");
      Assert.True(WGlobal.CreateThemedCSS(template, theme, target));
      string css = File.ReadAllText(target);
      Assert.DoesNotContain("/*theme.", css);
      Assert.Contains("body .mm-header, body .mm-header.x-panel-body, body .mm-login-header, body .mm-login-header.x-panel-body { background: #2E7D32; }", css);
      Assert.Contains(theme.Interface.BaseColor.WebFormat(), css);
      Assert.Contains(theme.Selection.Selected.WebFormat(), css);
    }

    [Fact]
    public void PersonalSettingsAreSavedAndReadBack()
    {
      EDMCore.Config = m_fx.Login("DEMO", "demo");
      Invoke(new UserSettingsGrid(), "OnConfirmClick", null, Event("Language", "en", "ViewPosition", "TwoPanels"));
      Invoke(new ThemePanel(), "OnConfirmThemeClick", null, Event("BaseName", "red", "InterfaceName", "green", "SelectionName", "blue"));
      Invoke(new FontGrid(), "OnGridFontSelectionChange", null, Event("FontSize", "19"));
      new PublicWebMethods().SaveUserView("LeftCommandsMaximized");

      EDMCore.Config = m_fx.Login("DEMO", "demo");
      Assert.Equal("en", AppCore.UICulture.TwoLetterISOLanguageName);
      Assert.Equal("red_green_blue", ThemeManager.Theme.FullName);
      using (EDMSettings settings = EDMCore.Config.Settings)
      {
        Assert.Equal(EDMHorizontalLayout.TwoPanels, settings.Utente.General.HorizontalLayout);
        Assert.Equal(19, settings.Utente.General.FontSize);
        Assert.Equal(EDMVerticalLayout.LeftCommandsMaximized, settings.Utente.General.VerticalLayout);
      }
      Invoke(new UserSettingsGrid(), "OnConfirmClick", null, Event("Language", "it", "ViewPosition", "ThreePanels"));
      EDMCore.Config = m_fx.Login("DEMO", "demo");
      Assert.Equal("it", AppCore.UICulture.TwoLetterISOLanguageName);
      using (EDMSettings settings = EDMCore.Config.Settings)
        Assert.Equal(EDMHorizontalLayout.ThreePanels, settings.Utente.General.HorizontalLayout);
    }
  }
}
