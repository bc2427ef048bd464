// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// BaseControl and Observable: ASP.NET server controls that render themselves as Ext JS components.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace Ext.Net
{
    [ParseChildren(true), PersistChildren(false)]
    public abstract class BaseControl : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        ControlState state;
        int scriptingSuspended;
        internal bool RenderRequested;
        /// <summary>Set while the control is added to a container that renders it in this request: its config carries its state.</summary>
        internal bool BeingAdded;
        internal readonly List<ComponentDirectEvents> DirectEventHolders = new List<ComponentDirectEvents>();

        MessageBusDirectEvents busEvents;

        /// <summary>Server handlers of MessageBus events published on the client.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty), JsonIgnore]
        public MessageBusDirectEvents MessageBusDirectEvents => busEvents ?? (busEvents = new MessageBusDirectEvents());

        internal bool HasBusEvents => busEvents != null && busEvents.Count > 0;

        [Browsable(false), JsonIgnore]
        public ControlState State => state ?? (state = new ControlState());

        /// <summary>The Ext JS class created on the client.</summary>
        [Browsable(false), JsonIgnore]
        public virtual string InstanceOf => "Ext.Component";

        [Browsable(false), JsonIgnore]
        public string BaseClientID => ClientID;

        /// <summary>The client id without the generated id of the master pages (content_pnlCenter, as ASP.NET 4 predictable ids are).</summary>
        public override string ClientID
        {
            get
            {
                var id = base.ClientID;
                if (id == null || ClientIDMode == ClientIDMode.Static || Page == null) return id;
                for (bool again = true; again;)
                {
                    again = false;
                    for (var m = Page.Master; m != null; m = m.Master)
                    {
                        var mid = m.ID ?? m.UniqueID; // Mono gives no ID to a generated one
                        if (mid != null && mid.StartsWith("ctl") && id.StartsWith(mid + "_")) { id = id.Substring(mid.Length + 1); again = true; }
                    }
                }
                return id;
            }
        }

        /// <summary>Set when the control sits in an items collection of another component (its config goes inline there).</summary>
        [Browsable(false), JsonIgnore]
        public BaseControl OwnerComponent { get; internal set; }

        [Browsable(false), JsonIgnore]
        public bool HasResourceManager => ResourceManager != null;

        [Browsable(false), JsonIgnore]
        public ResourceManager ResourceManager => ResourceManager.GetInstance();

        /// <summary>A proxy of X.GetCmp: the client component is looked up by its ID.</summary>
        internal bool IsProxy;

        internal string ClientRef => IsProxy ? "Ext.net.get(" + JsonConvert.ToString(ID) + ")" : "App." + ClientID;

        /// <summary>On a post back the control reads its posted values (fields, LoadPostData overrides).</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null && Page.IsPostBack) Page.RegisterRequiresPostBack(this);
        }

        /// <summary>Registered on every request so that the next post back reads the control's values (even when absent, as for unchecked boxes).</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page?.RegisterRequiresPostBack(this);
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState is Pair p) { base.LoadViewState(p.First); State.Load(p.Second); }
            else base.LoadViewState(savedState);
        }

        protected override object SaveViewState()
        {
            var b = base.SaveViewState();
            var s = state?.Save();
            return b == null && s == null ? null : new Pair(b, s);
        }

        public Unit UnitPixelTypeCheck(object value, Unit defaultValue, string propertyName)
        {
            if (value == null) return defaultValue;
            var u = value is Unit uu ? uu : value is string s ? Unit.Parse(s) : Unit.Pixel(Convert.ToInt32(value));
            if (!u.IsEmpty && u.Type != UnitType.Pixel) throw new ArgumentException("The Unit Type of " + propertyName + " must be Pixel.");
            return u;
        }

        #region Scripting

        public void SuspendScripting() => scriptingSuspended++;
        public void ResumeScripting() { if (scriptingSuspended > 0) scriptingSuspended--; }

        protected void AddScript(string script)
        {
            for (Control c = this; c != null; c = c.Parent) if (c is BaseControl b && b.BeingAdded) return;
            if (scriptingSuspended == 0) ScriptQueue.Add(script);
        }

        /// <summary>Calls a method of the client component.</summary>
        public virtual void Call(string name, params object[] args) => AddScript(ClientRef + "." + name + "(" + ScriptQueue.Args(args) + ");");

        /// <summary>Sets a property of the client component.</summary>
        public virtual void Set(string name, object value) => AddScript(ClientRef + "." + name + "=" + ConfigWriter.Value(value) + ";");

        /// <summary>During a DirectEvent, creates the component on the client (again).</summary>
        public virtual void Render()
        {
            if (!X.IsAjaxRequest) return;
            RenderRequested = true;
            var me = this;
            ScriptQueue.Current.Add(new Func<string>(() =>
                me.OwnerComponent == null
                    ? "Ext.net.destroy(" + JsonConvert.ToString(me.ClientID) + ");" + me.HtmlScript() + ResourceManager.AjaxScripts(me)
                    : me.HtmlScript() + "Ext.net.replace(" + me.ClientRef + "," + Tokens.Replace(me.ToConfig(), me) + ");" + ResourceManager.NestedScripts(me)));
        }

        internal string renderedHtml;

        /// <summary>Puts the HTML the control rendered during this request (its content) into the page.</summary>
        internal string HtmlScript() => string.IsNullOrEmpty(renderedHtml) ? "" : "Ext.net.html(" + JsonConvert.ToString(renderedHtml) + "," + JsonConvert.ToString(ParentElementId()) + ");";

        string ParentElementId()
        {
            for (var c = Parent; c != null; c = c.Parent)
            {
                if (c is BaseControl b && !(b is ContentContainer)) return b.ClientID + "_Content";
                if (c is System.Web.UI.HtmlControls.HtmlForm f) return f.ClientID;
            }
            return null;
        }

        #endregion

        #region Config

        /// <summary>The config object of the component (with xtype).</summary>
        public virtual string ToConfig() => "{}";

        /// <summary>The script that creates a component that is not an item of another.</summary>
        internal virtual string CreateScript()
        {
            var host = ContentHost();
            return "Ext.net.create(" + JsonConvert.ToString(InstanceOf) + "," + Tokens.Replace(ToConfig(), this) +
                (host == null ? "" : "," + JsonConvert.ToString(host.ClientID) + "," + (Cfg.Layout(host.Layout) == "fit" ? "true" : "false")) + ");";
        }

        /// <summary>The container whose content (ContentControls) holds this component.</summary>
        AbstractContainer ContentHost()
        {
            for (var c = Parent; c != null; c = c.Parent)
                if (c is ContentContainer cc) return cc.Parent as AbstractContainer;
                else if (c is BaseControl) return null;
            return null;
        }

        internal virtual bool NeedsPlaceholder => true;

        #endregion

        #region Rendering

        protected override void Render(HtmlTextWriter writer)
        {
            if (RenderRequested && X.IsAjaxRequest)
            {
                var sw = new StringWriter();
                RenderOwn(new HtmlTextWriter(sw));
                renderedHtml = sw.ToString();
                writer.Write(renderedHtml);
            }
            else RenderOwn(writer);
        }

        void RenderOwn(HtmlTextWriter writer)
        {
            if (OwnerComponent == null && NeedsPlaceholder)
                writer.Write("<div id=\"" + ClientID + "_Container\"></div>");
            RenderHidden(writer);
        }

        /// <summary>Child controls that are not items (content, hidden fields...) go to the page, out of sight.</summary>
        protected virtual void RenderHidden(HtmlTextWriter writer)
        {
            if (!HasControls()) return;
            var plain = Controls.Cast<Control>().Where(c => !(c is ContentContainer)).ToList();
            foreach (var cc in Controls.OfType<ContentContainer>()) cc.RenderControl(writer);
            if (plain.Count == 0) return;
            writer.Write("<div class=\"x-hidden\">");
            foreach (var c in plain) c.RenderControl(writer);
            writer.Write("</div>");
        }

        #endregion

        #region Post back

        /// <summary>Arguments: "de|eventName" for a DirectEvent, "bus|index" for a MessageBus event.</summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) => RaisePostBackEvent(eventArgument);

        protected virtual void RaisePostBackEvent(string eventArgument)
        {
            var parts = (eventArgument ?? "").Split(new[] { '|' }, 2);
            var extra = DirectRequest.ExtraParams();
            if (parts[0] == "bus")
            {
                var ev = MessageBusDirectEvents.ElementAtOrDefault(int.Parse(parts[1]));
                ev?.Fire(this, new DirectEventArgs(extra));
                return;
            }
            if (parts[0] != "de" || parts.Length < 2) return;
            foreach (var p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => typeof(ComponentDirectEvents).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
                try { p.GetValue(this, null); } catch { }
            foreach (var holder in DirectEventHolders.ToList())
            {
                var de = holder.Find(parts[1]);
                if (de != null) { de.Fire(this, new DirectEventArgs(extra)); return; }
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection) => LoadPostData(postDataKey, postCollection);
        void IPostBackDataHandler.RaisePostDataChangedEvent() => RaisePostDataChangedEvent();

        protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection) => false;
        protected virtual void RaisePostDataChangedEvent() { }

        #endregion
    }

    /// <summary>Holds the content controls of a component (markup &lt;Content&gt; or ContentControls).</summary>
    public class ContentContainer : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ((Control)Parent).ClientID + "_Content\" class=\"x-hidden\">");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }

    public abstract class Observable : BaseControl, IScriptable
    {
        ConfigItemCollection customConfig;
        /// <summary>Options written to the client config; subclasses add theirs to the base collection.</summary>
        [Browsable(false), JsonIgnore]
        public virtual ConfigOptionsCollection ConfigOptions => new ConfigOptionsCollection();

        [PersistenceMode(PersistenceMode.InnerProperty), JsonIgnore]
        public ConfigItemCollection CustomConfig => customConfig ?? (customConfig = new ConfigItemCollection());

        public void SuspendEvents() => Call("suspendEvents", false);
        public void ResumeEvents() => Call("resumeEvents");

        protected virtual void OnBeforeClientInit(Observable sender) { }

        public override string ToConfig()
        {
            OnBeforeClientInit(this);
            var extra = new List<KeyValuePair<string, string>>();
            extra.AddRange(ExtraConfig());
            if (customConfig != null) extra.AddRange(customConfig.Pairs());
            return ConfigWriter.Serialize(this, ConfigOptions, extra);
        }

        /// <summary>Config entries that are not options (id, xtype, items...).</summary>
        internal virtual IEnumerable<KeyValuePair<string, string>> ExtraConfig() { yield return new KeyValuePair<string, string>("id", JsonConvert.ToString(ClientID)); }

        internal override bool NeedsPlaceholder => false;

        /// <summary>As a value of a config: a non-visual observable is created in place.</summary>
        public virtual string ToScript() => "Ext.create(" + JsonConvert.ToString(InstanceOf) + "," + ToConfig() + ")";
    }
}
