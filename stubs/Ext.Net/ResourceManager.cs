// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// ResourceManager: the page's Ext JS scripts and styles, the creation of the components, DirectEvent/DirectMethod responses.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ext.Net
{
    public enum ScriptMode { Release, Debug, Development }
    public enum ResourceType { Script, Style }
    public enum ResourceLocationType { Embedded, File }

    public class ResourceDescriptor
    {
        public ResourceDescriptor(ResourceType type, object owner, ResourceLocationType location, string path)
        {
            Type = type; Owner = owner; Location = location; Path = path;
        }
        public ResourceType Type { get; }
        public object Owner { get; }
        public ResourceLocationType Location { get; }
        public string Path { get; }
    }

    public class ResourceManager : BaseControl
    {
        const string ClientScript = "Ext.Net.Client.ext.net.js";
        readonly List<KeyValuePair<string, string>> styles = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> scripts = new List<KeyValuePair<string, string>>();

        public ResourceManager() { ScriptMode = ScriptMode.Release; }

        /// <summary>The ResourceManager of the current page.</summary>
        public static ResourceManager GetInstance()
        {
            var ctx = HttpContext.Current;
            if (ctx == null) return null;
            if (ctx.Items["Ext.Net.RM"] is ResourceManager rm) return rm;
            return ctx.Handler is Page p ? Find(p) : null;
        }

        static ResourceManager Find(Control c)
        {
            if (c is ResourceManager r) return r;
            foreach (Control ch in c.Controls) { var f = Find(ch); if (f != null) return f; }
            return null;
        }

        public ScriptMode ScriptMode { get; set; }

        /// <summary>Locale of the client scripts: the Locale property, else the thread's UI culture.</summary>
        public string Locale { get; set; }
        public CultureInfo CurrentLocale
        {
            get
            {
                try { if (!string.IsNullOrEmpty(Locale)) return CultureInfo.GetCultureInfo(Locale); } catch (CultureNotFoundException) { }
                return Thread.CurrentThread.CurrentUICulture;
            }
        }

        /// <summary>Where the npm package extjs-gpl keeps its build folder, as an application path.</summary>
        public static string ExtJsPath => ConfigurationManager.AppSettings["Ext.Net.ExtJsPath"] ?? "~/extjs/node_modules/extjs-gpl/build";

        public void RegisterClientStyleInclude(string key, string url) { styles.RemoveAll(k => k.Key == key); styles.Add(new KeyValuePair<string, string>(key, url)); }
        public void RegisterClientScriptInclude(string key, string url) { scripts.RemoveAll(k => k.Key == key); scripts.Add(new KeyValuePair<string, string>(key, url)); }

        string Url(string appPath) => appPath.StartsWith("~") ? VirtualPathUtility.ToAbsolute(appPath) : appPath;

        /// <summary>The URL of an embedded resource of the owner's assembly, served by ResourceHandler.</summary>
        public string GetResourceUrl(ResourceDescriptor descriptor)
        {
            if (descriptor.Location == ResourceLocationType.File) return Url(descriptor.Path);
            var asm = (descriptor.Owner as Type ?? descriptor.Owner?.GetType() ?? GetType()).Assembly;
            var v = File.GetLastWriteTimeUtc(asm.Location).Ticks.ToString("x");
            return Url("~/" + ResourceHandler.Path) + "?a=" + HttpUtility.UrlEncode(asm.GetName().Name) + "&n=" + HttpUtility.UrlEncode(descriptor.Path) + "&v=" + v;
        }

        public string GetResourceUrl(string resourceName) => GetResourceUrl(new ResourceDescriptor(ResourceType.Script, typeof(ResourceManager), ResourceLocationType.Embedded, resourceName));

        /// <summary>The script tags of the page: Ext JS, its theme overrides and locale, the ux package, the stand-in's client script.</summary>
        public virtual string BuildScripts(bool ignoreRenderScriptsMode)
        {
            var debug = ScriptMode != ScriptMode.Release;
            var ext = ExtJsPath.TrimEnd('/');
            var lang = CurrentLocale.TwoLetterISOLanguageName;
            var list = new List<string>
            {
                ext + (debug ? "/ext-all-debug.js" : "/ext-all.js"),
                ext + "/classic/theme-classic/theme-classic" + (debug ? "-debug" : "") + ".js",
                ext + "/classic/locale/locale-" + (lang == "iv" ? "en" : lang) + ".js",
                ext + "/packages/ux/classic/ux.js",
                ext + "/packages/charts/classic/charts.js",
                GetResourceUrl(ClientScript)
            };
            list.AddRange(scripts.Select(s => s.Value));
            return string.Join("", list.Select(s => "\n    <script type=\"text/javascript\" src=\"" + HttpUtility.HtmlAttributeEncode(Url(s)) + "\"></script>"));
        }

        public virtual string BuildStyles()
        {
            var sb = new StringBuilder();
            var ext = ExtJsPath.TrimEnd('/');
            var sheets = new[] { ext + "/classic/theme-classic/resources/theme-classic-all.css", ext + "/packages/charts/classic/classic/resources/charts-all.css",
                ext + "/packages/font-awesome/resources/font-awesome-all.css" }.Concat(styles.Select(s => s.Value));
            foreach (var s in sheets) sb.Append("\n    <link rel=\"stylesheet\" type=\"text/css\" href=\"" + HttpUtility.HtmlAttributeEncode(Url(s)) + "\" />");
            sb.Append("\n    <style type=\"text/css\">" + Icons.Css + "</style>");
            return sb.ToString();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Context.Items["Ext.Net.RM"] = this;
            if (X.IsAjaxRequest)
            {
                Page.PreRenderComplete += (s, a) => Page.SetRenderMethodDelegate(AjaxRender);
                Page.Error += (s, a) => AjaxError();
            }
        }

        #region Initial page

        protected override void Render(HtmlTextWriter writer)
        {
            if (X.IsAjaxRequest) return;
            writer.Write(BuildStyles());
            writer.Write(BuildScripts(false));
            writer.Write("\n    <script type=\"text/javascript\">\n//<![CDATA[\nExt.net.init(" + JsonConvert.ToString(UniqueID) + ");\nExt.onReady(function(){\n");
            writer.Write(DirectMethodProxies());
            foreach (var c in TopLevel(Page)) writer.Write(ScriptQueue.Guard(c.CreateScript()));
            writer.Write(BusScripts(Page));
            writer.Write(ScriptQueue.Flush());
            writer.Write("Ext.net.ready();\n});\n//]]>\n</script>\n");
        }

        /// <summary>Components that are not items of another: each is created on its own.</summary>
        internal static IEnumerable<BaseControl> TopLevel(Control root)
        {
            if (!root.Visible) yield break;
            if (root is BaseControl b && b.OwnerComponent == null && b is Observable) yield return b;
            if (root.HasControls())
                foreach (Control c in root.Controls.Cast<Control>().ToList())
                    foreach (var t in TopLevel(c)) yield return t;
        }

        static string BusScripts(Control root)
        {
            var sb = new StringBuilder();
            void Walk(Control c)
            {
                if (!c.Visible) return;
                if (c is BaseControl o && o.HasBusEvents) sb.Append(o.MessageBusDirectEvents.ToScript(o));
                if (c.HasControls()) foreach (Control ch in c.Controls) Walk(ch);
            }
            Walk(root);
            return sb.ToString();
        }

        /// <summary>Scripts creating the top-level components inside an item added during a DirectEvent.</summary>
        internal static string NestedScripts(BaseControl item) =>
            string.Concat(TopLevel(item).Where(c => c != item).Select(c => c.CreateScript())) + BusScripts(item);

        internal static string AjaxScripts(BaseControl c) => string.Concat(TopLevel(c).Select(t => t.CreateScript())) + BusScripts(c);

        #endregion

        #region Direct methods

        IEnumerable<KeyValuePair<string, object>> DirectMethodTargets()
        {
            yield return new KeyValuePair<string, object>("", Page);
            for (var m = Page.Master; m != null; m = m.Master) yield return new KeyValuePair<string, object>(m.UniqueID, m);
            foreach (var uc in UserControls(Page)) yield return new KeyValuePair<string, object>(uc.UniqueID, uc);
        }

        static IEnumerable<UserControl> UserControls(Control c)
        {
            foreach (Control ch in c.Controls)
            {
                if (ch is UserControl uc && !(ch is MasterPage) && ch.Visible) yield return uc;
                foreach (var x in UserControls(ch)) yield return x;
            }
        }

        static IEnumerable<MethodInfo> DirectMethods(Type t) =>
            t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).Where(m => m.GetCustomAttribute<DirectMethodAttribute>(true) != null);

        string DirectMethodProxies()
        {
            var sb = new StringBuilder();
            foreach (var target in DirectMethodTargets())
            {
                var methods = DirectMethods(target.Value.GetType()).ToList();
                if (methods.Count == 0) continue;
                string ns = "App.direct";
                if (target.Value is Control ctl && !(target.Value is Page))
                {
                    var cid = ctl.ClientID;
                    var id = ctl.ID ?? cid;
                    var attr = target.Value.GetType().GetCustomAttribute<DirectMethodProxyIDAttribute>(true);
                    switch (attr?.IDMode ?? DirectMethodProxyIDMode.Ignore)
                    {
                        case DirectMethodProxyIDMode.None: break;
                        case DirectMethodProxyIDMode.ClearIDPath: ns += "." + id; break;
                        case DirectMethodProxyIDMode.Explicit:
                        case DirectMethodProxyIDMode.Alias: ns += "." + (attr.Alias ?? id); break;
                        default: ns += "." + id; break;
                    }
                }
                foreach (var m in methods)
                {
                    var name = m.GetCustomAttribute<DirectMethodAttribute>(true).Alias ?? m.Name;
                    sb.Append("Ext.net.directMethodProxy(" + JsonConvert.ToString(ns) + "," + JsonConvert.ToString(name) + "," + JsonConvert.ToString(target.Key) + "," + JsonConvert.ToString(m.Name) + "," + m.GetParameters().Length + ");\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>"dm|target|method": runs a [DirectMethod] of the page, a master page or a user control.</summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {
            var parts = (eventArgument ?? "").Split('|');
            if (parts.Length != 3 || parts[0] != "dm") { base.RaisePostBackEvent(eventArgument); return; }
            object target = parts[1].Length == 0 ? Page : DirectMethodTargets().FirstOrDefault(t => t.Key == parts[1]).Value;
            var method = target == null ? null : DirectMethods(target.GetType()).FirstOrDefault(m => m.Name == parts[2]);
            if (method == null) throw new InvalidOperationException("The DirectMethod " + parts[2] + " does not exist.");
            var json = Context.Request.Form["__dmargs"];
            var args = string.IsNullOrEmpty(json) ? new JArray() : JArray.Parse(json);
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => i < args.Count && args[i].Type != JTokenType.Null
                ? (p.ParameterType == typeof(string) && args[i].Type != JTokenType.String ? args[i].ToString(Formatting.None) : args[i].ToObject(p.ParameterType))
                : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            object result;
            try { result = method.Invoke(method.IsStatic ? null : target, values); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
            Context.Items["Ext.Net.Result"] = method.ReturnType == typeof(void) ? "null" : JSON.Serialize(result);
        }

        #endregion

        #region AJAX response

        static readonly Regex hidden = new Regex("<input[^>]*?name=\"(__VIEWSTATE|__EVENTVALIDATION|__VIEWSTATEGENERATOR)\"[^>]*?value=\"([^\"]*)\"[^>]*>", RegexOptions.IgnoreCase);

        /// <summary>The page renders as usual into a buffer; the response is the JSON of what the client must do.</summary>
        void AjaxRender(HtmlTextWriter writer, Control container)
        {
            var sw = new StringWriter();
            var hw = new HtmlTextWriter(sw);
            foreach (Control c in container.Controls) c.RenderControl(hw);
            var o = new JObject();
            foreach (Match m in hidden.Matches(sw.ToString())) o[m.Groups[1].Value == "__VIEWSTATE" ? "viewState" : m.Groups[1].Value == "__EVENTVALIDATION" ? "eventValidation" : "viewStateGenerator"] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            o["script"] = ScriptQueue.Flush();
            o["success"] = true;
            if (Context.Items["Ext.Net.Result"] is string r) o["result"] = JToken.Parse(r);
            Context.Response.ContentType = "application/json";
            writer.Write(o.ToString(Formatting.None));
        }

        void AjaxError()
        {
            var ex = Context.Server.GetLastError();
            if (ex == null) return;
            while ((ex is HttpUnhandledException || ex is TargetInvocationException) && ex.InnerException != null) ex = ex.InnerException;
            Context.Response.Clear();
            Context.Response.StatusCode = 200;
            Context.Response.ContentType = "application/json";
            Context.Response.Write(new JObject { ["success"] = false, ["errorMessage"] = ex.Message }.ToString(Formatting.None));
            Context.Server.ClearError();
            Context.ApplicationInstance.CompleteRequest();
        }

        #endregion
    }

    /// <summary>Serves the embedded scripts of an assembly (map it in web.config: path "extnet.axd").</summary>
    public class ResourceHandler : IHttpHandler
    {
        public const string Path = "extnet.axd";
        public bool IsReusable => true;
        public void ProcessRequest(HttpContext context)
        {
            var a = context.Request.QueryString["a"];
            var n = context.Request.QueryString["n"];
            var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => !x.IsDynamic && x.GetName().Name == a);
            var s = asm?.GetManifestResourceStream(n);
            if (s == null) { context.Response.StatusCode = 404; return; }
            context.Response.ContentType = n.EndsWith(".css") ? "text/css" : n.EndsWith(".png") ? "image/png" : n.EndsWith(".gif") ? "image/gif" : "application/javascript";
            context.Response.Cache.SetCacheability(HttpCacheability.Public);
            context.Response.Cache.SetExpires(DateTime.UtcNow.AddDays(30));
            using (s) s.CopyTo(context.Response.OutputStream);
        }
    }
}
