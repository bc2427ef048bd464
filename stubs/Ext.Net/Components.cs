// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Components, containers, panels, windows, toolbars, buttons, display components, loader, drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace Ext.Net
{
    public enum Region { North, South, East, West, Center }
    public enum CloseAction { Hide, Destroy }
    public enum LoadMode { Html, Script, Frame, Data, Component }
    public enum Alignment { Left, Center, Right }

    /// <summary>Items of a component: each is added to the owner's controls (post back, events), its config goes inline.</summary>
    public class BaseItemCollection<T> : Collection<T>
    {
        internal BaseControl Owner;
        public BaseItemCollection() { }
        internal BaseItemCollection(BaseControl owner) { Owner = owner; }
        public void AddRange(IEnumerable<T> items) { foreach (var i in items.ToList()) Add(i); }
        /// <summary>Adds every item of another collection (collection initialisers pass whole collections).</summary>
        public void Add(IEnumerable<T> items) { if (items != null) AddRange(items); }
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is BaseControl c && Owner != null)
            {
                c.OwnerComponent = Owner;
                if (c.Parent == null) Owner.Controls.Add(c);
            }
        }
        protected override void RemoveItem(int index)
        {
            if (this[index] is BaseControl c && Owner != null) { c.OwnerComponent = null; Owner.Controls.Remove(c); }
            base.RemoveItem(index);
        }
        protected override void ClearItems() { while (Count > 0) RemoveItem(Count - 1); }
        internal string ToScript() => Count == 0 ? null : "[" + string.Join(",", this.Select(i => ConfigWriter.Value(i))) + "]";
    }

    public class ItemsCollection<T> : BaseItemCollection<T>
    {
        public ItemsCollection() { }
        internal ItemsCollection(BaseControl owner) : base(owner) { }
    }

    internal static class Cfg
    {
        public static KeyValuePair<string, string> P(string k, string v) => new KeyValuePair<string, string>(k, v);
        public static void Ev(ConfigOptionsCollection c, object listeners, object directEvents)
        {
            c.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, listeners));
            c.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, directEvents));
        }
        public static string Layout(string l)
        {
            if (string.IsNullOrEmpty(l)) return l;
            l = l.ToLowerInvariant();
            return l.EndsWith("layout") && l.Length > 6 ? l.Substring(0, l.Length - 6) : l;
        }
    }

    public abstract class AbstractComponent : Observable
    {
        ContentContainer content;
        ITemplate contentTemplate;
        ComponentLoader loader;
        ItemsCollection<Plugin> plugins;

        public virtual string XType => "component";
        public override string InstanceOf => "Ext.Component";

        public override Unit Width { get => State.Get("width", Unit.Empty); set => State.Set("width", value); }
        public override Unit Height { get => State.Get("height", Unit.Empty); set => State.Set("height", value); }
        public bool Hidden { get => State.Get("hidden", false); set => State.Set("hidden", value); }
        public bool Disabled { get => State.Get("disabled", false); set => State.Set("disabled", value); }
        public string Cls { get => State.Get("cls", ""); set => State.Set("cls", value); }
        public string StyleSpec { get => State.Get("style", ""); set => State.Set("style", value); }
        public string Html { get => State.Get("html", ""); set => State.Set("html", value); }
        public bool? Border { get => State.Get<bool?>("border", null); set => State.Set("border", value); }
        public int Flex { get => State.Get("flex", 0); set => State.Set("flex", value); }
        public Region? Region { get => State.Get<Region?>("region", null); set => State.Set("region", value); }
        public string Margin { get => State.Get("margin", ""); set => State.Set("margin", value); }
        public string Padding { get => State.Get("padding", ""); set => State.Set("padding", value); }
        public string Anchor { get => State.Get("anchor", ""); set => State.Set("anchor", value); }
        public string ItemID { get => State.Get("itemId", ""); set => State.Set("itemId", value); }
        public bool Split { get => State.Get("split", false); set => State.Set("split", value); }
        public bool Frame { get => State.Get("frame", false); set => State.Set("frame", value); }
        public string Overlay { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ComponentLoader Loader { get => loader ?? (loader = new ComponentLoader()); set { loader = value; } }

        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Plugin> Plugins => plugins ?? (plugins = new ItemsCollection<Plugin>(this));

        /// <summary>ASP.NET controls shown in the component's body (the &lt;Content&gt; of markup).</summary>
        [Browsable(false), JsonIgnore]
        public ControlCollection ContentControls => ContentHolder.Controls;

        ContentContainer ContentHolder
        {
            get
            {
                if (content == null) { content = new ContentContainer(); Controls.Add(content); }
                return content;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single), Browsable(false)]
        public ITemplate Content
        {
            get => contentTemplate;
            set { contentTemplate = value; value?.InstantiateIn(ContentHolder); }
        }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("width", Unit.Empty, Width);
                c.Add("height", Unit.Empty, Height);
                c.Add("hidden", false, Hidden);
                c.Add("disabled", false, Disabled);
                c.Add("cls", "", Cls);
                c.Add("style", "", StyleSpec);
                c.Add("html", "", Html);
                c.Add("border", null, Border);
                c.Add("flex", 0, Flex);
                c.Add("region", new ConfigOption("region", new SerializationOptions("region", JsonMode.ToLower), null, Region));
                c.Add("margin", "", Margin);
                c.Add("padding", "", Padding);
                c.Add("anchor", "", Anchor);
                c.Add("itemId", "", ItemID);
                c.Add("split", false, Split);
                c.Add("frame", false, Frame);
                c.Add("loader", null, loader);
                c.Add("plugins", new ConfigOption("plugins", new SerializationOptions("plugins", typeof(ItemCollectionJsonConverter)), null, plugins));
                return c;
            }
        }

        internal override IEnumerable<KeyValuePair<string, string>> ExtraConfig()
        {
            if (ClientID != null) yield return Cfg.P("id", JsonConvert.ToString(ClientID));
            yield return Cfg.P("xtype", JsonConvert.ToString(XType));
            if (content != null && content.HasControls()) yield return Cfg.P("contentEl", JsonConvert.ToString(ClientID + "_Content"));
            if (OwnerComponent == null && NeedsPlaceholder) yield return Cfg.P("renderTo", JsonConvert.ToString(ClientID + "_Container"));
        }

        public override string ToScript() => ToConfig();
        internal override bool NeedsPlaceholder => true;

        public void SetSize(int width, int height) { Width = width; Height = height; Call("setSize", width, height); }
        public void SetWidth(int width) { Width = width; Call("setWidth", width); }
        public void SetHeight(int height) { Height = height; Call("setHeight", height); }
        public void Disable() { Disabled = true; Call("disable"); }
        public void Enable() { Disabled = false; Call("enable"); }
        public void SetDisabled(bool disabled) { Disabled = disabled; Call("setDisabled", disabled); }
        public void SetVisible(bool visible) { Hidden = !visible; Call("setVisible", visible); }
        public virtual void Show() { Hidden = false; Call("show"); }
        public virtual void Hide() { Hidden = true; Call("hide"); }
        public void Update(string html) { Html = html; Call("update", html); }
        public void AddCls(string cls) => Call("addCls", cls);
        public void RemoveCls(string cls) => Call("removeCls", cls);
        /// <summary>Destroys the client component and creates it again from the server config.</summary>
        public void ReRender() => Render();
    }

    public abstract class ComponentBase : AbstractComponent
    {
        public bool AutoScroll { get => State.Get("autoScroll", false); set => State.Set("autoScroll", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get { var c = base.ConfigOptions; c.Add("autoScroll", false, AutoScroll); return c; }
        }
    }

    public class Component : ComponentBase
    {
        AbstractComponentListeners listeners;
        AbstractComponentDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentListeners Listeners => listeners ?? (listeners = new AbstractComponentListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentDirectEvents DirectEvents => directEvents ?? (directEvents = new AbstractComponentDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    /// <summary>The state of the items goes back to the item of the same ID (an item removed or added between requests takes no other's state).</summary>
    [ViewStateModeById]
    public abstract class AbstractContainer : ComponentBase
    {
        ItemsCollection<AbstractComponent> items;

        public override string XType => "container";
        public override string InstanceOf => "Ext.container.Container";

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<AbstractComponent> Items => items ?? (items = new ItemsCollection<AbstractComponent>(this));

        public string Layout { get => State.Get("layout", ""); set => State.Set("layout", value); }
        public string DefaultAnchor { get => State.Get("defaultAnchor", ""); set => State.Set("defaultAnchor", value); }
        public string Defaults { get => State.Get("defaults", ""); set => State.Set("defaults", value); }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("layout", "", Cfg.Layout(Layout));
                c.Add("defaultAnchor", "", DefaultAnchor);
                c.Add("defaults", new ConfigOption("defaults", new SerializationOptions("defaults", JsonMode.Raw), "", Defaults));
                c.Add("items", new ConfigOption("items", new SerializationOptions("items", typeof(ItemCollectionJsonConverter)), null, items));
                return c;
            }
        }

        /// <summary>Adds an item; with render during a DirectEvent it is also added to the client container (a window shows on the container's next layout).</summary>
        public void Add(AbstractComponent component, bool render)
        {
            component.BeingAdded = render && X.IsAjaxRequest;
            Items.Add(component);
            component.BeingAdded = false;
            if (render && X.IsAjaxRequest)
            {
                var me = this;
                component.RenderRequested = true;
                ScriptQueue.Current.Add(new Func<string>(() => "Ext.net.destroy(" + JsonConvert.ToString(component.ClientID) + ");" + component.HtmlScript() + me.ClientRef + ".add(" + Tokens.Replace(component.ToConfig(), component) + ");" + (component is AbstractWindow ? me.ClientRef + ".updateLayout();" : "") + ResourceManager.NestedScripts(component)));
            }
        }
        public void Add(AbstractComponent component) => Add(component, false);

        public void RemoveAll() { Items.Clear(); if (X.IsAjaxRequest) Call("removeAll"); }
        public void UpdateLayout() => Call("updateLayout");
    }

    public class Container : AbstractContainer
    {
        ContainerListeners listeners;
        ContainerDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerListeners Listeners => listeners ?? (listeners = new ContainerListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerDirectEvents DirectEvents => directEvents ?? (directEvents = new ContainerDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class Viewport : AbstractContainer
    {
        ContainerListeners listeners;
        ContainerDirectEvents directEvents;
        public override string XType => "viewport";
        public override string InstanceOf => "Ext.container.Viewport";
        internal override bool NeedsPlaceholder => false;
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerListeners Listeners => listeners ?? (listeners = new ContainerListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerDirectEvents DirectEvents => directEvents ?? (directEvents = new ContainerDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class PanelHeader : IScriptable
    {
        public string PaddingSpec { get; set; }
        public string Cls { get; set; }
        public string ToScript()
        {
            var p = new List<string>();
            if (!string.IsNullOrEmpty(PaddingSpec)) p.Add("padding:" + JsonConvert.ToString(PaddingSpec));
            if (!string.IsNullOrEmpty(Cls)) p.Add("cls:" + JsonConvert.ToString(Cls));
            return "{" + string.Join(",", p) + "}";
        }
    }

    public abstract class AbstractPanel : AbstractContainer
    {
        ItemsCollection<Toolbar> topBar, bottomBar;
        ItemsCollection<ButtonBase> buttons;

        public override string XType => "panel";
        public override string InstanceOf => "Ext.panel.Panel";

        public virtual string Title { get => State.Get("title", ""); set => State.Set("title", value); }
        public Icon Icon { get => State.Get("icon", Icon.None); set => State.Set("icon", value); }
        public string IconCls { get => State.Get("iconCls", ""); set => State.Set("iconCls", value); }
        public string BodyStyle { get => State.Get("bodyStyle", ""); set => State.Set("bodyStyle", value); }
        public string BodyCls { get => State.Get("bodyCls", ""); set => State.Set("bodyCls", value); }
        public string BodyPadding { get => State.Get("bodyPadding", ""); set => State.Set("bodyPadding", value); }
        public bool Collapsible { get => State.Get("collapsible", false); set => State.Set("collapsible", value); }
        public bool Collapsed { get => State.Get("collapsed", false); set => State.Set("collapsed", value); }
        public bool? Header { get => State.Get<bool?>("header", null); set => State.Set("header", value); }
        public PanelHeader HeaderConfig { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Toolbar> TopBar => topBar ?? (topBar = new ItemsCollection<Toolbar>(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Toolbar> BottomBar => bottomBar ?? (bottomBar = new ItemsCollection<Toolbar>(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<ButtonBase> Buttons => buttons ?? (buttons = new ItemsCollection<ButtonBase>(this));

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("title", "", Title);
                c.Add("iconCls", "", Icon != Icon.None ? Icons.Cls(Icon) : IconCls);
                c.Add("bodyStyle", "", BodyStyle);
                c.Add("bodyCls", "", BodyCls);
                c.Add("bodyPadding", "", BodyPadding);
                c.Add("collapsible", false, Collapsible);
                c.Add("collapsed", false, Collapsed);
                c.Add("header", new ConfigOption("header", null, null, (object)HeaderConfig ?? Header));
                c.Add("tbar", null, topBar?.FirstOrDefault());
                c.Add("bbar", null, bottomBar?.FirstOrDefault());
                c.Add("buttons", new ConfigOption("buttons", new SerializationOptions("buttons", typeof(ItemCollectionJsonConverter)), null, buttons));
                return c;
            }
        }

        public void SetTitle(string title) { State.Set("title", title); Call("setTitle", title); }
        public void SetIconCls(string cls) { IconCls = cls; Call("setIconCls", cls); }
        public void Collapse() { Collapsed = true; Call("collapse"); }
        public void Expand() { Collapsed = false; Call("expand"); }
    }

    public class Panel : AbstractPanel
    {
        PanelListeners listeners;
        PanelDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public PanelListeners Listeners => listeners ?? (listeners = new PanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public PanelDirectEvents DirectEvents => directEvents ?? (directEvents = new PanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class TabPanel : AbstractPanel
    {
        TabPanelListeners listeners;
        TabPanelDirectEvents directEvents;
        public override string XType => "tabpanel";
        public override string InstanceOf => "Ext.tab.Panel";
        public int ActiveTabIndex { get => State.Get("activeTab", 0); set => State.Set("activeTab", value); }
        [PersistenceMode(PersistenceMode.InnerProperty)] public TabPanelListeners Listeners => listeners ?? (listeners = new TabPanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public TabPanelDirectEvents DirectEvents => directEvents ?? (directEvents = new TabPanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; c.Add("activeTab", 0, ActiveTabIndex); Cfg.Ev(c, Listeners, DirectEvents); return c; } }
        public void SetActiveTab(int index) { ActiveTabIndex = index; Call("setActiveTab", index); }
    }

    public abstract class FormPanelBase : AbstractPanel
    {
        ParameterCollection baseParams;
        public override string XType => "form";
        public override string InstanceOf => "Ext.form.Panel";
        [PersistenceMode(PersistenceMode.InnerProperty)] public ParameterCollection BaseParams => baseParams ?? (baseParams = new ParameterCollection());
        public string Url { get => State.Get("url", ""); set => State.Set("url", value); }
        public int LabelWidth { get => State.Get("labelWidth", 0); set => State.Set("labelWidth", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("url", "", string.IsNullOrEmpty(Url) ? "" : ResolveUrl(Url));
                c.Add("baseParams", null, baseParams == null || baseParams.Count == 0 ? null : new JRawValue(baseParams.ToJson()));
                c.Add("fieldDefaults", null, LabelWidth == 0 ? null : new JRawValue("{labelWidth:" + LabelWidth + "}"));
                return c;
            }
        }
        public void Reset() => Call("reset");
    }

    public class FormPanel : FormPanelBase
    {
        FormPanelListeners listeners;
        FormPanelDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public FormPanelListeners Listeners => listeners ?? (listeners = new FormPanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public FormPanelDirectEvents DirectEvents => directEvents ?? (directEvents = new FormPanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public abstract class AbstractWindow : AbstractPanel
    {
        public override string XType => "window";
        public override string InstanceOf => "Ext.window.Window";
        internal override bool NeedsPlaceholder => false;

        public bool Maximizable { get => State.Get("maximizable", false); set => State.Set("maximizable", value); }
        public bool Minimizable { get => State.Get("minimizable", false); set => State.Set("minimizable", value); }
        public bool Maximized { get => State.Get("maximized", false); set => State.Set("maximized", value); }
        public CloseAction CloseAction { get => State.Get("closeAction", CloseAction.Destroy); set => State.Set("closeAction", value); }
        public bool Modal { get => State.Get("modal", false); set => State.Set("modal", value); }
        public bool Closable { get => State.Get("closable", true); set => State.Set("closable", value); }
        public bool Resizable { get => State.Get("resizable", true); set => State.Set("resizable", value); }
        public bool Constrain { get => State.Get("constrain", false); set => State.Set("constrain", value); }
        public string ConstrainToElement { get => State.Get("constrainTo", ""); set => State.Set("constrainTo", value); }
        public bool Ghost { get => State.Get("ghost", true); set => State.Set("ghost", value); }
        public bool Shadow { get => State.Get("shadow", true); set => State.Set("shadow", value); }
        public bool Plain { get => State.Get("plain", false); set => State.Set("plain", value); }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("maximizable", false, Maximizable);
                c.Add("minimizable", false, Minimizable);
                c.Add("maximized", false, Maximized);
                c.Add("closeAction", new ConfigOption("closeAction", new SerializationOptions("closeAction", JsonMode.ToLower), CloseAction.Destroy, CloseAction));
                c.Add("modal", false, Modal);
                c.Add("closable", true, Closable);
                c.Add("resizable", true, Resizable);
                c.Add("constrain", false, Constrain);
                c.Add("constrainTo", "", ConstrainToElement);
                c.Add("ghost", true, Ghost);
                c.Add("shadow", true, Shadow);
                c.Add("plain", false, Plain);
                c.Add("autoShow", false, !Hidden);
                return c;
            }
        }

        public void Close() => Call("close");
        public void Maximize() => Call("maximize");
        public void Restore() => Call("restore");
        public void Center() => Call("center");
    }

    public class Window : AbstractWindow
    {
        WindowListeners listeners;
        WindowDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public WindowListeners Listeners => listeners ?? (listeners = new WindowListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public WindowDirectEvents DirectEvents => directEvents ?? (directEvents = new WindowDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class Toolbar : AbstractContainer
    {
        ContainerListeners listeners;
        ContainerDirectEvents directEvents;
        public override string XType => "toolbar";
        public override string InstanceOf => "Ext.toolbar.Toolbar";
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerListeners Listeners => listeners ?? (listeners = new ContainerListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerDirectEvents DirectEvents => directEvents ?? (directEvents = new ContainerDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class ToolbarFill : ComponentBase { public override string XType => "tbfill"; public override string InstanceOf => "Ext.toolbar.Fill"; }
    public class ToolbarSeparator : ComponentBase { public override string XType => "tbseparator"; public override string InstanceOf => "Ext.toolbar.Separator"; }
    public class ToolbarSpacer : ComponentBase { public override string XType => "tbspacer"; public override string InstanceOf => "Ext.toolbar.Spacer"; }
    public class ToolbarTextItem : ComponentBase
    {
        public override string XType => "tbtext";
        public override string InstanceOf => "Ext.toolbar.TextItem";
        public string Text { get => State.Get("text", ""); set => State.Set("text", value); }
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; c.Add("text", "", Text); return c; } }
    }

    public class PagingToolbar : Toolbar
    {
        public override string XType => "pagingtoolbar";
        public override string InstanceOf => "Ext.toolbar.Paging";
        public bool DisplayInfo { get => State.Get("displayInfo", false); set => State.Set("displayInfo", value); }
        public string DisplayMsg { get => State.Get("displayMsg", ""); set => State.Set("displayMsg", value); }
        public string EmptyMsg { get => State.Get("emptyMsg", ""); set => State.Set("emptyMsg", value); }
        public string StoreID { get => State.Get("storeId", ""); set => State.Set("storeId", value); }
        public bool HideRefresh { get => State.Get("hideRefresh", false); set => State.Set("hideRefresh", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("displayInfo", false, DisplayInfo);
                c.Add("displayMsg", "", DisplayMsg);
                c.Add("emptyMsg", "", EmptyMsg);
                c.Add("store", new ConfigOption("store", new SerializationOptions("store", JsonMode.Raw), "", string.IsNullOrEmpty(StoreID) ? "" : "App." + Tokens.Resolve(StoreID, this)));
                c.Add("hideRefresh", false, HideRefresh);
                return c;
            }
        }
    }

    public class Menu : AbstractContainer
    {
        ContainerListeners listeners;
        ContainerDirectEvents directEvents;
        public override string XType => "menu";
        public override string InstanceOf => "Ext.menu.Menu";
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerListeners Listeners => listeners ?? (listeners = new ContainerListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ContainerDirectEvents DirectEvents => directEvents ?? (directEvents = new ContainerDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class MenuItem : ButtonBase
    {
        public override string XType => "menuitem";
        public override string InstanceOf => "Ext.menu.Item";
    }

    public class MenuSeparator : ComponentBase { public override string XType => "menuseparator"; public override string InstanceOf => "Ext.menu.Separator"; }

    public abstract class ButtonBase : ComponentBase
    {
        ButtonListeners listeners;
        ButtonDirectEvents directEvents;
        ItemsCollection<Menu> menu;
        public override string XType => "button";
        public override string InstanceOf => "Ext.button.Button";
        public string Text { get => State.Get("text", ""); set => State.Set("text", value); }
        public Icon Icon { get => State.Get("icon", Icon.None); set => State.Set("icon", value); }
        public string IconCls { get => State.Get("iconCls", ""); set => State.Set("iconCls", value); }
        public string ToolTip { get => State.Get("tooltip", ""); set => State.Set("tooltip", value); }
        public string Handler { get => State.Get("handler", ""); set => State.Set("handler", value); }
        public bool EnableToggle { get => State.Get("enableToggle", false); set => State.Set("enableToggle", value); }
        public bool Pressed { get => State.Get("pressed", false); set => State.Set("pressed", value); }
        public string Scale { get => State.Get("scale", ""); set => State.Set("scale", value); }
        public string IconAlign { get => State.Get("iconAlign", ""); set => State.Set("iconAlign", value); }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ButtonListeners Listeners => listeners ?? (listeners = new ButtonListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ButtonDirectEvents DirectEvents => directEvents ?? (directEvents = new ButtonDirectEvents(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Menu> Menu => menu ?? (menu = new ItemsCollection<Menu>(this));
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("text", "", Text);
                c.Add("iconCls", "", Icon != Icon.None ? Icons.Cls(Icon) : IconCls);
                c.Add("tooltip", "", ToolTip);
                c.Add("handler", new ConfigOption("handler", new SerializationOptions("handler", JsonMode.Raw), "", string.IsNullOrEmpty(Handler) ? "" : "function(item,e){" + Handler + "\n}"));
                c.Add("enableToggle", false, EnableToggle);
                c.Add("pressed", false, Pressed);
                c.Add("scale", "", Scale);
                c.Add("iconAlign", "", IconAlign);
                c.Add("menu", null, menu?.FirstOrDefault());
                Cfg.Ev(c, Listeners, DirectEvents);
                return c;
            }
        }
        public void SetText(string text) { Text = text; Call("setText", text); }
    }

    public class Button : ButtonBase { }

    public class SplitButton : ButtonBase
    {
        public override string XType => "splitbutton";
        public override string InstanceOf => "Ext.button.Split";
    }

    /// <summary>A button drawn as a link.</summary>
    public class LinkButton : ButtonBase
    {
        public override string XType => "button";
        public override ConfigOptionsCollection ConfigOptions
        {
            get { var c = base.ConfigOptions; if (!c.ContainsKey("cls") || string.IsNullOrEmpty(Cls)) c.Add("cls", "", "x-btn-link"); c.Add("ui", "", "default-toolbar"); return c; }
        }
    }

    public class HyperLink : ComponentBase
    {
        public override string XType => "component";
        public string Text { get => State.Get("text", ""); set => State.Set("text", value); }
        public string NavigateUrl { get => State.Get("url", ""); set => State.Set("url", value); }
        public string Target { get => State.Get("target", ""); set => State.Set("target", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("autoEl", null, new Dictionary<string, string> { ["tag"] = "a", ["href"] = ResolveUrl(NavigateUrl), ["target"] = Target, ["html"] = Text });
                return c;
            }
        }
    }

    public class LabelBase : ComponentBase
    {
        public override string XType => "label";
        public override string InstanceOf => "Ext.form.Label";
        public string Text { get => State.Get("text", ""); set => State.Set("text", value); }
        public string Format { get => State.Get("format", ""); set => State.Set("format", value); }
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; c.Add("text", "", Text); return c; } }
        public void SetText(string text) { Text = text; Call("setText", text); }
    }

    public class Label : LabelBase
    {
        AbstractComponentListeners listeners;
        AbstractComponentDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentListeners Listeners => listeners ?? (listeners = new AbstractComponentListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentDirectEvents DirectEvents => directEvents ?? (directEvents = new AbstractComponentDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class ImageBase : ComponentBase
    {
        public override string XType => "image";
        public override string InstanceOf => "Ext.Img";
        public string ImageUrl { get => State.Get("src", ""); set => State.Set("src", value); }
        public string AlternateText { get => State.Get("alt", ""); set => State.Set("alt", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get { var c = base.ConfigOptions; c.Add("src", "", string.IsNullOrEmpty(ImageUrl) ? "" : ResolveUrl(ImageUrl)); c.Add("alt", "", AlternateText); return c; }
        }
        public void SetImageUrl(string url) { ImageUrl = url; Call("setSrc", ResolveUrl(url)); }
    }

    public class Image : ImageBase
    {
        AbstractComponentListeners listeners;
        AbstractComponentDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentListeners Listeners => listeners ?? (listeners = new AbstractComponentListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentDirectEvents DirectEvents => directEvents ?? (directEvents = new AbstractComponentDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    /// <summary>A template (Ext.XTemplate) of client scripts, reachable as App.&lt;ID&gt;.</summary>
    public class XTemplate : Observable
    {
        public override string InstanceOf => "Ext.XTemplate";
        public string Html { get => State.Get("html", ""); set => State.Set("html", value); }
        public override string ToScript() => "new Ext.XTemplate(" + JsonConvert.ToString(Html ?? "") + ")";
        internal override string CreateScript() => "Ext.net.register(" + ToScript() + "," + JsonConvert.ToString(ClientID) + ");";
        public void Overwrite(string target, object data) => AddScript(ClientRef + ".overwrite(" + JsonConvert.ToString(target) + "," + JSON.Serialize(data) + ");");
    }

    /// <summary>Plugins are non-visual observables, configured inline in their component's plugins.</summary>
    public abstract class Plugin : Observable
    {
        public override string InstanceOf => "Ext.plugin.Abstract";
    }

    public class ComponentLoader : IScriptable
    {
        ComponentLoaderListeners listeners;
        LoadMask loadMask;
        ParameterCollection parameters;
        public string Url { get; set; }
        public LoadMode Mode { get; set; } = LoadMode.Html;
        public bool AutoLoad { get; set; } = true;
        public bool DisableCaching { get; set; }
        public bool Scripts { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)] public LoadMask LoadMask => loadMask ?? (loadMask = new LoadMask());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ComponentLoaderListeners Listeners => listeners ?? (listeners = new ComponentLoaderListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ParameterCollection Params => parameters ?? (parameters = new ParameterCollection());

        public string ToScript()
        {
            if (string.IsNullOrEmpty(Url)) return null;
            var url = Url.StartsWith("~") ? System.Web.VirtualPathUtility.ToAbsolute(Url) : Url;
            var p = new List<string> { "url:" + JsonConvert.ToString(url), "autoLoad:" + (AutoLoad ? "true" : "false"), "renderer:" + JsonConvert.ToString(Mode.ToString().ToLowerInvariant()) };
            if (Mode == LoadMode.Script || Scripts) p.Add("scripts:true");
            if (DisableCaching) p.Add("disableCaching:true");
            if (loadMask != null && loadMask.ShowMask) p.Add("loadMask:" + (loadMask.Msg != null ? "{msg:" + JsonConvert.ToString(loadMask.Msg) + "}" : "true"));
            if (parameters != null && parameters.Count > 0) p.Add("params:" + parameters.ToJson());
            var l = listeners?.ToScript();
            if (l != null && l != "{}") p.Add("listeners:" + l);
            return "{" + string.Join(",", p) + "}";
        }
    }

    public class LoadMask
    {
        public bool ShowMask { get; set; }
        public string Msg { get; set; }
    }

    #region Drawing

    public enum SpriteType { Image, Rect, Circle, Text, Path }

    public class SpriteAttributes
    {
        public int? Height { get; set; }
        public int? Width { get; set; }
        public string Src { get; set; }
        public SpriteType Type { get; set; }
        public int? X { get; set; }
        public int? Y { get; set; }
        public string Fill { get; set; }
    }

    public class Sprite : SpriteAttributes, IScriptable
    {
        public string SpriteID { get; set; }
        internal DrawComponent Owner;
        public string ToScript()
        {
            var d = new Dictionary<string, object> { ["type"] = Type.ToString().ToLowerInvariant() };
            if (SpriteID != null) d["id"] = SpriteID;
            if (Height != null) d["height"] = Height;
            if (Width != null) d["width"] = Width;
            if (Src != null) d["src"] = Src.StartsWith("~") ? System.Web.VirtualPathUtility.ToAbsolute(Src) : Src;
            if (X != null) d["x"] = X;
            if (Y != null) d["y"] = Y;
            if (Fill != null) d["fillStyle"] = Fill;
            return JSON.Serialize(d);
        }
        /// <summary>Shows or hides the sprite on the client.</summary>
        public void Show(bool redraw)
        {
            if (Owner == null || SpriteID == null) return;
            X_Script(Owner.ClientRef + ".getSurface().get(" + JsonConvert.ToString(SpriteID) + ").setAttributes({hidden:false});" + (redraw ? Owner.ClientRef + ".renderFrame();" : ""));
        }
        static void X_Script(string s) => ScriptQueue.Add(s);
    }

    public class DrawComponent : ComponentBase
    {
        readonly List<Sprite> sprites = new List<Sprite>();
        AbstractComponentListeners listeners;
        AbstractComponentDirectEvents directEvents;
        public override string XType => "draw";
        public override string InstanceOf => "Ext.draw.Component";
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentListeners Listeners => listeners ?? (listeners = new AbstractComponentListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public AbstractComponentDirectEvents DirectEvents => directEvents ?? (directEvents = new AbstractComponentDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("sprites", null, sprites.Count == 0 ? null : new JRawValue("[" + string.Join(",", sprites.Select(s => s.ToScript())) + "]"));
                Cfg.Ev(c, Listeners, DirectEvents);
                return c;
            }
        }
        public void Add(Sprite sprite)
        {
            sprite.Owner = this;
            sprites.Add(sprite);
            if (X.IsAjaxRequest) AddScript(ClientRef + ".getSurface().add(" + sprite.ToScript() + ");" + ClientRef + ".renderFrame();");
        }
        public void RemoveAll()
        {
            sprites.Clear();
            if (X.IsAjaxRequest) AddScript(ClientRef + ".getSurface().removeAll(true);" + ClientRef + ".renderFrame();");
        }
    }

    #endregion
}
