// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// X: the scripting helpers (message boxes, calls, redirects) whose scripts run on the client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;

namespace Ext.Net
{
    public static class X
    {
        public static bool IsAjaxRequest => DirectRequest.IsAjax(HttpContext.Current);

        public static MessageBox Msg => new MessageBox();

        public static ScriptClass Js => new ScriptClass();

        public static void AddScript(string script) => ScriptQueue.Add(script);
        public static void AddScript(string script, params object[] args) => ScriptQueue.Add(string.Format(script, args));

        /// <summary>Calls a global client function.</summary>
        public static void Call(string name, params object[] args) => ScriptQueue.Add(name + "(" + ScriptQueue.Args(args) + ");");

        public static void Redirect(string url) => ScriptQueue.Add("window.location=" + JsonConvert.ToString(url != null && url.StartsWith("~") ? VirtualPathUtility.ToAbsolute(url) : url) + ";");
        public static void Redirect(string url, string msg) => Redirect(url);

        public static void Reload() => ScriptQueue.Add("window.location.reload();");

        public static Element Get(string id) => new Element(id);

        /// <summary>A proxy of a component already on the client: what is set or called on it goes back as script.</summary>
        public static T GetCmp<T>(string id) where T : BaseControl, new()
        {
            var page = HttpContext.Current?.Handler as Page;
            var existing = page == null ? null : Tokens.FindControl(page, id) as T;
            if (existing != null) return existing;
            return new T { ID = id, IsProxy = true };
        }
    }

    public class ScriptClass
    {
        public void Call(string name, params object[] args) => X.Call(name, args);
        public void AddScript(string script) => X.AddScript(script);
    }

    /// <summary>A DOM element of the page (Ext.get).</summary>
    public class Element
    {
        readonly string id;
        public Element(string id) { this.id = id; }
        string Ref => "Ext.get(" + JsonConvert.ToString(id) + ")";
        public Element Call(string name, params object[] args) { ScriptQueue.Add("if(" + Ref + "){" + Ref + "." + name + "(" + ScriptQueue.Args(args) + ");}"); return this; }
        public Element Hide() => Call("hide");
        public Element Show() => Call("show");
        public Element SetStyle(string property, string value) => Call("setStyle", property, value);
        public Element AddCls(string cls) => Call("addCls", cls);
        public Element RemoveCls(string cls) => Call("removeCls", cls);
        public Element Update(string html) => Call("setHtml", html);
    }

    public class MessageBoxConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool Closable { get; set; } = true;
        public MessageBox.Icon Icon { get; set; }
        public MessageBox.Button Buttons { get; set; }
        public string Fn { get; set; }
        public bool Modal { get; set; } = true;

        internal string ToScript()
        {
            var p = new List<string> { "title:" + JsonConvert.ToString(Title ?? ""), "msg:" + JsonConvert.ToString(Message ?? ""), "closable:" + (Closable ? "true" : "false") };
            if (Icon != MessageBox.Icon.NONE) p.Add("icon:Ext.Msg." + Icon);
            if (Buttons != MessageBox.Button.NONE) p.Add("buttons:Ext.Msg." + Buttons);
            if (!string.IsNullOrEmpty(Fn)) p.Add("fn:" + Fn);
            if (!Modal) p.Add("modal:false");
            return "{" + string.Join(",", p) + "}";
        }
    }

    /// <summary>Ext.Msg on the client.</summary>
    public class MessageBox
    {
        public enum Button { NONE, OK, CANCEL, OKCANCEL, YESNO, YESNOCANCEL }
        public enum Icon { NONE, ERROR, INFO, QUESTION, WARNING }

        string script;

        public MessageBox Alert(string title, string msg) { script = "Ext.Msg.alert(" + JsonConvert.ToString(title ?? "") + "," + JsonConvert.ToString(msg ?? "") + ");"; return this; }
        public MessageBox Alert(string title, string msg, string fn) { script = "Ext.Msg.alert(" + JsonConvert.ToString(title ?? "") + "," + JsonConvert.ToString(msg ?? "") + "," + fn + ");"; return this; }
        public MessageBox Confirm(string title, string msg, string fn) { script = "Ext.Msg.confirm(" + JsonConvert.ToString(title ?? "") + "," + JsonConvert.ToString(msg ?? "") + "," + fn + ");"; return this; }
        public MessageBox Show(MessageBoxConfig config) { ScriptQueue.Add("Ext.Msg.show(" + config.ToScript() + ");"); return this; }
        public void Show() => ScriptQueue.Add(script);
        public void Hide() => ScriptQueue.Add("Ext.Msg.hide();");
    }
}

namespace Ext.Net.Utilities
{
    public static class StringUtils
    {
        public static string Join(IEnumerable items, string separator) => string.Join(separator, items.Cast<object>());
        public static string FormatWith(this string format, params object[] args) => string.Format(format, args);
        public static bool IsNotEmpty(this string text) => !string.IsNullOrEmpty(text);
    }
}

namespace Ext.Net.Utilities
{
    /// <summary>Named by an import of the project; nothing of it is called.</summary>
    public static class Utility { }
}

namespace Ext.Net.Data
{
    /// <summary>The namespace is imported by the project; nothing of it is called.</summary>
    public static class DataNamespace { }
}
