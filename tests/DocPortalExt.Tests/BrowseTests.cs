using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Teamportal;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>The archive list page's tree, the administration tab's rules and the TeamPortal sign-on payload.</summary>
  [Collection("Demo")]
  public class BrowseTests
  {
    readonly EdmFixture m_fx;

    public BrowseTests(EdmFixture fx) { m_fx = fx; }

    static DirectEventArgs Args(params string[] pairs)
    {
      var p = new ParameterCollection();
      for (int i = 0; i < pairs.Length; i += 2) p.Add(pairs[i], pairs[i + 1]);
      return new DirectEventArgs(p);
    }

    class Tab : UI.AppSettingsTab
    {
      public Tab() { lstPath = new MultiSelect(); }
      public void Add(DirectEventArgs e) { OnPathAddClick(this, e); }
      public void Password(DirectEventArgs e) { OnChangePasswordClick(this, e); }
    }

    static int Recents() { using (var cfg = EDMCore.Settings) return cfg.General.GetRecents(false).Length; }

    [Fact]
    public void TreeAreasArchivesAndState()
    {
      HttpContext.Current = null;
      EDMCore.DisposeConfig();
      Assert.Null(Global.SetEDMConfig(m_fx.Shared, ""));
      Assert.True(new WUserProvider().ValidateUser("DEMO", "demo"));
      var config = EDMCore.Config;
      var tree = new UI.DbElencoTreeControlWeb();
      Assert.True(tree.AddContent(config, DbElenco.GetArchiviXml(config), DbElencoTreeStateUsage.Yes));
      var top = tree.Root.Single().Children;
      Assert.Equal(new[] { "Amministrazione", "Documenti" }, top.Select(n => n.Text).OrderBy(t => t).ToArray());
      Assert.True(top.All(n => !n.Leaf && !n.Expanded && n.Children.Count == 0));

      // Amministrazione holds the area Fornitori, which holds ARC00001
      string amm = top.Single(n => n.Text == "Amministrazione").NodeID;
      string json = tree.NodeLoad(amm);
      Assert.Contains("\"Fornitori\"", json);
      Assert.DoesNotContain("ARC00001", json);
      string forn = Newtonsoft.Json.Linq.JArray.Parse(json).Single()["id"].ToString();
      Assert.Contains("\"id\":\"ARC00001\",\"text\":\"Fatture fornitori\",\"leaf\":true", tree.NodeLoad(forn));
      Assert.Equal("[]", tree.NodeLoad("ARC00001"));

      // an opened area comes back open with its content; closed again, without
      tree.SetAreaExpanded(amm);
      tree.AddContent(config, DbElenco.GetArchiviXml(config), DbElencoTreeStateUsage.Yes);
      var node = tree.Root.Single().Children.Single(n => n.NodeID == amm);
      Assert.True(node.Expanded);
      Assert.Equal("Fornitori", node.Children.Single().Text);
      tree.SetAreaCollapsed(amm);
      tree.AddContent(config, DbElenco.GetArchiviXml(config), DbElencoTreeStateUsage.Yes);
      Assert.False(tree.Root.Single().Children.Single(n => n.NodeID == amm).Expanded);
    }

    [Fact]
    public void AppSettingsPathChecks()
    {
      HttpContext.Current = null;
      var tab = new Tab();
      int n = Recents();
      tab.Add(Args("Path", "", "Key", "", "Alias", ""));
      tab.Add(Args("Path", m_fx.Shared.String, "Key", "", "Alias", "again"));
      Assert.Equal(n, Recents());

      // a shared path whose database is Access (Jet) is refused
      PathItem jet = Path.Combine(m_fx.Root, "jet");
      Directory.CreateDirectory(jet);
      var descriptor = new ConfigXml(jet.Append(EDMConfig.DescriptorFile));
      descriptor.Section("Database").SetValue("Engine", "Jet");
      descriptor.Section("Database").SetValue("DbSeriale", "JET00001");
      descriptor.Save();
      tab.Add(Args("Path", jet.String, "Key", "", "Alias", ""));
      Assert.Equal(n, Recents());
    }

    [Fact]
    public void AppSettingsPasswordChange()
    {
      HttpContext.Current = null;
      EDMCore.DisposeConfig();
      var tab = new Tab();
      tab.Password(Args("Old", "wrong", "New", "secret", "Confirm", "secret"));
      tab.Password(Args("Old", "admin", "New", "secret", "Confirm", "other"));
      Assert.True(new WUserProvider().ValidateUser("admin", "admin"));
      tab.Password(Args("Old", "admin", "New", "secret", "Confirm", "secret"));
      try
      {
        Assert.True(new WUserProvider().ValidateUser("admin", "secret"));
        // kept salted, not as the plain SHA-1 of the password
        using (var cfg = EDMCore.Settings)
          Assert.NotEqual("secret".ComputeUTF8Hash(HashAlgorithmType.SHA1).ToUpperInvariant(), cfg.General.WebAdmin.Password.ToUpperInvariant());
      }
      finally
      {
        tab.Password(Args("Old", "secret", "New", "admin", "Confirm", "admin"));
      }
      Assert.True(new WUserProvider().ValidateUser("admin", "admin"));
    }

    static HttpRequest Post(string xmldata, string xmlsession)
    {
      var r = new HttpRequest("", "http://localhost/TeamPortalAutoLogin.aspx", "db=DEMO0001");
      var field = typeof(HttpRequest).GetField("form", BindingFlags.NonPublic | BindingFlags.Instance);
      var form = (NameValueCollection)Activator.CreateInstance(field.FieldType, true);
      form.Add("xmldata", xmldata);
      form.Add("xmlsession", xmlsession);
      field.SetValue(r, form);
      return r;
    }

    [Fact]
    public void TeamPortalSignOnPayload()
    {
      string keys = Path.Combine(m_fx.Root, "RSAExchangeKeys.xml"), pub = Path.Combine(m_fx.Root, "RSAPublicKey.xml");
      var te = new TeamExchange();
      Assert.True(te.SaveRSAkeys(keys));
      Assert.True(te.ExportRSApublicKey(keys, pub));
      Assert.DoesNotContain("<D>", File.ReadAllText(pub));
      using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
      {
        rsa.FromXmlString(File.ReadAllText(pub));
        Assert.Equal(2048, rsa.KeySize);
      }

      string page = "<page><version>1</version></page>";
      string session = "<sessione><sigla>TP</sigla><utente><login>DEMO</login></utente></sessione>";
      string data = te.EncryptToBase64(pub, page), sess = te.EncryptToBase64(pub, session);

      ValroVex.Teamportal.XmlData.page p;
      ValroVex.Teamportal.XmlSession.sessione s;
      string user;
      Assert.True(te.DecryptHttpRequest(keys, Post(data, sess), out p, out s, out user));
      Assert.Equal("DEMO", user);
      Assert.Equal("<nome>Niccolò Forlì</nome>", te.DecryptFromBase64(keys, te.EncryptToBase64(pub, "<nome>Niccolò Forlì</nome>")));

      // a payload changed on the way is refused
      var bytes = Convert.FromBase64String(sess);
      bytes[bytes.Length / 2] ^= 0x55;
      Assert.False(te.DecryptHttpRequest(keys, Post(data, Convert.ToBase64String(bytes)), out p, out s, out user));
      Assert.Null(user);

      // the sign-on page reached without a database: it says so and signs nobody on
      string web = Path.Combine(m_fx.Root, "tpweb");
      Directory.CreateDirectory(Path.Combine(web, "App_Data"));
      File.Copy(keys, Path.Combine(web, "App_Data", "RSAExchangeKeys.xml"), true);
      AppDomain.CurrentDomain.SetData(".appPath", web + "/");
      AppDomain.CurrentDomain.SetData(".appVPath", "/");
      var context = new HttpContext(new FormPost(web, "xmldata=" + HttpUtility.UrlEncode(data) + "&xmlsession=" + HttpUtility.UrlEncode(sess)));
      SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("tp", new SessionStateItemCollection(),
        new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
      HttpContext.Current = context;
      var signOn = new TeamPortalAutoLogin { AppRelativeVirtualPath = "~/TeamPortalAutoLogin.aspx" };
      var label = new System.Web.UI.WebControls.TextBox();
      typeof(TeamPortalAutoLogin).GetField("lblResponse", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(signOn, label);
      typeof(System.Web.UI.Page).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(signOn, new object[] { context });
      try { typeof(TeamPortalAutoLogin).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(signOn, new object[] { EventArgs.Empty }); }
      finally { HttpContext.Current = null; }
      Assert.Equal("Percorso condiviso non specificato", label.Text);
      Assert.Null(context.Response.RedirectLocation);
    }

    sealed class FormPost : System.Web.Hosting.SimpleWorkerRequest
    {
      readonly byte[] m_body;
      readonly string m_web;
      public FormPost(string web, string body) : base("/", web, "TeamPortalAutoLogin.aspx", "", new StringWriter()) { m_web = web; m_body = Encoding.ASCII.GetBytes(body); }
      public override string MapPath(string path) => Path.Combine(m_web, path.TrimStart('/'));
      public override string GetHttpVerbName() => "POST";
      public override string GetKnownRequestHeader(int index) =>
        index == HeaderContentType ? "application/x-www-form-urlencoded" : index == HeaderContentLength ? m_body.Length.ToString() : base.GetKnownRequestHeader(index);
      public override byte[] GetPreloadedEntityBody() => m_body;
      public override bool IsEntireEntityBodyIsPreloaded() => true;
    }
  }
}
