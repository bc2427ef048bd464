using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using ValroVex;
using ValroVex.Web;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>Sign out and home redirect, keep-alive and idle session end, on requests built in memory.</summary>
  [Collection("Demo")]
  public class SessionTests : IDisposable
  {
    readonly HttpSessionStateContainer m_session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
      new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

    sealed class Worker : SimpleWorkerRequest
    {
      readonly string m_cookie, m_via, m_host;
      public Worker(string page, string query, string cookie, string via, string host) : base("/", Path.GetTempPath(), page, query, new StringWriter()) { m_cookie = cookie; m_via = via; m_host = host; }
      public override string MapPath(string path) => Path.Combine(Path.GetTempPath(), path.TrimStart('/'));
      public override string GetHttpVerbName() => "POST";
      public override string GetKnownRequestHeader(int index) => index == HeaderCookie ? m_cookie : index == HeaderVia ? m_via : base.GetKnownRequestHeader(index);
      public override string GetServerName() => m_host ?? base.GetServerName();   // the host the request names, as the web server gives it
    }

    HttpContext Request(string page, string query = "", string user = null, string via = null, string host = null)
    {
      var context = new HttpContext(new Worker(page, query, "ASP.NET_SessionId=" + m_session.SessionID, via, host));
      SessionStateUtility.AddHttpSessionStateToContext(context, m_session);
      if (user != null) context.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
      return HttpContext.Current = context;
    }

    public SessionTests()
    {
      AppDomain.CurrentDomain.SetData(".appPath", Path.GetTempPath());
      AppDomain.CurrentDomain.SetData(".appVPath", "/");
    }

    public void Dispose() => HttpContext.Current = null;

    static void Invoke(object target, string name, params object[] args) =>
      target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    static string Home(HttpContext context)
    {
      Invoke(new Default(), "OnLoad", EventArgs.Empty);
      return context.Response.RedirectLocation;
    }

    [Fact]
    public void ExitEndsTheSessionAndHomeThenGoesToLogin()
    {
      Assert.Contains("Secure/DbBrowse.aspx", Home(Request("default.aspx", "", "admin")));
      Invoke(new MasterPageBasePage(), "OnEsciClick", null, null);
      Assert.True(m_session.IsAbandoned);
      Assert.True(HttpContext.Current.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName].Expires < DateTime.Now);
      Assert.Contains("login.aspx", Home(Request("default.aspx")), StringComparison.OrdinalIgnoreCase);
    }

    static void Remote(HttpContext context)
    {
      WRequest.Begin(context.Request, context.Response);
      WRequest.AcquireState(context.Request, context.Response);
      WRequest.End(context.Request, context.Response);
    }

    [Fact]
    public void ApplicationAddressIsTheServersOwn()
    {
      // The first request names the host it asked for; the address the server calls back (EndSession) is the server's own
      var app = new Global();
      typeof(HttpApplication).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, Request("default.aspx", host: "portal.example"));
      var factory = typeof(HttpApplication).Assembly.GetType("System.Web.HttpApplicationFactory");
      object started = factory.GetField("theFactory", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
      FieldInfo startNeeded = factory.GetField("app_start_needed", BindingFlags.Instance | BindingFlags.NonPublic);
      startNeeded.SetValue(started, false);
      try { Invoke(app, "Application_BeginRequest", null, EventArgs.Empty); }
      finally { startNeeded.SetValue(started, true); }
      Assert.Equal("http://127.0.0.1", WGlobal.ApplicationUrl);
    }

    [Fact]
    public void KeepAliveHoldsTheSessionIdleOneEnds()
    {
      Request("Secure/DbBrowse.aspx", "PageId=p1", null, "1.1 proxy");   // through a proxy that names no client
      WSession.Start(HttpContext.Current.Session);
      Assert.Equal("127.0.0.1", WSession.ClientIP);
      WPage.KeepAlive(true);
      IDataStore page = WSession.Data.Store("MAWPage_Pages").Store("p1");
      DateTime stale = DateTime.UtcNow - WSession.AgeTimeout - TimeSpan.FromSeconds(1);
      page["MAWPage_AliveOn"] = stale;
      WSession.Data["MAWSession_AliveOn"] = stale;

      // The remote command gets a handler that needs the session (Mono loads it for no other)
      HttpContext keepAlive = Request("InvokeMethod/KeepAlive", "PageId=p1");
      Remote(keepAlive);
      Assert.IsAssignableFrom<IRequiresSessionState>(keepAlive.Handler);
      Assert.True(WSession.Data["MAWSession_AliveOn"].To<DateTime>() > stale.AddSeconds(1));
      Assert.True(WPage.CheckAlive());

      // Left idle past AgeTimeout, the page is forgotten and AliveCheck calls EndSession
      page["MAWPage_AliveOn"] = stale;
      Assert.False(WPage.CheckAlive());
      Remote(Request("InvokeMethod/EndSession"));
      Assert.True(m_session.IsAbandoned);
      WSession.End(HttpContext.Current.Session);
      Assert.False(WSession.CheckActive(m_session.SessionID));
    }
  }
}
