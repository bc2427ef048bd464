using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using DocPortalExt.Handlers;
using DocPortalExt.UI;
using Newtonsoft.Json.Linq;
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>Documents: download and upload handlers, ArchivioHandler's ADDRECORD, REMOVERECORDS and GETDOCLINKS, TIFF pages.</summary>
  [Collection("Demo")]
  public class DocumentsTests : IDisposable
  {
    readonly EdmFixture m_fx;
    readonly string m_web;

    public DocumentsTests(EdmFixture fx)
    {
      m_fx = fx;
      m_web = Path.Combine(fx.Root, "web");
      Directory.CreateDirectory(m_web);
      EDMCore.Config = fx.Login();
      EDMCore.Config.LogHost = "127.0.0.1";
    }

    public void Dispose()
    {
      HttpContext.Current = null;
      EDMCore.DisposeConfig();
    }

    /// <summary>A request to the web root m_web (Global.PathDocument is ~/Temp/Documents there), with an optional posted file.</summary>
    sealed class Request : SimpleWorkerRequest
    {
      readonly string m_name;
      readonly byte[] m_body;
      public readonly MemoryStream Output = new MemoryStream();

      public Request(string dir, string query, string fileName = null, byte[] body = null)
        : base("/", dir, "Handlers/x.ashx", query, TextWriter.Null) { m_name = fileName; m_body = body; }

      public override string GetHttpVerbName() => m_body == null ? "GET" : "POST";
      public override string GetKnownRequestHeader(int index) =>
        index == HeaderContentLength && m_body != null ? m_body.Length.ToString() : base.GetKnownRequestHeader(index);
      public override string GetUnknownRequestHeader(string name) => name == "X-File-Name" ? m_name : null;
      public override string[][] GetUnknownRequestHeaders() => m_name == null ? new string[0][] : new[] { new[] { "X-File-Name", m_name } };
      public override byte[] GetPreloadedEntityBody() => m_body;
      public override bool IsEntireEntityBodyIsPreloaded() => true;
      public override string MapPath(string path) => Path.Combine(GetAppPathTranslated(), path.TrimStart('/'));
      public override void SendResponseFromMemory(byte[] data, int length) => Output.Write(data, 0, length);
      public override void SendResponseFromMemory(IntPtr data, int length)
      {
        var bytes = new byte[length];
        System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, length);
        Output.Write(bytes, 0, length);
      }
    }

    byte[] Call(IHttpHandler handler, string query, string fileName = null, byte[] body = null)
    {
      var wr = new Request(m_web, query, fileName, body);
      var context = new HttpContext(wr);
      // the web root outside a host (what ApplicationHost sets): Global.PathDocument maps ~/Temp/Documents under it
      if (!(handler is ArchivioHandler))
      {
        AppDomain.CurrentDomain.SetData(".appPath", m_web + Path.DirectorySeparatorChar);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext.Current = context;
      }
      handler.ProcessRequest(context);
      try { context.Response.Flush(); } catch (HttpException) { }
      HttpContext.Current = null;
      return wr.Output.ToArray();
    }

    static JObject Json(byte[] bytes) => JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes));

    static string DemoFile(string serial, int record, string ext) =>
      Path.Combine(Layout.Program.FindDemo(), "docs", serial, "00000000", record.ToString("D8") + "." + ext);

    [Fact]
    public void DownloadRecordFileAndMissingRecord()
    {
      Assert.Equal(File.ReadAllBytes(DemoFile("ARC00001", 4, "txt")), Call(new DownloadHandler(), "serial=ARC00001&record=4"));
      Assert.Empty(Call(new DownloadHandler(), "serial=ARC00001&record=999"));
      Assert.NotEmpty(Directory.GetFiles(Path.Combine(m_web, "Temp", "Documents")));
    }

    [Fact]
    public void RecordFilesListedOnce()
    {
      Assert.Single(Archivio.GetArchivioRecord("ARC00001", 4).GetAllFilesPath());
      Assert.Equal(new[] { "00000001.pdf", "00000001.txt" }, Archivio.GetArchivioRecord("ARC00001", 1).GetAllFilesPath().Select(_p => _p.Name(true)).ToArray());
    }

    [Fact]
    public void UploadSavesThePostedFile()
    {
      var body = System.Text.Encoding.UTF8.GetBytes("contenuto caricato");
      var answer = Json(Call(new UploadFileHandler(), "", "caricato.txt", body));
      Assert.True((bool)answer["success"]);
      Assert.Equal(body, File.ReadAllBytes(Path.Combine(m_web, "Temp", "Documents", "caricato.txt")));
      // the client sends the name URI-encoded: ADDRECORD finds the file under the name it was chosen by
      Assert.True((bool)Json(Call(new UploadFileHandler(), "", Uri.EscapeDataString("verbale marzo.txt"), body))["success"]);
      Assert.True(File.Exists(Path.Combine(m_web, "Temp", "Documents", "verbale marzo.txt")));
    }

    [Fact]
    public void AddRecordRefusedByTheLicence()
    {
      var values = HttpUtility.UrlEncode("[{\"Field\":\"Oggetto\",\"Value\":\"Nuovo\"}]");
      var answer = Json(Call(new ArchivioHandler(), "actionArchivio=ADDRECORD&serial=ARC00002&values=" + values + "&files=[]"));
      Assert.False((bool)answer["Result"]);
      Assert.Contains("gestisce un massimo di", (string)answer["Message"]);
    }

    [Fact]
    public void RemoveRecordsWithAndWithoutThePermission()
    {
      int record;
      using (var cn = new DatabaseConnection(EDMCore.Config.Database, DataAccess.Updatable))
      {
        cn.Execute("INSERT INTO [ARC00002] ([SYS_DESCR], [SYS_SERIALE], [Cod]) VALUES ('Da cancellare', 'ARC00002', 'DOC-0099')");
        record = cn.ExecuteScalar<int>("SELECT MAX([SYS_RECORD]) FROM [ARC00002]", -1);
      }
      // DEMO consults ARC00002 only (no CancellaRec): refused, the record stays
      var refused = Json(Call(new ArchivioHandler(), "actionArchivio=REMOVERECORDS&serial=ARC00002&sysRecords=" + record));
      Assert.False((bool)refused["Result"]);
      Assert.NotNull(Archivio.GetArchivioRecord("ARC00002", record));

      EDMCore.DisposeConfig();
      EDMCore.Config = m_fx.Login("ADMIN", "ADMIN");
      EDMCore.Config.LogHost = "127.0.0.1";
      // ids that name no record delete nothing
      Json(Call(new ArchivioHandler(), "actionArchivio=REMOVERECORDS&serial=ARC00002&sysRecords=x"));
      Assert.NotNull(Archivio.GetArchivioRecord("ARC00002", record));
      var done = Json(Call(new ArchivioHandler(), "actionArchivio=REMOVERECORDS&serial=ARC00002&sysRecords=" + record));
      Assert.True((bool)done["Result"]);
      Assert.Null(Archivio.GetArchivioRecord("ARC00002", record));
    }

    [Fact]
    public void SecondFileOfARecord()
    {
      // SAVEDOCIMAGE: the file set on the record is archived by the update
      var source = Path.Combine(m_fx.Root, "secondo.txt");
      File.WriteAllText(source, "secondo file");
      var second = DemoFile("ARC00002", 3, "txt");
      try
      {
        using (var archivio = new Archivio("ARC00002") { Access = DataAccess.Updatable, Filter = new QueryCondition().SetColumn("SYS_RECORD", QueryOperator.Equal, 3) })
        {
          Assert.True(archivio.Open());
          Assert.True(archivio[0].SetFile(ArchivioSetFile.File2, source));
          archivio.Update();
        }
        Assert.Equal("secondo file", File.ReadAllText(second));
        Assert.Equal("00000003.txt", Archivio.GetArchivioRecord("ARC00002", 3).SysFilename2);
      }
      finally { File.Delete(second); }
    }

    [Fact]
    public void DocLinksOfALinkedRecord()
    {
      var links = Json(Call(new ArchivioHandler(), "actionArchivio=GETDOCLINKS&serial=ARC00001&sysRecord=1&page=1&limit=10"));
      Assert.Equal(1, (int)links["Total"]);
      Assert.Equal("2024 A 15", (string)links["Description"]);
      Assert.Contains("ARC00002", links["Items"].ToString());
      Assert.Equal(0, (int)Json(Call(new ArchivioHandler(), "actionArchivio=GETDOCLINKS&serial=ARC00001&sysRecord=4&page=1&limit=10"))["Total"]);
    }

    [Fact]
    public void TiffPagesBecomePng()
    {
      var dir = Path.Combine(m_fx.Root, "tiff");
      Directory.CreateDirectory(dir);
      var tif = Path.Combine(dir, "scan.tif");
      File.Copy(DemoFile("ARC00001", 3, "tif"), tif, true);
      var extract = typeof(ViewerPanel).GetMethod("ExtractTiffPage", BindingFlags.NonPublic | BindingFlags.Instance);
      var viewer = new ViewerPanel();
      for (int page = 1; page <= 2; page++)
      {
        var png = (PathItem)extract.Invoke(viewer, new object[] { (PathItem)tif, page });
        Assert.Equal(Path.Combine(dir, "scan_" + page + ".png"), (string)png);
        using (var img = Image.FromFile(png))
        using (var src = Image.FromFile(tif))
        {
          src.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, page - 1);
          Assert.Equal(src.Size, img.Size);
          Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, img.RawFormat.Guid);
        }
      }
    }
  }
}
