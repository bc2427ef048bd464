// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Stores and their read requests, models, grids, columns, property grid, tree panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ext.Net
{
    public enum ModelFieldType { Auto, String, Int, Float, Boolean, Date }
    public enum SortDirection { ASC, DESC, Default }

    public class ModelField : IScriptable
    {
        public ModelField() { }
        public ModelField(string name) { Name = name; }
        public ModelField(string name, ModelFieldType type) { Name = name; Type = type; }
        public string Name { get; set; }
        public ModelFieldType Type { get; set; }
        public string Mapping { get; set; }
        public string DateFormat { get; set; }
        public string ToScript()
        {
            var d = new Dictionary<string, object> { ["name"] = Name };
            if (Type != ModelFieldType.Auto) d["type"] = Type.ToString().ToLowerInvariant();
            if (!string.IsNullOrEmpty(Mapping)) d["mapping"] = Mapping;
            if (!string.IsNullOrEmpty(DateFormat)) d["dateFormat"] = DateFormat;
            return JSON.Serialize(d);
        }
    }

    public class ModelFieldCollection : Collection<ModelField>
    {
        public void AddRange(IEnumerable<ModelField> fields) { foreach (var f in fields.ToList()) Add(f); }
    }

    public class Model
    {
        ModelFieldCollection fields;
        public string IDProperty { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ModelFieldCollection Fields => fields ?? (fields = new ModelFieldCollection());
    }

    public class DataSorter
    {
        public DataSorter() { }
        public string Property { get; set; }
        public SortDirection Direction { get; set; } = SortDirection.ASC;
    }

    public class DataFilter
    {
        public string Property { get; set; }
        public string Value { get; set; }
        public string Operator { get; set; }
    }

    public class MetaConfig : IScriptable
    {
        public List<ModelField> Fields { get; } = new List<ModelField>();
        public List<ColumnBase> Columns { get; } = new List<ColumnBase>();
        public string ToScript() =>
            "{fields:[" + string.Join(",", Fields.Select(f => f.ToScript())) + "],columns:[" + string.Join(",", Columns.Select(c => c.ToConfig())) + "]}";
    }

    /// <summary>The paging, sorting and filtering of a store read (Ext JS params page, start, limit, sort, filter).</summary>
    public class StoreRequestParameters
    {
        public StoreRequestParameters(HttpContext context)
        {
            var r = context.Request;
            Init(n => r[n]);
        }
        public StoreRequestParameters(Dictionary<string, object> parameters)
        {
            Init(n => parameters != null && parameters.TryGetValue(n, out var v) && v != null ? (v is string s ? s : v is JToken t ? t.ToString(Formatting.None) : JSON.Serialize(v)) : null);
        }
        public StoreRequestParameters(string json) : this(string.IsNullOrEmpty(json) ? new Dictionary<string, object>() : JSON.Deserialize<Dictionary<string, object>>(json)) { }

        void Init(Func<string, string> get)
        {
            int I(string n, int d) => int.TryParse(get(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : d;
            Start = I("start", 0);
            Limit = I("limit", 0);
            Page = I("page", Limit > 0 ? Start / Limit + 1 : 1);
            Sort = ParseSort(get("sort"), get("dir"));
            Filter = ParseFilter(get("filter"));
        }

        static DataSorter[] ParseSort(string sort, string dir)
        {
            if (string.IsNullOrEmpty(sort)) return new DataSorter[0];
            if (!sort.TrimStart().StartsWith("["))
                return new[] { new DataSorter { Property = sort, Direction = string.Equals(dir, "DESC", StringComparison.OrdinalIgnoreCase) ? SortDirection.DESC : SortDirection.ASC } };
            return JArray.Parse(sort).OfType<JObject>().Select(o => new DataSorter
            {
                Property = (string)o["property"],
                Direction = string.Equals((string)o["direction"], "DESC", StringComparison.OrdinalIgnoreCase) ? SortDirection.DESC : SortDirection.ASC
            }).ToArray();
        }

        static DataFilter[] ParseFilter(string filter)
        {
            if (string.IsNullOrEmpty(filter) || !filter.TrimStart().StartsWith("[")) return new DataFilter[0];
            return JArray.Parse(filter).OfType<JObject>().Select(o => new DataFilter
            {
                Property = (string)(o["property"] ?? o["field"]),
                Value = o["value"] == null ? null : o["value"].Type == JTokenType.String ? (string)o["value"] : o["value"].ToString(Formatting.None),
                Operator = (string)o["operator"]
            }).ToArray();
        }

        public int Page { get; protected set; }
        public int Start { get; protected set; }
        public int Limit { get; protected set; }
        public DataSorter[] Sort { get; protected set; }
        public DataFilter[] Filter { get; protected set; }
    }

    public class StoreReadDataEventArgs : EventArgs
    {
        internal StoreReadDataEventArgs(StoreRequestParameters p, ParameterCollection parameters)
        {
            Page = p.Page; Start = p.Start; Limit = p.Limit; Sort = p.Sort; Filter = p.Filter; Parameters = parameters;
        }
        public int Page { get; }
        public int Start { get; }
        public int Limit { get; }
        public DataSorter[] Sort { get; }
        public DataFilter[] Filter { get; }
        public ParameterCollection Parameters { get; }
        public int Total { get; set; } = -1;
        public MetaConfig MetaData { get; set; }
    }

    public delegate void StoreReadDataEventHandler(object sender, StoreReadDataEventArgs e);

    public abstract class AbstractProxy : IScriptable
    {
        Collection<JsonReader> reader;
        ParameterCollection extraParams;
        [PersistenceMode(PersistenceMode.InnerProperty)] public Collection<JsonReader> Reader => reader ?? (reader = new Collection<JsonReader>());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ParameterCollection ExtraParams => extraParams ?? (extraParams = new ParameterCollection());
        internal abstract string Type { get; }
        internal virtual IEnumerable<string> Parts() { yield break; }
        public string ToScript()
        {
            var p = new List<string> { "type:" + JsonConvert.ToString(Type) };
            p.AddRange(Parts());
            if (reader != null && reader.Count > 0) p.Add("reader:" + reader[0].ToScript());
            if (extraParams != null && extraParams.Count > 0) p.Add("extraParams:" + extraParams.ToJson());
            return "{" + string.Join(",", p) + "}";
        }
    }

    public class AjaxProxy : AbstractProxy
    {
        public string Url { get; set; }
        public bool Json { get; set; }
        public string Method { get; set; }
        internal override string Type => "ajax";
        internal override IEnumerable<string> Parts()
        {
            yield return "url:" + JsonConvert.ToString(Url != null && Url.StartsWith("~") ? VirtualPathUtility.ToAbsolute(Url) : Url);
            if (!string.IsNullOrEmpty(Method)) yield return "actionMethods:{read:" + JsonConvert.ToString(Method) + "}";
        }
    }

    /// <summary>Reads through the page: the store's ReadData handler answers.</summary>
    public class PageProxy : AbstractProxy
    {
        internal string Control;
        internal override string Type => "netpage";
        internal override IEnumerable<string> Parts() { yield return "control:" + JsonConvert.ToString(Control); }
    }

    public class JsonReader : IScriptable
    {
        public string RootProperty { get; set; }
        public string Root { get => RootProperty; set => RootProperty = value; }
        public string TotalProperty { get; set; }
        public string IDProperty { get; set; }
        public string MessageProperty { get; set; }
        public string ToScript()
        {
            var p = new List<string> { "type:\"json\"" };
            if (!string.IsNullOrEmpty(RootProperty)) p.Add("rootProperty:" + JsonConvert.ToString(RootProperty));
            if (!string.IsNullOrEmpty(TotalProperty)) p.Add("totalProperty:" + JsonConvert.ToString(TotalProperty));
            if (!string.IsNullOrEmpty(IDProperty)) p.Add("idProperty:" + JsonConvert.ToString(IDProperty));
            if (!string.IsNullOrEmpty(MessageProperty)) p.Add("messageProperty:" + JsonConvert.ToString(MessageProperty));
            return "{" + string.Join(",", p) + "}";
        }
    }

    public abstract class StoreBase : Observable
    {
        ItemsCollection<Model> model;
        Collection<AbstractProxy> proxy;
        ParameterCollection parameters;
        StoreListeners listeners;
        object dataSource;

        public override string InstanceOf => "Ext.data.Store";
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Model> Model => model ?? (model = new ItemsCollection<Model>(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public Collection<AbstractProxy> Proxy => proxy ?? (proxy = new Collection<AbstractProxy>());
        /// <summary>Parameters added to each read (Raw ones are evaluated on the client).</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)] public ParameterCollection Parameters => parameters ?? (parameters = new ParameterCollection());
        [PersistenceMode(PersistenceMode.InnerProperty)] public StoreListeners Listeners => listeners ?? (listeners = new StoreListeners());

        public event StoreReadDataEventHandler ReadData;

        public int PageSize { get => State.Get("pageSize", 0); set => State.Set("pageSize", value); }
        public bool RemoteSort { get => State.Get("remoteSort", false); set => State.Set("remoteSort", value); }
        public bool RemoteFilter { get => State.Get("remoteFilter", false); set => State.Set("remoteFilter", value); }
        public bool AutoLoad { get => State.Get("autoLoad", true); set => State.Set("autoLoad", value); }
        public bool RemotePaging { get => State.Get("remotePaging", false); set => State.Set("remotePaging", value); }

        [Browsable(false)] public object DataSource { get => dataSource; set => dataSource = value; }
        /// <summary>The records (a DataTable, a DataView or any list of objects).</summary>
        [Browsable(false)] public object Data { get; set; }

        public void DataBind()
        {
            Data = dataSource;
            if (X.IsAjaxRequest && !reading) Call("loadData", new JRawValue(Rows(Data)));
        }

        public void LoadData(object data) => Call("loadData", new JRawValue(Rows(data)));
        public void Reload() => Call("reload");

        internal static string Rows(object data)
        {
            switch (data)
            {
                case null: return "[]";
                case DataTable t: return Rows(t.DefaultView);
                case DataView v:
                    var cols = v.Table.Columns.Cast<DataColumn>().ToList();
                    return JSON.Serialize(v.Cast<DataRowView>().Select(r => cols.ToDictionary(c => c.ColumnName, c => r[c.ColumnName] is DBNull ? null : r[c.ColumnName])).ToList());
                default: return JSON.Serialize(data);
            }
        }

        bool reading;

        /// <summary>A read request of the client store: the server handler gives the page of data.</summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != "read") { base.RaisePostBackEvent(eventArgument); return; }
            var all = DirectRequest.ExtraParams();
            var dict = all.ToDictionary(p => p.Name, p => (object)p.Value);
            var args = new StoreReadDataEventArgs(new StoreRequestParameters(dict), all);
            reading = true;
            try { ReadData?.Invoke(this, args); } finally { reading = false; }
            var rows = Rows(Data);
            var total = args.Total >= 0 ? args.Total : JArray.Parse(rows).Count;
            HttpContext.Current.Items["Ext.Net.Result"] = "{\"data\":" + rows + ",\"total\":" + total + (args.MetaData != null ? ",\"metaData\":" + args.MetaData.ToScript() : "") + "}";
        }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                var m = model?.FirstOrDefault();
                c.Add("fields", null, m == null || m.Fields.Count == 0 ? null : new JRawValue("[" + string.Join(",", m.Fields.Select(f => f.ToScript())) + "]"));
                c.Add("idProperty", null, m?.IDProperty);
                c.Add("pageSize", 0, PageSize);
                c.Add("remoteSort", false, RemoteSort || ReadData != null);
                c.Add("remoteFilter", false, RemoteFilter || ReadData != null);
                c.Add("autoLoad", false, ReadData != null || proxy?.Count > 0 ? AutoLoad : false);
                var px = proxy?.FirstOrDefault();
                if (px is PageProxy pp) pp.Control = UniqueID;
                c.Add("proxy", null, px != null ? (object)px : ReadData != null ? new JRawValue("{type:\"netpage\",control:" + JsonConvert.ToString(UniqueID) + "}") : null);
                c.Add("data", null, px == null && ReadData == null && (Data ?? dataSource) != null ? new JRawValue(Rows(Data ?? dataSource)) : null);
                c.Add("netParams", null, parameters != null && parameters.Count > 0 ? new JRawValue("function(){return " + parameters.ToJson() + ";}") : null);
                c.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, Listeners));
                return c;
            }
        }

        internal override IEnumerable<KeyValuePair<string, string>> ExtraConfig() { yield return Cfg.P("storeId", JsonConvert.ToString(ClientID)); }

        public override string ToScript() => ToConfig();
    }

    public class Store : StoreBase { }

    public class Renderer : IScriptable
    {
        public string Fn { get; set; }
        public string Handler { get; set; }
        public string ToScript() => !string.IsNullOrEmpty(Fn) ? Fn : string.IsNullOrEmpty(Handler) ? null : "function(value,metadata,record,rowIndex,colIndex,store,view){" + Handler + "\n}";
    }

    public abstract class ColumnBase : ComponentBase
    {
        public override string XType => "gridcolumn";
        public override string InstanceOf => "Ext.grid.column.Column";
        internal override bool NeedsPlaceholder => false;
        public string DataIndex { get => State.Get("dataIndex", ""); set => State.Set("dataIndex", value); }
        public string Text { get => State.Get("text", ""); set => State.Set("text", value); }
        public bool MenuDisabled { get => State.Get("menuDisabled", false); set => State.Set("menuDisabled", value); }
        public bool Sortable { get => State.Get("sortable", true); set => State.Set("sortable", value); }
        public bool Hideable { get => State.Get("hideable", true); set => State.Set("hideable", value); }
        public Alignment Align { get => State.Get("align", Alignment.Left); set => State.Set("align", value); }
        public Renderer Renderer { get; set; }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("dataIndex", "", DataIndex);
                c.Add("text", "", Text);
                c.Add("menuDisabled", false, MenuDisabled);
                c.Add("sortable", true, Sortable);
                c.Add("hideable", true, Hideable);
                c.Add("align", new ConfigOption("align", new SerializationOptions("align", JsonMode.ToLower), Alignment.Left, Align));
                c.Add("renderer", null, Renderer);
                return c;
            }
        }
    }

    public class Column : ColumnBase { }

    public class DateColumn : ColumnBase
    {
        public override string XType => "datecolumn";
        public override string InstanceOf => "Ext.grid.column.Date";
        public string Format { get => State.Get("format", ""); set => State.Set("format", value); }
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; c.Add("format", "", DateFormats.ToExt(Format)); return c; } }
    }

    public class ColumnModel
    {
        internal BaseControl Owner;
        ItemsCollection<ColumnBase> columns;
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<ColumnBase> Columns => columns ?? (columns = new ItemsCollection<ColumnBase>(Owner));
    }

    public abstract class SelectionModel : IScriptable
    {
        public string Mode { get; set; }
        internal abstract string Type { get; }
        public string ToScript() => "{type:" + JsonConvert.ToString(Type) + (string.IsNullOrEmpty(Mode) ? "" : ",mode:" + JsonConvert.ToString(Mode.ToUpperInvariant())) + "}";
    }
    public class RowSelectionModel : SelectionModel { internal override string Type => "rowmodel"; }
    public class CheckboxSelectionModel : SelectionModel { internal override string Type => "checkboxmodel"; }
    public class CellSelectionModel : SelectionModel { internal override string Type => "cellmodel"; }

    public abstract class GridPanelBase : AbstractPanel
    {
        ItemsCollection<Store> store;
        ColumnModel columnModel;
        Collection<SelectionModel> selectionModel;

        public override string XType => "grid";
        public override string InstanceOf => "Ext.grid.Panel";

        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Store> Store => store ?? (store = new ItemsCollection<Store>(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public ColumnModel ColumnModel => columnModel ?? (columnModel = new ColumnModel { Owner = this });
        [PersistenceMode(PersistenceMode.InnerProperty)] public Collection<SelectionModel> SelectionModel => selectionModel ?? (selectionModel = new Collection<SelectionModel>());
        public string StoreID { get => State.Get("storeId", ""); set => State.Set("storeId", value); }
        public bool ForceFit { get => State.Get("forceFit", false); set => State.Set("forceFit", value); }
        public bool EnableColumnHide { get => State.Get("enableColumnHide", true); set => State.Set("enableColumnHide", value); }
        public bool EnableColumnMove { get => State.Get("enableColumnMove", true); set => State.Set("enableColumnMove", value); }

        /// <summary>The store of the grid (inline, or named by StoreID).</summary>
        public Store GetStore() => store?.FirstOrDefault() ?? (string.IsNullOrEmpty(StoreID) ? null : Tokens.FindControl(this, StoreID) as Store);

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                var st = store?.FirstOrDefault();
                c.Add("store", null, st != null ? (object)st : string.IsNullOrEmpty(StoreID) ? null : new JRawValue("App." + Tokens.Resolve(StoreID, this)));
                c.Add("columns", new ConfigOption("columns", new SerializationOptions("columns", typeof(ItemCollectionJsonConverter)), null, columnModel?.Columns));
                c.Add("selModel", null, selectionModel?.FirstOrDefault());
                c.Add("forceFit", false, ForceFit);
                c.Add("enableColumnHide", true, EnableColumnHide);
                c.Add("enableColumnMove", true, EnableColumnMove);
                return c;
            }
        }
    }

    public class GridPanel : GridPanelBase
    {
        GridPanelListeners listeners;
        GridPanelDirectEvents directEvents;
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridPanelListeners Listeners => listeners ?? (listeners = new GridPanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridPanelDirectEvents DirectEvents => directEvents ?? (directEvents = new GridPanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; Cfg.Ev(c, Listeners, DirectEvents); return c; } }
    }

    public class PropertyGridParameter : BaseParameter
    {
        ItemsCollection<Field> editor;
        public string DisplayName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Field> Editor => editor ?? (editor = new ItemsCollection<Field>());
        internal Field EditorField => editor?.FirstOrDefault();
    }

    public class PropertyGridParameterCollection : Collection<PropertyGridParameter>
    {
        public PropertyGridParameter this[string name] => this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class PropertyGrid : GridPanelBase
    {
        PropertyGridParameterCollection source;
        GridPanelListeners listeners;
        GridPanelDirectEvents directEvents;
        public override string XType => "propertygrid";
        public override string InstanceOf => "Ext.grid.property.Grid";
        [PersistenceMode(PersistenceMode.InnerProperty)] public PropertyGridParameterCollection Source => source ?? (source = new PropertyGridParameterCollection());

        /// <summary>The editors of the source are items of the grid (post back, events).</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (source != null)
                foreach (var p in source)
                    if (p.EditorField != null && p.EditorField.Parent == null) { p.EditorField.OwnerComponent = this; Controls.Add(p.EditorField); }
        }
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridPanelListeners Listeners => listeners ?? (listeners = new GridPanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridPanelDirectEvents DirectEvents => directEvents ?? (directEvents = new GridPanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                if (source != null)
                {
                    c.Add("source", null, new JRawValue("{" + string.Join(",", source.Select(p => JsonConvert.ToString(p.Name) + ":" + (p.Mode == ParameterMode.Raw ? p.Value : JsonConvert.ToString(p.Value ?? "")))) + "}"));
                    c.Add("sourceConfig", null, new JRawValue("{" + string.Join(",", source.Select(p =>
                        JsonConvert.ToString(p.Name) + ":{" + string.Join(",", new[] {
                            p.DisplayName != null ? "displayName:" + JsonConvert.ToString(p.DisplayName) : null,
                            p.EditorField != null ? "editor:Ext.widget(" + p.EditorField.ToConfig() + ")" : null }.Where(x => x != null)) + "}")) + "}"));
                }
                Cfg.Ev(c, Listeners, DirectEvents);
                return c;
            }
        }
    }

    #region Tree

    public class Node : IScriptable
    {
        NodeCollection children;
        ConfigItemCollection attrs;
        public string NodeID { get; set; }
        public string Text { get; set; }
        public bool Leaf { get; set; }
        public bool Expanded { get; set; }
        public bool? Checked { get; set; }
        public Icon Icon { get; set; }
        public string IconCls { get; set; }
        public string Qtip { get; set; }
        public string Cls { get; set; }
        public string Href { get; set; }
        public bool AllowDrag { get; set; } = true;
        [PersistenceMode(PersistenceMode.InnerProperty)] public NodeCollection Children => children ?? (children = new NodeCollection());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ConfigItemCollection CustomAttributes => attrs ?? (attrs = new ConfigItemCollection());
        public string ToScript()
        {
            var p = new List<string>();
            void A(string k, object v) { if (v != null) p.Add(JsonConvert.ToString(k) + ":" + (v is string s ? JsonConvert.ToString(s) : v is bool b ? (b ? "true" : "false") : v.ToString())); }
            A("id", NodeID); A("text", Text);
            if (Leaf) A("leaf", true);
            if (Expanded) A("expanded", true);
            if (Checked != null) A("checked", Checked.Value);
            A("iconCls", Icon != Icon.None ? Icons.Cls(Icon) : IconCls); A("qtip", Qtip); A("cls", Cls); A("href", Href);
            if (!AllowDrag) A("allowDrag", false);
            if (attrs != null) p.AddRange(attrs.Pairs().Select(kv => JsonConvert.ToString(kv.Key) + ":" + kv.Value));
            if (children != null && (children.Count > 0 || Expanded)) p.Add("children:" + children.ToJson());
            return "{" + string.Join(",", p) + "}";
        }
    }

    public class NodeCollection : Collection<Node>
    {
        public string ToJson() => "[" + string.Join(",", this.Select(n => n.ToScript())) + "]";
        public void AddRange(IEnumerable<Node> nodes) { foreach (var n in nodes.ToList()) Add(n); }
    }

    public class TreePanel : GridPanelBase
    {
        NodeCollection root;
        TreePanelListeners listeners;
        TreePanelDirectEvents directEvents;
        public override string XType => "treepanel";
        public override string InstanceOf => "Ext.tree.Panel";
        [PersistenceMode(PersistenceMode.InnerProperty)] public NodeCollection Root => root ?? (root = new NodeCollection());
        public bool RootVisible { get => State.Get("rootVisible", true); set => State.Set("rootVisible", value); }
        public bool UseArrows { get => State.Get("useArrows", false); set => State.Set("useArrows", value); }
        [PersistenceMode(PersistenceMode.InnerProperty)] public TreePanelListeners Listeners => listeners ?? (listeners = new TreePanelListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public TreePanelDirectEvents DirectEvents => directEvents ?? (directEvents = new TreePanelDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("root", null, root?.FirstOrDefault());
                c.Add("rootVisible", true, RootVisible);
                c.Add("useArrows", false, UseArrows);
                Cfg.Ev(c, Listeners, DirectEvents);
                return c;
            }
        }
    }

    #endregion
}
