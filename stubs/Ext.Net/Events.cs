// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Client listeners, DirectEvents (server handlers reached over AJAX), MessageBus, parameters.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ext.Net
{
    public enum ParameterMode { Value, Raw }

    public class BaseParameter
    {
        public BaseParameter() { }
        public BaseParameter(string name, string value, ParameterMode mode) { Name = name; Value = value; Mode = mode; }
        public string Name { get; set; }
        public string Value { get; set; }
        public ParameterMode Mode { get; set; }
        public bool Encode { get; set; }
        internal string Script => Mode == ParameterMode.Raw ? (Encode ? "Ext.encode(" + Value + ")" : Value) : JsonConvert.ToString(Value ?? "");
    }

    public class Parameter : BaseParameter
    {
        public Parameter() { }
        public Parameter(string name, string value) : base(name, value, ParameterMode.Value) { }
        public Parameter(string name, string value, ParameterMode mode) : base(name, value, mode) { }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        /// <summary>The value of the named parameter (null when absent).</summary>
        public string this[string name]
        {
            get => this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
            set
            {
                var p = this.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (p == null) Add(new Parameter(name, value)); else p.Value = value;
            }
        }
        public void Add(string name, string value) => Add(new Parameter(name, value));

        /// <summary>The parameters as a client object literal (raw ones are expressions).</summary>
        public string ToJson() => "{" + string.Join(",", this.Select(p => JsonConvert.ToString(p.Name) + ":" + p.Script)) + "}";
    }

    public class DirectEventArgs : EventArgs
    {
        public DirectEventArgs(ParameterCollection extraParams) { ExtraParams = extraParams ?? new ParameterCollection(); }
        public ParameterCollection ExtraParams { get; }
    }

    public delegate void DirectEventHandler(object sender, DirectEventArgs e);

    public class EventMask
    {
        public bool ShowMask { get; set; }
        public string Msg { get; set; }
        public int MinDelay { get; set; }
        internal string Script => ShowMask ? "{showMask:true" + (Msg != null ? ",msg:" + JsonConvert.ToString(Msg) : "") + (MinDelay > 0 ? ",minDelay:" + MinDelay : "") + "}" : null;
    }

    /// <summary>Names of the arguments of client events (from [ListenerArgument], else the Ext JS signature).</summary>
    internal static class EventArgNames
    {
        static readonly Dictionary<string, string> known = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["resize"] = "item,width,height,oldWidth,oldHeight", ["click"] = "item,e", ["change"] = "item,newValue,oldValue",
            ["select"] = "item,records", ["specialkey"] = "item,e", ["keyup"] = "item,e", ["keydown"] = "item,e",
            ["beforeaction"] = "item,action", ["actioncomplete"] = "item,action", ["actionfailed"] = "item,action",
            ["load"] = "item,response,options", ["itemclick"] = "item,record,node,index,e", ["itemdblclick"] = "item,record,node,index,e",
            ["selectionchange"] = "item,selected", ["tabchange"] = "item,newTab,oldTab", ["blur"] = "item,e", ["focus"] = "item,e",
            ["cellclick"] = "item,td,cellIndex,record,tr,rowIndex,e", ["beforeselect"] = "item,record,index", ["itemexpand"] = "item",
            ["move"] = "item,x,y", ["columnresize"] = "item,column,width", ["columnhide"] = "item,column", ["columnshow"] = "item,column",
            ["columnmove"] = "item,column,fromIdx,toIdx", ["check"] = "item,checked"
        };
        static readonly Dictionary<string, string[]> cache = new Dictionary<string, string[]>();

        public static string[] Get(object holder, string name, object value)
        {
            var key = holder.GetType().FullName + "|" + name;
            lock (cache)
            {
                if (cache.TryGetValue(key, out var r)) return r;
                foreach (var p in holder.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!typeof(ComponentListener).IsAssignableFrom(p.PropertyType) && !typeof(ComponentDirectEvent).IsAssignableFrom(p.PropertyType)) continue;
                    var co = p.GetCustomAttribute<ConfigOptionAttribute>(true);
                    bool match = co?.Name != null ? string.Equals(co.Name, name, StringComparison.OrdinalIgnoreCase) : string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase);
                    if (!match) continue;
                    var args = p.GetCustomAttributes<ListenerArgumentAttribute>(true).OrderBy(a => a.Index).Select(a => a.Name).ToArray();
                    if (args.Length > 0) return cache[key] = args;
                }
                return cache[key] = (known.TryGetValue(name, out var s) ? s : "item").Split(',');
            }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ComponentListener : IScriptable
    {
        public string Handler { get; set; }
        public string Fn { get; set; }
        public string Scope { get; set; }
        public int Delay { get; set; }
        public int Buffer { get; set; }
        public bool Single { get; set; }
        [Browsable(false)]
        public bool IsDefault => string.IsNullOrEmpty(Handler) && string.IsNullOrEmpty(Fn);
        internal string[] ArgNames;

        public string ToScript()
        {
            if (IsDefault) return null;
            var fn = !string.IsNullOrEmpty(Fn) ? Fn : "function(" + string.Join(",", ArgNames ?? new[] { "item" }) + "){" + Handler + "\n}";
            var sb = new StringBuilder("{fn:").Append(fn);
            if (!string.IsNullOrEmpty(Scope)) sb.Append(",scope:").Append(Scope);
            if (Delay > 0) sb.Append(",delay:").Append(Delay);
            if (Buffer > 0) sb.Append(",buffer:").Append(Buffer);
            if (Single) sb.Append(",single:true");
            return sb.Append('}').ToString();
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ComponentDirectEvent : IScriptable
    {
        ParameterCollection extraParams;
        EventMask eventMask;

        public ComponentDirectEvent() { }
        public ComponentDirectEvent(ComponentDirectEvents holder) { Holder = holder; }

        [Browsable(false)]
        public ComponentDirectEvents Holder { get; internal set; }

        public event DirectEventHandler Event;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ParameterCollection ExtraParams => extraParams ?? (extraParams = new ParameterCollection());
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public EventMask EventMask => eventMask ?? (eventMask = new EventMask());
        public string Before { get; set; }
        public string Success { get; set; }
        public string Failure { get; set; }
        public string Complete { get; set; }
        [Browsable(false)]
        public bool IsDefault => Event == null;

        internal string EventName;
        internal string[] ArgNames;

        public void Fire(object sender, DirectEventArgs e) => Event?.Invoke(sender, e);

        internal static string Request(string uniqueId, string argument, ParameterCollection extra, EventMask mask, string before, string success, string failure, string complete)
        {
            var sb = new StringBuilder("{control:").Append(JsonConvert.ToString(uniqueId)).Append(",arg:").Append(JsonConvert.ToString(argument));
            if (extra != null && extra.Count > 0) sb.Append(",extraParams:").Append(extra.ToJson());
            var m = mask?.Script;
            if (m != null) sb.Append(",eventMask:").Append(m);
            if (!string.IsNullOrEmpty(before)) sb.Append(",before:function(el,type,action,extraParams,o){").Append(before).Append("\n}");
            if (!string.IsNullOrEmpty(success)) sb.Append(",success:function(response,result,el,type,action,extraParams,o){").Append(success).Append("\n}");
            if (!string.IsNullOrEmpty(failure)) sb.Append(",failure:function(response,result,el,type,action,extraParams,o){").Append(failure).Append("\n}");
            if (!string.IsNullOrEmpty(complete)) sb.Append(",complete:function(success,response,result,el,type,action,extraParams,o){").Append(complete).Append("\n}");
            return sb.Append('}').ToString();
        }

        public string ToScript()
        {
            var owner = Holder?.Parent;
            if (IsDefault || owner == null) return null;
            var args = string.Join(",", ArgNames ?? new[] { "item" });
            return "{fn:function(" + args + "){return Ext.net.directEvent(this," +
                Request(owner.UniqueID, "de|" + EventName, extraParams, eventMask, Before, Success, Failure, Complete) + ",arguments);}}";
        }
    }

    /// <summary>Base of the holders of client listeners: the events used by the project's code are properties.</summary>
    public class ComponentListeners : IScriptable
    {
        readonly List<KeyValuePair<string, ComponentListener>> events = new List<KeyValuePair<string, ComponentListener>>();

        protected ComponentListener L(string name)
        {
            foreach (var kv in events) if (kv.Key == name) return kv.Value;
            var l = new ComponentListener();
            events.Add(new KeyValuePair<string, ComponentListener>(name, l));
            return l;
        }

        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener AfterRender => L("afterrender");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener BeforeRender => L("beforerender");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener Render => L("render");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener Show => L("show");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener Hide => L("hide");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener Resize => L("resize");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener Destroy => L("destroy");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentListener BeforeShow => L("beforeshow");

        [Browsable(false), JsonIgnore]
        public virtual ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = new ConfigOptionsCollection();
                foreach (var kv in events) c.Add(kv.Key, new ConfigOption(kv.Key, new SerializationOptions(kv.Key, typeof(ListenerJsonConverter)), null, kv.Value));
                return c;
            }
        }

        public string ToScript()
        {
            var opts = ConfigOptions;
            foreach (var o in opts) if (o.Value is ComponentListener l) l.ArgNames = EventArgNames.Get(this, o.Name, l);
            return ConfigWriter.Serialize(null, opts);
        }
    }

    public class AbstractComponentListeners : ComponentListeners { }
    public class ContainerListeners : AbstractComponentListeners { }
    public class PanelListeners : ContainerListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener BeforeClose => L("beforeclose");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Close => L("close");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Collapse => L("collapse");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Expand => L("expand");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Activate => L("activate");
    }
    public class WindowListeners : PanelListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Restore => L("restore");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Maximize => L("maximize");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Minimize => L("minimize");
    }
    public class TabPanelListeners : PanelListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener TabChange => L("tabchange");
    }
    public class GridPanelListeners : PanelListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ItemClick => L("itemclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ItemDblClick => L("itemdblclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener SelectionChange => L("selectionchange");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener CellClick => L("cellclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ColumnResize => L("columnresize");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ColumnMove => L("columnmove");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ColumnHide => L("columnhide");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ColumnShow => L("columnshow");
    }
    public class TreePanelListeners : GridPanelListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ItemExpand => L("itemexpand");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ItemCollapse => L("itemcollapse");
    }
    public class FormPanelListeners : PanelListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener BeforeAction => L("beforeaction");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ActionComplete => L("actioncomplete");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener ActionFailed => L("actionfailed");
    }
    public class FieldListeners : ComponentListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Change => L("change");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Select => L("select");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener SpecialKey => L("specialkey");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener KeyUp => L("keyup");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Blur => L("blur");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Focus => L("focus");
    }
    public class ButtonListeners : ComponentListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Click => L("click");
    }
    public class ComponentLoaderListeners : ComponentListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Load => L("load");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener BeforeLoad => L("beforeload");
    }
    public class StoreListeners : ComponentListeners
    {
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener Load => L("load");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentListener BeforeLoad => L("beforeload");
    }

    /// <summary>Base of the holders of DirectEvents: each event with a server handler goes to the client as a listener that posts back.</summary>
    public class ComponentDirectEvents : IScriptable
    {
        readonly List<KeyValuePair<string, ComponentDirectEvent>> events = new List<KeyValuePair<string, ComponentDirectEvent>>();
        Observable parent;

        public ComponentDirectEvents() { }
        public ComponentDirectEvents(Observable parent) { Parent = parent; }

        [Browsable(false), JsonIgnore]
        public Observable Parent
        {
            get => parent;
            protected set { parent = value; if (value != null && !value.DirectEventHolders.Contains(this)) value.DirectEventHolders.Add(this); }
        }

        protected ComponentDirectEvent D(string name)
        {
            foreach (var kv in events) if (kv.Key == name) return kv.Value;
            var d = new ComponentDirectEvent(this);
            events.Add(new KeyValuePair<string, ComponentDirectEvent>(name, d));
            return d;
        }

        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent AfterRender => D("afterrender");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent BeforeRender => D("beforerender");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent Render => D("render");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent Show => D("show");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent Hide => D("hide");
        [PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ComponentDirectEvent Resize => D("resize");

        [Browsable(false), JsonIgnore]
        public virtual ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = new ConfigOptionsCollection();
                foreach (var kv in events) c.Add(kv.Key, new ConfigOption(kv.Key, new SerializationOptions(kv.Key, typeof(DirectEventJsonConverter)), null, kv.Value));
                return c;
            }
        }

        internal ComponentDirectEvent Find(string name)
        {
            foreach (var o in ConfigOptions)
                if (o.Value is ComponentDirectEvent d && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)) return d;
            return null;
        }

        public string ToScript()
        {
            var opts = ConfigOptions;
            foreach (var o in opts)
                if (o.Value is ComponentDirectEvent d)
                {
                    if (d.Holder == null) d.Holder = this;
                    d.EventName = o.Name;
                    d.ArgNames = EventArgNames.Get(this, o.Name, d);
                }
            return ConfigWriter.Serialize(null, opts);
        }
    }

    public class AbstractComponentDirectEvents : ComponentDirectEvents
    {
        public AbstractComponentDirectEvents() { }
        public AbstractComponentDirectEvents(Observable parent) : base(parent) { }
    }
    public class ContainerDirectEvents : AbstractComponentDirectEvents
    {
        public ContainerDirectEvents() { }
        public ContainerDirectEvents(Observable parent) : base(parent) { }
        /// <summary>The page change of a paging toolbar.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Change => D("change");
    }
    public class PanelDirectEvents : ContainerDirectEvents
    {
        public PanelDirectEvents() { }
        public PanelDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent BeforeClose => D("beforeclose");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Close => D("close");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Collapse => D("collapse");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Expand => D("expand");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Activate => D("activate");
    }
    public class WindowDirectEvents : PanelDirectEvents
    {
        public WindowDirectEvents() { }
        public WindowDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Restore => D("restore");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Maximize => D("maximize");
    }
    public class TabPanelDirectEvents : PanelDirectEvents
    {
        public TabPanelDirectEvents() { }
        public TabPanelDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent TabChange => D("tabchange");
    }
    public class GridPanelDirectEvents : PanelDirectEvents
    {
        public GridPanelDirectEvents() { }
        public GridPanelDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ItemClick => D("itemclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ItemDblClick => D("itemdblclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent SelectionChange => D("selectionchange");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent CellClick => D("cellclick");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ColumnResize => D("columnresize");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ColumnMove => D("columnmove");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ColumnHide => D("columnhide");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ColumnShow => D("columnshow");
    }
    public class TreePanelDirectEvents : GridPanelDirectEvents
    {
        public TreePanelDirectEvents() { }
        public TreePanelDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ItemExpand => D("itemexpand");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent ItemCollapse => D("itemcollapse");
    }
    public class FormPanelDirectEvents : PanelDirectEvents
    {
        public FormPanelDirectEvents() { }
        public FormPanelDirectEvents(Observable parent) : base(parent) { }
    }
    public class FieldDirectEvents : ComponentDirectEvents
    {
        public FieldDirectEvents() { }
        public FieldDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Change => D("change");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Select => D("select");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent SpecialKey => D("specialkey");
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Blur => D("blur");
    }
    public class ButtonDirectEvents : ComponentDirectEvents
    {
        public ButtonDirectEvents() { }
        public ButtonDirectEvents(Observable parent) : base(parent) { }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentDirectEvent Click => D("click");
    }

    /// <summary>A server handler of a MessageBus event that the client publishes with Ext.net.Bus.publish(name, data).</summary>
    public class MessageBusDirectEvent
    {
        ParameterCollection extraParams;
        EventMask eventMask;
        public string Name { get; set; }
        public string Bus { get; set; }
        public event DirectEventHandler Event;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ParameterCollection ExtraParams => extraParams ?? (extraParams = new ParameterCollection());
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public EventMask EventMask => eventMask ?? (eventMask = new EventMask());
        public string Before { get; set; }
        public string Success { get; set; }
        internal void Fire(object sender, DirectEventArgs e) => Event?.Invoke(sender, e);
        internal bool IsDefault => Event == null;
        internal string Request(BaseControl owner, int index) =>
            ComponentDirectEvent.Request(owner.UniqueID, "bus|" + index, extraParams, eventMask, Before, Success, null, null);
    }

    public class MessageBusDirectEvents : Collection<MessageBusDirectEvent>
    {
        internal string ToScript(BaseControl owner)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
                if (!this[i].IsDefault)
                    sb.Append("Ext.net.Bus.subscribe(" + JsonConvert.ToString(this[i].Name) + ",function(name,data){return Ext.net.directEvent(null," + this[i].Request(owner, i) + ",arguments);});");
            return sb.ToString();
        }
    }

    /// <summary>The AJAX request of a DirectEvent, DirectMethod or store read: a POST of the page with __EVENTTARGET/__EVENTARGUMENT.</summary>
    internal static class DirectRequest
    {
        public static bool IsAjax(HttpContext ctx)
        {
            if (ctx == null) return false;
            if (ctx.Items["Ext.Net.Ajax"] is bool b) return b;
            bool r;
            try { r = ctx.Request.Headers["X-Ext-Net"] == "delta=true" || ctx.Request.Form["__extnet"] == "1"; }
            catch { r = false; }
            ctx.Items["Ext.Net.Ajax"] = r;
            return r;
        }

        public static ParameterCollection ExtraParams() => Params("__extparams");

        public static ParameterCollection Params(string field)
        {
            var pc = new ParameterCollection();
            var json = HttpContext.Current?.Request.Form[field];
            if (string.IsNullOrEmpty(json)) return pc;
            if (JToken.Parse(json) is JObject o)
                foreach (var p in o.Properties())
                    pc.Add(new Parameter(p.Name, p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.Type == JTokenType.Null ? null : p.Value.ToString(Formatting.None)));
            return pc;
        }
    }
}
