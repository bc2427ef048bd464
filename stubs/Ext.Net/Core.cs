// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Core: attributes, config options and their serialization to Ext JS config, state, script queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace Ext.Net
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigOptionAttribute : Attribute
    {
        public ConfigOptionAttribute() { }
        public ConfigOptionAttribute(string name) { Name = name; }
        public ConfigOptionAttribute(Type converter) { Converter = converter; }
        public ConfigOptionAttribute(string name, JsonMode mode) { Name = name; Mode = mode; }
        public ConfigOptionAttribute(string name, Type converter) { Name = name; Converter = converter; }
        public string Name { get; }
        public JsonMode Mode { get; } = JsonMode.Value;
        public Type Converter { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MetaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ListenerArgumentAttribute : Attribute
    {
        public ListenerArgumentAttribute(int index, string name, Type type) { Index = index; Name = name; Type = type; }
        public ListenerArgumentAttribute(int index, string name) : this(index, name, typeof(object)) { }
        public int Index { get; }
        public string Name { get; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class DirectEventUpdateAttribute : Attribute { public string MethodName { get; set; } }

    [AttributeUsage(AttributeTargets.Method)]
    public class DirectMethodAttribute : Attribute { public string Alias { get; set; } }

    public enum DirectMethodProxyIDMode { Ignore, None, Explicit, ClearIDPath, Alias }

    [AttributeUsage(AttributeTargets.Class)]
    public class DirectMethodProxyIDAttribute : Attribute
    {
        public DirectMethodProxyIDMode IDMode { get; set; }
        public string Alias { get; set; }
    }

    public enum JsonMode { Value, Object, ObjectOnly, ToLower, Raw, ToCollectionForIEnumerable, ToString, Ignore }

    public class SerializationOptions
    {
        public SerializationOptions(string name) { Name = name; }
        public SerializationOptions(string name, JsonMode mode) { Name = name; Mode = mode; }
        public SerializationOptions(string name, Type converter) { Name = name; Converter = converter; }
        public string Name { get; }
        public JsonMode Mode { get; } = JsonMode.Value;
        public Type Converter { get; }
    }

    public class ConfigOption
    {
        public ConfigOption(string name, SerializationOptions options, object defaultValue, object value)
        {
            Name = name; Serialization = options; DefaultValue = defaultValue; Value = value;
        }
        public string Name { get; }
        public SerializationOptions Serialization { get; }
        public object DefaultValue { get; }
        public object Value { get; }
    }

    /// <summary>Ordered options; adding a name twice replaces the first (subclasses redefine listeners and directEvents).</summary>
    public class ConfigOptionsCollection : IEnumerable<ConfigOption>
    {
        readonly List<string> order = new List<string>();
        readonly Dictionary<string, ConfigOption> map = new Dictionary<string, ConfigOption>();
        public void Add(string name, ConfigOption option)
        {
            if (!map.ContainsKey(name)) order.Add(name);
            map[name] = option;
        }
        public void Add(string name, object defaultValue, object value) => Add(name, new ConfigOption(name, null, defaultValue, value));
        public bool ContainsKey(string name) => map.ContainsKey(name);
        public IEnumerator<ConfigOption> GetEnumerator() => order.Select(n => map[n]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Something that writes itself as a JavaScript expression (object, function, array).</summary>
    public interface IScriptable { string ToScript(); }

    public abstract class ExtJsonConverter : JsonConverter
    {
        public abstract string ToScript(object value);
        public override bool CanConvert(Type objectType) => true;
        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var s = ToScript(value);
            if (s == null) writer.WriteNull(); else writer.WriteRawValue(s);
        }
    }

    public class ListenerJsonConverter : ExtJsonConverter
    {
        public override string ToScript(object value) => (value as ComponentListener)?.ToScript();
    }

    public class DirectEventJsonConverter : ExtJsonConverter
    {
        public override string ToScript(object value) => (value as ComponentDirectEvent)?.ToScript();
    }

    public class ItemCollectionJsonConverter : ExtJsonConverter
    {
        public override string ToScript(object value)
        {
            var items = (value as IEnumerable)?.Cast<object>().ToList();
            if (items == null || items.Count == 0) return null;
            return "[" + string.Join(",", items.Select(ConfigWriter.Value)) + "]";
        }
    }

    public class RegexJsonConverter : ExtJsonConverter
    {
        public override string ToScript(object value)
        {
            var s = value as string;
            if (string.IsNullOrEmpty(s)) return null;
            if (s.StartsWith("/")) return s;
            return "new RegExp(" + JSON.Serialize(s) + ")";
        }
    }

    /// <summary>Writes config options as an Ext JS config object literal.</summary>
    internal static class ConfigWriter
    {
        static readonly Dictionary<Type, List<Tuple<PropertyInfo, ConfigOptionAttribute>>> attributed = new Dictionary<Type, List<Tuple<PropertyInfo, ConfigOptionAttribute>>>();

        public static string CamelCase(string s) => string.IsNullOrEmpty(s) ? s : char.ToLowerInvariant(s[0]) + s.Substring(1);

        static List<Tuple<PropertyInfo, ConfigOptionAttribute>> Attributed(Type t)
        {
            lock (attributed)
            {
                if (!attributed.TryGetValue(t, out var list))
                {
                    list = new List<Tuple<PropertyInfo, ConfigOptionAttribute>>();
                    var seen = new HashSet<string>();
                    for (var tt = t; tt != null && tt.Assembly != typeof(ConfigWriter).Assembly; tt = tt.BaseType)
                        foreach (var p in tt.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var a = p.GetCustomAttribute<ConfigOptionAttribute>(true);
                            if (a != null && p.GetIndexParameters().Length == 0 && p.GetGetMethod(true) != null && p.GetCustomAttribute<JsonIgnoreAttribute>(true) == null && seen.Add(p.Name))
                                list.Add(Tuple.Create(p, a));
                        }
                    attributed[t] = list;
                }
                return list;
            }
        }

        /// <summary>The options of the collection, then the [ConfigOption] properties of the project's classes that the collection lacks.</summary>
        public static string Serialize(object owner, ConfigOptionsCollection options, IEnumerable<KeyValuePair<string, string>> extra = null)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            var names = new HashSet<string>();
            foreach (var o in options)
            {
                string v = Option(o);
                var name = o.Serialization?.Name ?? o.Name;
                names.Add(o.Name); names.Add(name);
                if (v != null) pairs.Add(new KeyValuePair<string, string>(name, v));
            }
            if (owner != null)
                foreach (var pa in Attributed(owner.GetType()))
                {
                    var name = pa.Item2.Name ?? CamelCase(pa.Item1.Name);
                    if (names.Contains(name) || options.ContainsKey(name)) continue;
                    names.Add(name);
                    object value, def = pa.Item1.GetCustomAttribute<DefaultValueAttribute>(true)?.Value;
                    try { value = pa.Item1.GetValue(owner, null); } catch { continue; }
                    var so = pa.Item2.Converter != null ? new SerializationOptions(name, pa.Item2.Converter) : new SerializationOptions(name, pa.Item2.Mode);
                    var v = Option(new ConfigOption(name, so, def, value));
                    if (v != null) pairs.Add(new KeyValuePair<string, string>(name, v));
                }
            if (extra != null) pairs.AddRange(extra);
            var sb = new StringBuilder("{");
            foreach (var p in pairs)
            {
                if (sb.Length > 1) sb.Append(',');
                sb.Append(JsonConvert.ToString(p.Key)).Append(':').Append(p.Value);
            }
            return sb.Append('}').ToString();
        }

        static bool IsDefault(object value, object def)
        {
            if (value == null) return true;
            if (def == null) return false;
            if (Equals(value, def)) return true;
            try { return def.GetType() != value.GetType() && Equals(Convert.ChangeType(def, value.GetType(), CultureInfo.InvariantCulture), value); }
            catch { return false; }
        }

        /// <summary>The script of one option, or null when it is not sent.</summary>
        public static string Option(ConfigOption o)
        {
            var value = o.Value;
            if (IsDefault(value, o.DefaultValue)) return null;
            var so = o.Serialization;
            if (so?.Converter != null)
            {
                var conv = (JsonConverter)Activator.CreateInstance(so.Converter);
                if (conv is ExtJsonConverter ec) return ec.ToScript(value);
                return JsonConvert.SerializeObject(value, conv);
            }
            switch (so?.Mode ?? JsonMode.Value)
            {
                case JsonMode.Ignore: return null;
                case JsonMode.Raw:
                    if (value is string raw) return raw.Length == 0 ? null : raw;
                    if (value is IScriptable) break;
                    if (value is Enum || value is bool) return value.ToString().ToLowerInvariant();
                    if (value is IEnumerable || value.GetType().IsPrimitive) return JSON.Serialize(value);
                    var text = value.ToString();
                    if (bool.TryParse(text, out var b)) return b ? "true" : "false";
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? text : JsonConvert.ToString(text);
                case JsonMode.ToLower:
                    if (value is Enum) return JsonConvert.ToString(value.ToString().ToLowerInvariant());
                    break;
                case JsonMode.ToString:
                    return JsonConvert.ToString(value.ToString());
                case JsonMode.ObjectOnly:
                    var s = Value(value);
                    return s == "{}" || s == "[]" ? null : s;
                case JsonMode.ToCollectionForIEnumerable:
                    if (!(value is IScriptable) && value is IEnumerable e && !(value is string))
                        return "[" + string.Join(",", e.Cast<object>().Select(Value)) + "]";
                    break;
            }
            var r = Value(value);
            return (r == "{}" || r == "null") && value is IScriptable ? null : r;
        }

        /// <summary>A value as a JavaScript expression.</summary>
        public static string Value(object value)
        {
            switch (value)
            {
                case null: return "null";
                case IScriptable s: return s.ToScript() ?? "null";
                case JRawValue raw: return raw.Value;
                case Unit u: return u.IsEmpty ? "null" : u.Type == UnitType.Pixel ? u.Value.ToString(CultureInfo.InvariantCulture) : JsonConvert.ToString(u.ToString(CultureInfo.InvariantCulture));
                case Enum en: return JsonConvert.ToString(en.ToString().ToLowerInvariant());
                case System.Drawing.Color c: return JsonConvert.ToString(System.Drawing.ColorTranslator.ToHtml(c));
                case IEnumerable e when !(value is string) && !(value is IDictionary) && !(value is System.Data.DataTable):
                    if (e.Cast<object>().Any(x => x is IScriptable)) return "[" + string.Join(",", e.Cast<object>().Select(Value)) + "]";
                    return JSON.Serialize(value);
                default: return JSON.Serialize(value);
            }
        }
    }

    /// <summary>A script expression written as it is.</summary>
    public class JRawValue
    {
        public JRawValue(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }

    public class JFunction : IScriptable
    {
        public JFunction() { }
        public JFunction(string body, params string[] args) { Body = body; Args = args; }
        public static JFunction EmptyFn => new JFunction { Fn = "Ext.emptyFn" };
        public string Fn { get; set; }
        public string Body { get; set; }
        public string[] Args { get; set; }
        public string ToScript() => Fn ?? "function(" + string.Join(",", Args ?? new string[0]) + "){" + Body + "}";
        public override string ToString() => ToScript();
    }

    public class ConfigItem
    {
        public ConfigItem() { }
        public ConfigItem(string name, string value) : this(name, value, ParameterMode.Value) { }
        public ConfigItem(string name, string value, ParameterMode mode) { Name = name; Value = value; Mode = mode; }
        public string Name { get; set; }
        public string Value { get; set; }
        public ParameterMode Mode { get; set; }
    }

    public class ConfigItemCollection : Collection<ConfigItem>
    {
        internal IEnumerable<KeyValuePair<string, string>> Pairs() =>
            this.Select(i => new KeyValuePair<string, string>(i.Name, i.Mode == ParameterMode.Raw ? i.Value : JsonConvert.ToString(i.Value)));
    }

    /// <summary>Property values of a control, kept in its view state so that they survive between requests.</summary>
    public class ControlState
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public object this[string key]
        {
            get => Values.TryGetValue(key, out var v) ? v : null;
            set => Values[key] = value;
        }
        public T Get<T>(string key, T defaultValue)
        {
            if (!Values.TryGetValue(key, out var v) || v == null) return defaultValue;
            if (v is T t) return t;
            try
            {
                var tt = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (tt.IsEnum) return (T)Enum.Parse(tt, v.ToString());
                var conv = TypeDescriptor.GetConverter(tt);
                if (v is string s && conv.CanConvertFrom(typeof(string))) return (T)conv.ConvertFromInvariantString(s);
                return (T)Convert.ChangeType(v, tt, CultureInfo.InvariantCulture);
            }
            catch { return defaultValue; }
        }
        public void Set(string key, object value) => Values[key] = value;

        internal object Save()
        {
            var list = new ArrayList();
            foreach (var kv in Values)
            {
                var v = kv.Value;
                if (v == null || v is string || v.GetType().IsPrimitive || v is DateTime || v is TimeSpan || v is decimal) { list.Add(kv.Key); list.Add(v); }
                else if (v is Unit u) { list.Add(kv.Key); list.Add(new Pair("U", u.ToString(CultureInfo.InvariantCulture))); }
                else if (v is Enum) { list.Add(kv.Key); list.Add(new Pair(v.GetType().FullName + ", " + v.GetType().Assembly.GetName().Name, v.ToString())); }
                else if (v.GetType().IsSerializable) { list.Add(kv.Key); list.Add(v); }
            }
            return list.Count == 0 ? null : list;
        }

        internal void Load(object saved)
        {
            if (!(saved is ArrayList list)) return;
            for (int i = 0; i + 1 < list.Count; i += 2)
            {
                var v = list[i + 1];
                if (v is Pair p && (string)p.First == "U") v = Unit.Parse((string)p.Second, CultureInfo.InvariantCulture);
                else if (v is Pair e && e.First is string tn && Type.GetType(tn) is Type t) v = Enum.Parse(t, (string)e.Second);
                Values[(string)list[i]] = v;
            }
        }
    }

    /// <summary>Scripts of the current request: run after the components are created, or sent back to a DirectEvent.</summary>
    public static class ScriptQueue
    {
        /// <summary>Strings, or Func&lt;string&gt; evaluated when the response is written.</summary>
        internal static List<object> Current
        {
            get
            {
                var ctx = HttpContext.Current;
                if (ctx == null) return new List<object>();
                if (!(ctx.Items["Ext.Net.Scripts"] is List<object> l)) ctx.Items["Ext.Net.Scripts"] = l = new List<object>();
                return l;
            }
        }
        public static void Add(string script) { if (!string.IsNullOrEmpty(script)) Current.Add(script); }

        internal static string Flush()
        {
            var sb = new StringBuilder();
            var list = Current;
            for (int i = 0; i < list.Count; i++) sb.Append(Guard(list[i] is Func<string> f ? f() : (string)list[i]));
            list.Clear();
            return sb.ToString();
        }

        /// <summary>A failing script does not stop the ones after it.</summary>
        internal static string Guard(string script) => string.IsNullOrEmpty(script) ? "" : "try{" + script + "\n}catch(e){Ext.net.error(e);}\n";

        internal static string Args(object[] args) => args == null ? "" : string.Join(",", args.Select(a => a is JFunction f ? f.ToScript() : a is JRawValue r ? r.Value : a is BaseControl c ? c.ClientRef : JSON.Serialize(a)));
    }

    public static class JSON
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateFormatString = "yyyy-MM-ddTHH:mm:ss"
        };
        public static string Serialize(object obj) => obj is string s ? JsonConvert.ToString(s) : JsonConvert.SerializeObject(obj, settings);
        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static object Deserialize(string json) => JsonConvert.DeserializeObject(json, settings);
    }

    /// <summary>#{ID} tokens of handler scripts stand for the component App.&lt;ClientID&gt;.</summary>
    internal static class Tokens
    {
        static readonly Regex token = new Regex(@"#\{([A-Za-z_][\w]*)\}");
        public static string Replace(string script, Control from)
        {
            if (string.IsNullOrEmpty(script) || script.IndexOf("#{", StringComparison.Ordinal) < 0) return script;
            return token.Replace(script, m => "App." + Resolve(m.Groups[1].Value, from));
        }
        public static string Resolve(string id, Control from) => FindControl(from, id)?.ClientID ?? id;

        /// <summary>The control of that ID seen from a control: its naming containers first, then the whole page.</summary>
        public static Control FindControl(Control from, string id)
        {
            for (var c = from; c != null; c = c.NamingContainer)
            {
                var found = c.FindControl(id);
                if (found != null) return found;
                if (c is Page) break;
            }
            var page = from as Page ?? from?.Page;
            return page == null ? null : Find(page, id);
        }
        static Control Find(Control root, string id)
        {
            foreach (Control c in root.Controls)
            {
                if (c.ID == id) return c;
                var f = Find(c, id);
                if (f != null) return f;
            }
            return null;
        }
    }
}
