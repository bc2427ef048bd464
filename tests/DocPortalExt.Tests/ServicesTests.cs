using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using DocPortalExt.Handlers;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Remote;
using ValroVex.Web;
using ValroVex.WebEDM;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>DocFinder and DocContRx web services, the protected XML files and the remote VRFS commands, on a request built in memory.</summary>
  [Collection("Demo")]
  public class ServicesTests : IDisposable
  {
    readonly EdmFixture m_fx;
    readonly string m_web = Path.Combine(Path.GetTempPath(), "web-" + Guid.NewGuid().ToString("N"));
    readonly HttpSessionStateContainer m_session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
      new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

    /// <summary>A request of the web root m_web: maps paths, carries a POST body and extra headers, keeps what is sent back.</summary>
    sealed class Worker : SimpleWorkerRequest
    {
      readonly string m_root, m_type;
      readonly byte[] m_body;
      public readonly NameValueCollection Headers = new NameValueCollection();
      public readonly MemoryStream Output = new MemoryStream();

      public Worker(string root, string page, byte[] body, string type) : base("/", root, page, "", new StringWriter())
      { m_root = root; m_body = body; m_type = type; }

      public override string MapPath(string path) => Path.Combine(m_root, path.TrimStart('/'));
      public override string GetHttpVerbName() => m_body == null ? "GET" : "POST";
      public override string GetKnownRequestHeader(int index) =>
        index == HeaderContentType ? m_type : index == HeaderContentLength && m_body != null ? m_body.Length.ToString() : base.GetKnownRequestHeader(index);
      public override byte[] GetPreloadedEntityBody() => m_body;
      public override bool IsEntireEntityBodyIsPreloaded() => true;
      public override string GetUnknownRequestHeader(string name) => Headers[name];
      public override string[][] GetUnknownRequestHeaders() => Headers.AllKeys.Select(_k => new[] { _k, Headers[_k] }).ToArray();
      public override void SendResponseFromMemory(byte[] data, int length) => Output.Write(data, 0, length);
      public override void SendResponseFromFile(string filename, long offset, long length)
      {
        byte[] data = File.ReadAllBytes(filename);
        Output.Write(data, (int)offset, (int)(length < 0 ? data.Length - offset : length));
      }
    }

    public ServicesTests(EdmFixture fx)
    {
      m_fx = fx;
      Directory.CreateDirectory(Path.Combine(m_web, "TransientStorage"));
      AppDomain.CurrentDomain.SetData(".appPath", m_web + "/");
      AppDomain.CurrentDomain.SetData(".appVPath", "/");
    }

    public void Dispose()
    {
      HttpContext.Current = null;
      EDMCore.DisposeConfig();
      try { Directory.Delete(m_web, true); } catch (IOException) { }
    }

    Worker Request(string page, string user = null, byte[] body = null, string type = null)
    {
      var worker = new Worker(m_web, page, body, type);
      var context = new HttpContext(worker);
      SessionStateUtility.AddHttpSessionStateToContext(context, m_session);
      if (user != null) context.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
      HttpContext.Current = context;
      return worker;
    }

    DocFinderWebXML DocumentRequest(string serial, long record)
    {
      Request("DocFinderWebService.asmx");
      var xml = new DocFinderWebXML
      {
        INPUT = new DocFinderWebINPUT { Login = "DEMO", Password = "demo", ID_Database = "DEMO0001", SYS_SERIALE = serial, SYS_RECORD = record },
        OUTPUT = new DocFinderWebOUTPUT()
      };
      return new DocFinderWebService().DocumentRequest(xml);
    }

    [Fact]
    public void DocFinderExportsTheRecordAsPdfOrSaysItIsMissing()
    {
      // The provider of web.config
      typeof(Membership).GetField("provider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new WUserProvider());
      DocFinderWebOUTPUT found = DocumentRequest("ARC00001", 1).OUTPUT;
      Assert.Equal("", found.Errore);
      Assert.EndsWith("/Temp/Service/DEMO0001_ARC00001_00000001.pdf", found.NomeFile);
      Assert.Equal(File.ReadAllBytes(Path.Combine(Layout.Program.FindDemo(), "docs/ARC00001/00000000/00000001.pdf")),
        File.ReadAllBytes(Path.Combine(m_web, "Temp/Service/DEMO0001_ARC00001_00000001.pdf")));
      Assert.Equal("documento non trovato.", DocumentRequest("ARC00001", 99).OUTPUT.Errore);
    }

    [Fact]
    public void DocContRxLogsInListsTypesAndKeepsTheUpload()
    {
      Request("DocContRx.asmx");
      DocContRxLoginResponse wrong = new DocContRx().Login(new DocContRxLoginRequest { Db = "DEMO0001", IdUser = "CLI0135", PwdUser = "beta2024" });
      Assert.Equal("Password non corretta", wrong.Esito);
      Assert.Equal("L'utente non esiste", ((DocContRxLoginResponse)new DocContRx().Login(new DocContRxLoginRequest { Db = "DEMO0001", IdUser = "CLI9999", PwdUser = "x" })).Esito);
      DocContRxLoginResponse login = new DocContRx().Login(new DocContRxLoginRequest { Db = "DEMO0001", IdUser = "CLI0135", PwdUser = "alfa2024" });
      Assert.Equal("Alfa Forniture S.r.l.", login.EsitoData.Denominazione);

      DocContRxTipiDocResponse types = new DocContRx().GetDataTipoDoc(new DocContRxTipiDocRequest { EsitoData = login.EsitoData, TipoDoc = (int)TipoDocKind.Eletronic });
      var set = new DataSet();
      set.ReadXml(new StringReader(types.TipiDoc));
      string[] sectionals = set.Tables["ClientTipoDoc"].Rows.Cast<DataRow>().Select(_r => (string)_r["Sezionale"]).ToArray();
      Assert.Equal(new[] { "1", "2" }, sectionals);

      // the upload sends back a sectional that the service gave
      string data = new DocContRxSendFileRequest { EsitoData = login.EsitoData, DocCodType = 2, DocCodTypeDescr = "Note di credito & resi", Year = 2024, Sectional = int.Parse(sectionals[1]) };
      const string boundary = "----confine";
      string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\n" + data + "\r\n--" + boundary +
        "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"Fattura.PDF\"\r\nContent-Type: application/pdf\r\n\r\n%PDF prova\r\n--" + boundary + "--\r\n";
      Request("DocContRx.asmx/UploadFile", null, Encoding.UTF8.GetBytes(body), "multipart/form-data; boundary=" + boundary);
      DocContRxSendFileResponse sent = new DocContRx().UploadFile();
      Assert.Null(sent.Esito);
      string[] stored = Directory.GetFiles(Path.Combine(m_web, "TransientStorage"), "TCP_CLI0135_*").OrderBy(_f => _f).ToArray();
      Assert.Equal(new[] { ".pdf", ".xml" }, stored.Select(Path.GetExtension).ToArray());
      Assert.Equal("%PDF prova", File.ReadAllText(stored[0]));
      Assert.Contains("<CDEF_Ditta_Denominazione>Alfa Forniture S.r.l.</CDEF_Ditta_Denominazione>", File.ReadAllText(stored[1]));
      Assert.Contains("<CDEF_Doc_Serie>2</CDEF_Doc_Serie>", File.ReadAllText(stored[1]));
      Assert.Equal("Note di credito & resi", System.Xml.Linq.XDocument.Load(stored[1]).Root.Element("CDEF_Doc_Descrizione").Value);
    }

    [Fact]
    public void ProtectedXmlGoesToAdministratorsOnly()
    {
      File.WriteAllText(Path.Combine(m_web, "dati.xml"), "<dati/>");
      EDMCore.Config = m_fx.Login("ADMIN", "ADMIN");
      Worker admin = Request("dati.xml", "ADMIN");
      try { new FileProtectionHandler().ProcessRequest(HttpContext.Current); } catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
      Assert.Equal("<dati/>", Encoding.UTF8.GetString(admin.Output.ToArray()));

      EDMCore.Config = m_fx.Login();
      Request("dati.xml", "DEMO");
      try { new FileProtectionHandler().ProcessRequest(HttpContext.Current); } catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
      Assert.Equal(302, HttpContext.Current.Response.StatusCode);
      Assert.Contains("login.aspx", HttpContext.Current.Response.RedirectLocation, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void VrfsCommandsStayInsideTheSessionPaths()
    {
      var service = new EDMRemoteService(Path.Combine(m_web, "keys.xml"), Path.Combine(m_web, "public.xml"));
      Request("InvokeMethod/VRFSPath");
      // The session a remote login opens (BeginSession refuses a database that is not activated: begin past it, as OnSessionInit)
      typeof(EDMRemoteService).GetField("m_config", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, m_fx.Login());
      typeof(EDMRemoteService).GetMethod("OnSessionInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { null });

      Func<string, bool> exists = _path =>
      {
        Worker worker = Request("InvokeMethod/VRFSPath");
        worker.Headers[RemoteManager.ArgsKey] = service.Serialize<VRFSPath>(new VRFSExists { Path = _path, Kinds = PathKinds.Files });
        using (Fault.ActionThrow())
          VRFSPath.Handler(RemoteServiceMethod.Create(service, HttpContext.Current.Request, HttpContext.Current.Response));
        return service.Deserialize<bool>(HttpContext.Current.Response.Headers[RemoteManager.ResultKey]);
      };
      Assert.True(exists(Path.Combine(Layout.Program.FindDemo(), "docs/ARC00001/00000000/00000001.pdf")));
      Assert.Throws<UnauthorizedAccessException>(() => exists(Path.Combine(m_web, "keys.xml")));
    }
  }
}
