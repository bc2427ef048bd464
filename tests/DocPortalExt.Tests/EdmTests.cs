using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Security;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>The SQL Server stand-in on a free port with a temporary data folder, and the demo installation laid out on it.</summary>
  public sealed class EdmFixture : IDisposable
  {
    readonly Process m_server;
    public readonly string Root = Path.Combine(Path.GetTempPath(), "edmtests-" + Guid.NewGuid().ToString("N"));
    public readonly PathItem Shared;

    public EdmFixture()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      string exe = Path.Combine(Path.GetDirectoryName(typeof(EdmFixture).Assembly.Location), "SqlServer.exe");
      m_server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"", exe, port, Path.Combine(Root, "sqldata"))) { UseShellExecute = false });
      PathItem settings = Path.Combine(Root, "core.xml");
      try
      {
        for (int i = 0; i < 100; i++)
          try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { System.Threading.Thread.Sleep(100); }
        Shared = Layout.Program.Run(Layout.Program.FindDemo(), Root, port, settings);
      }
      catch
      {
        Dispose();
        throw;
      }
      EDMCore.SettingsKind = EDMSettingsKind.Xml;
      EDMCore.SettingsFile = settings;
      EDMCore.BaseApp = EDMBaseApp.Archivia;
    }

    /// <summary>The demo database opened with a signed-in user (behind the activation check, as Global.SetEDMConfig does).</summary>
    public EDMConfig Login(string user = "DEMO", string password = "demo")
    {
      var config = new EDMConfig();
      Assert.True(config.Init(Shared));
      Assert.True(config.Login(user, password, true));
      return config;
    }

    public void Dispose()
    {
      try { m_server.Kill(); m_server.WaitForExit(5000); } catch (InvalidOperationException) { }
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }
  }

  [CollectionDefinition("Demo")]
  public class DemoCollection : ICollectionFixture<EdmFixture> { }

  [Collection("Demo")]
  public class EdmTests
  {
    readonly EdmFixture m_fx;

    public EdmTests(EdmFixture fx) { m_fx = fx; }

    static UtentiExceptionCode LoginError(EDMConfig config, string user, string password)
    {
      using (Fault.ActionThrow())
        return Assert.Throws<UtentiException>(() => config.Login(user, password, true)).Code;
    }

    [Fact]
    public void InitAndLogin()
    {
      using (var config = new EDMConfig())
      {
        Assert.False(config.CheckExists());
        Assert.True(config.Init(m_fx.Shared));
        Assert.Equal("DEMO0001", config.DbSeriale);
        Assert.Equal(UtentiExceptionCode.WrongPassword, LoginError(config, "DEMO", "wrong"));
        Assert.Equal(UtentiExceptionCode.UtenteNotFound, LoginError(config, "NOBODY", "demo"));
        Assert.False(config.IsLogin);
        Assert.True(config.Login("demo", "demo", true));
        Assert.Equal("Mario Bianchi", config.NomeUtenteCompleto);
        Assert.True(config.Login("DEMO", "demo".Encrypt(), true));
      }
      Assert.False(new EDMConfig().Init(Path.Combine(m_fx.Root, "missing")));
    }

    [Fact]
    public void NewPasswordChecksTheOldOne()
    {
      using (var config = m_fx.Login("ADMIN", "ADMIN"))
      {
        Assert.False(config.NewPassword("wrong", "x"));
        Assert.True(config.NewPassword("ADMIN", "ADMIN2"));
        Assert.True(config.Login("ADMIN", "ADMIN2", true));
        Assert.True(config.NewPassword("ADMIN2", "ADMIN"));
      }
    }

    [Fact]
    public void DbElencoAreeAndPermissions()
    {
      using (var config = m_fx.Login())
      {
        using (var elenco = new DbElenco(config))
        {
          Assert.True(elenco.Open());
          Assert.Equal(new[] { "ARC00001", "ARC00002" }, elenco.Select(_r => _r.SysSeriale).OrderBy(_s => _s).ToArray());
        }
        using (var aree = new Aree(config))
        {
          Assert.True(aree.Open());
          Assert.Equal(new[] { "Amministrazione", "Documenti" }, aree.SelectChildren(AreeRecord.RootId).Select(_a => _a.Area).OrderBy(_a => _a).ToArray());
        }
        Assert.True(config.Permesso(PermessiUtente.ApriDb, "ARC00002"));
        Assert.False(config.Permesso(PermessiUtente.CancellaRec, "ARC00002"));
        Assert.False(config.Permesso(PermessiUtente.ApriDb, "DOS00001"));
      }
    }

    [Fact]
    public void ArchivioFilterSortPageAndFilePath()
    {
      using (var config = m_fx.Login())
      using (var archivio = new Archivio("ARC00001", config) { Filter = "[Anno] = 2024", Sort = "[Num_Doc] DESC", PageSize = 2, PageIndex = 1 })
      {
        Assert.Null(archivio.GetColumnDizionario(new DataColumn("Causale")));   // not open yet: no dictionaries
        Assert.True(archivio.Open());
        Assert.Equal(4, archivio.GetSourceCount());
        ArchivioRecord[] page = archivio.ToArray();
        Assert.Equal(new[] { 15.0, 7.0 }, page.Select(_r => _r.NumDoc).ToArray());
        PathItem file = page[0].GetFilePath(ArchivioGetFile.File, ArchivioFileType.Main);
        Assert.Equal(Path.Combine(Layout.Program.FindDemo(), "docs", "ARC00001", "00000000", "00000001.pdf"), file.String);
        Assert.True(file.FileExists());
      }
    }

    [Fact]
    public void DeleteRecord()
    {
      using (var config = m_fx.Login("ADMIN", "ADMIN"))
      {
        using (var archivio = new Archivio("ARC00002", config) { Access = DataAccess.Updatable })
        {
          Assert.True(archivio.OpenRowById(4));
          Assert.True(archivio.Row.Delete());
          Assert.True(archivio.Update());
        }
        Assert.Null(Archivio.GetArchivioRecord("ARC00002", 4, config));
        Assert.NotNull(Archivio.GetArchivioRecord("ARC00002", 3, config));
      }
    }

    [Fact]
    public void AddRecordRefusedByLicence()
    {
      using (var config = m_fx.Login("ADMIN", "ADMIN"))
      using (var archivio = new Archivio("ARC00002", config) { Access = DataAccess.Updatable })
      {
        Assert.Equal(LicenseType.Undefined, config.BaseLicense.Type);
        Assert.True(archivio.Open());
        var ex = Assert.Throws<LicenseException>(() => archivio.NewRow());
        Assert.Equal(LicenseExceptionCode.LicenseViolation, ex.Code);
      }
    }

    [Fact]
    public void RecentNotActivatedByMadeUpKey()
    {
      var recent = new EDMRecent { SharedPath = m_fx.Shared, DbSeriale = "DEMO0001", ActivationKey = Convert.ToBase64String(new byte[128]) };
      Assert.Matches("^([0-9A-F]{4}-){4}[0-9A-F]{4}$", recent.ActivationRequest);
      Assert.False(recent.IsActivated);
      using (var settings = EDMCore.Settings)
      {
        Assert.Contains(settings.General.GetRecents(false), _r => _r.DbSeriale == "DEMO0001" && _r.SharedPath == m_fx.Shared);
        Assert.DoesNotContain(settings.General.GetRecents(true), _r => _r.DbSeriale == "DEMO0001");
      }
    }

    [Fact]
    public void SysLogAfterLogEvent()
    {
      using (var config = m_fx.Login())
      {
        Assert.True(config.LogEvent(SysLogDescrizione.TeamPortalLogin, null, -1, null));
        Assert.True(config.LogEvent(SysLogDescrizione.ViewDocumento, "ARC00002", 3, "00000003.pdf"));
        using (var log = new SysLog(config) { Filter = "[UTENTE] = 'DEMO'", Sort = "[ID_LOG] DESC", PageSize = 1, PageIndex = 0 })
        {
          Assert.True(log.Open());
          Assert.True(log.GetSourceCount(false) >= 2);
          DataRow row = log.Table.Rows.Cast<DataRow>().Single();
          Assert.Equal("Visualizzazione documento", row["DESCRIZIONE"]);
          Assert.Equal(3, Convert.ToInt32(row["RECORD"]));
        }
      }
    }
  }
}
