// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Form fields: each posts its value under its UniqueID, read back in LoadPostData.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using Newtonsoft.Json;

namespace Ext.Net
{
    public enum InputType { Text, Password, File, Email, Number }

    public class ListItem
    {
        public ListItem() { }
        public ListItem(string text) { Text = Value = text; }
        public ListItem(string text, string value) { Text = text; Value = value; }
        public string Text { get; set; }
        public string Value { get; set; }
        public int Index { get; set; } = -1;
    }

    public class ListItemCollection : Collection<ListItem>
    {
        public void AddRange(IEnumerable<ListItem> items) { foreach (var i in items.ToList()) Add(i); }
        public void Add(string text, string value) => Add(new ListItem(text, value));
        internal string ToScript() => "[" + string.Join(",", this.Select(i => "[" + JsonConvert.ToString(i.Value ?? i.Text) + "," + JsonConvert.ToString(i.Text) + "]")) + "]";
    }

    /// <summary>.NET date/time formats as Ext JS formats.</summary>
    internal static class DateFormats
    {
        static readonly string[][] map =
        {
            new[] { "yyyy", "Y" }, new[] { "yy", "y" }, new[] { "MMMM", "F" }, new[] { "MMM", "M" }, new[] { "MM", "m" }, new[] { "M", "n" },
            new[] { "dddd", "l" }, new[] { "ddd", "D" }, new[] { "dd", "d" }, new[] { "d", "j" }, new[] { "HH", "H" }, new[] { "H", "G" },
            new[] { "hh", "h" }, new[] { "h", "g" }, new[] { "mm", "i" }, new[] { "ss", "s" }, new[] { "tt", "A" }
        };
        public static string ToExt(string net)
        {
            if (string.IsNullOrEmpty(net)) return net;
            if (net == "t") net = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            else if (net == "d") net = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            else if (!(net.Contains("yy") || net.Contains("dd") || net.Contains("MM") || net.Contains("HH") || net.Contains("mm") || net.Contains("hh"))) return net;
            var sb = new StringBuilder();
            for (int i = 0; i < net.Length;)
            {
                var m = map.FirstOrDefault(x => string.CompareOrdinal(net, i, x[0], 0, x[0].Length) == 0);
                if (m != null) { sb.Append(m[1]); i += m[0].Length; }
                else { var ch = net[i++]; sb.Append(char.IsLetter(ch) ? "\\" + ch : ch.ToString()); }
            }
            return sb.ToString();
        }
        public static string Date(DateTime d) => "new Date(" + d.Year + "," + (d.Month - 1) + "," + d.Day + "," + d.Hour + "," + d.Minute + "," + d.Second + ")";
    }

    public abstract class Field : ComponentBase
    {
        FieldListeners listeners;
        FieldDirectEvents directEvents;

        public override string XType => "field";
        public override string InstanceOf => "Ext.form.field.Base";

        public string FieldLabel { get => State.Get("fieldLabel", ""); set => State.Set("fieldLabel", value); }
        public int LabelWidth { get => State.Get("labelWidth", 0); set => State.Set("labelWidth", value); }
        public string LabelAlign { get => State.Get("labelAlign", ""); set => State.Set("labelAlign", value); }
        public string LabelSeparator { get => State.Get<string>("labelSeparator", null); set => State.Set("labelSeparator", value); }
        public bool HideLabel { get => State.Get("hideLabel", false); set => State.Set("hideLabel", value); }
        public virtual object Value { get => State["value"]; set => State.Set("value", value); }
        public int InputWidth { get => State.Get("inputWidth", 0); set => State.Set("inputWidth", value); }
        public bool ReadOnly { get => State.Get("readOnly", false); set => State.Set("readOnly", value); }
        public string Name { get => State.Get("name", ""); set => State.Set("name", value); }

        [PersistenceMode(PersistenceMode.InnerProperty)] public FieldListeners Listeners => listeners ?? (listeners = new FieldListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public FieldDirectEvents DirectEvents => directEvents ?? (directEvents = new FieldDirectEvents(this));

        /// <summary>The value as the client field is given it.</summary>
        protected virtual object ClientValue => Value;

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("name", "", string.IsNullOrEmpty(Name) ? UniqueID : Name);
                c.Add("fieldLabel", "", FieldLabel);
                c.Add("labelWidth", 0, LabelWidth);
                c.Add("labelAlign", "", LabelAlign);
                c.Add("labelSeparator", null, LabelSeparator);
                c.Add("hideLabel", false, HideLabel);
                c.Add("value", null, ClientValue);
                c.Add("inputWidth", 0, InputWidth);
                c.Add("readOnly", false, ReadOnly);
                Cfg.Ev(c, Listeners, DirectEvents);
                return c;
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var v = postCollection[string.IsNullOrEmpty(Name) ? UniqueID : Name];
            if (v != null) SetPosted(v);
            return false;
        }

        /// <summary>Takes the value posted by the client field.</summary>
        protected virtual void SetPosted(string value) => State.Set("value", value);

        public virtual void Clear() { State.Set("value", null); Call("reset"); }
        public void SetValue(object value) { Value = value; Call("setValue", value); }
        public void Focus() => Call("focus");
        public void MarkInvalid(string msg) => Call("markInvalid", msg);
    }

    public abstract class TextFieldBase : Field
    {
        ItemsCollection<ButtonBase> left, right;
        public override string XType => "textfield";
        public override string InstanceOf => "Ext.form.field.Text";

        /// <summary>Set by a DirectEvent's handler (the page built), the text goes to the client field too.</summary>
        public virtual string Text
        {
            get => State.Get("text", (string)null) ?? Convert.ToString(Value, CultureInfo.CurrentCulture) ?? "";
            set { State.Set("text", value); if (X.IsAjaxRequest && IsTrackingViewState) Call("setValue", value); }
        }
        public bool EnableKeyEvents { get => State.Get("enableKeyEvents", false); set => State.Set("enableKeyEvents", value); }
        public string MaskRe { get => State.Get("maskRe", ""); set => State.Set("maskRe", value); }
        public string Regex { get => State.Get("regex", ""); set => State.Set("regex", value); }
        public string EmptyText { get => State.Get("emptyText", ""); set => State.Set("emptyText", value); }
        public bool AllowBlank { get => State.Get("allowBlank", true); set => State.Set("allowBlank", value); }
        public int MaxLength { get => State.Get("maxLength", 0); set => State.Set("maxLength", value); }
        public InputType InputType { get => State.Get("inputType", InputType.Text); set => State.Set("inputType", value); }
        public bool SelectOnFocus { get => State.Get("selectOnFocus", false); set => State.Set("selectOnFocus", value); }

        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<ButtonBase> LeftButtons => left ?? (left = new ItemsCollection<ButtonBase>(this));
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<ButtonBase> RightButtons => right ?? (right = new ItemsCollection<ButtonBase>(this));

        protected override object ClientValue => State.Get("text", (string)null) ?? Value;

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("enableKeyEvents", false, EnableKeyEvents);
                c.Add("maskRe", new ConfigOption("maskRe", new SerializationOptions("maskRe", typeof(RegexJsonConverter)), "", MaskRe));
                c.Add("regex", new ConfigOption("regex", new SerializationOptions("regex", typeof(RegexJsonConverter)), "", Regex));
                c.Add("emptyText", "", EmptyText);
                c.Add("allowBlank", true, AllowBlank);
                c.Add("maxLength", 0, MaxLength);
                c.Add("inputType", new ConfigOption("inputType", new SerializationOptions("inputType", JsonMode.ToLower), InputType.Text, InputType));
                c.Add("selectOnFocus", false, SelectOnFocus);
                c.Add("leftButtons", new ConfigOption("leftButtons", new SerializationOptions("leftButtons", typeof(ItemCollectionJsonConverter)), null, left));
                c.Add("rightButtons", new ConfigOption("rightButtons", new SerializationOptions("rightButtons", typeof(ItemCollectionJsonConverter)), null, right));
                return c;
            }
        }

        protected override void SetPosted(string value) { State.Set("text", value); State.Set("value", value); }
        public override void Clear() { State.Set("text", ""); base.Clear(); }
    }

    public class TextField : TextFieldBase { }

    public class TextArea : TextFieldBase
    {
        public override string XType => "textareafield";
        public override string InstanceOf => "Ext.form.field.TextArea";
    }

    public class NumberField : TextFieldBase
    {
        public override string XType => "numberfield";
        public override string InstanceOf => "Ext.form.field.Number";
    }

    public class DisplayField : TextFieldBase
    {
        public override string XType => "displayfield";
        public override string InstanceOf => "Ext.form.field.Display";
    }

    public class Hidden : TextFieldBase
    {
        public override string XType => "hiddenfield";
        public override string InstanceOf => "Ext.form.field.Hidden";
    }

    public abstract class TriggerFieldBase : TextFieldBase
    {
        public bool Editable { get => State.Get("editable", true); set => State.Set("editable", value); }
        public bool HideTrigger { get => State.Get("hideTrigger", false); set => State.Set("hideTrigger", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get { var c = base.ConfigOptions; c.Add("editable", true, Editable); c.Add("hideTrigger", false, HideTrigger); return c; }
        }
    }

    public abstract class PickerField : TriggerFieldBase
    {
        public void Expand() => Call("expand");
        public void Collapse() => Call("collapse");
    }

    public abstract class ComboBoxBase : PickerField
    {
        ListItemCollection items;
        ItemsCollection<Store> store;

        public override string XType => "combobox";
        public override string InstanceOf => "Ext.form.field.ComboBox";

        [PersistenceMode(PersistenceMode.InnerProperty)] public ListItemCollection Items => items ?? (items = new ListItemCollection());
        [PersistenceMode(PersistenceMode.InnerProperty)] public ItemsCollection<Store> Store => store ?? (store = new ItemsCollection<Store>(this));
        public string StoreID { get => State.Get("storeId", ""); set => State.Set("storeId", value); }
        public string DisplayField { get => State.Get("displayField", ""); set => State.Set("displayField", value); }
        public string ValueField { get => State.Get("valueField", ""); set => State.Set("valueField", value); }
        public bool ForceSelection { get => State.Get("forceSelection", false); set => State.Set("forceSelection", value); }
        public bool TypeAhead { get => State.Get("typeAhead", false); set => State.Set("typeAhead", value); }
        public string QueryMode { get => State.Get("queryMode", ""); set => State.Set("queryMode", value); }
        public int MinChars { get => State.Get("minChars", 4); set => State.Set("minChars", value); }
        public bool AnyMatch { get => State.Get("anyMatch", false); set => State.Set("anyMatch", value); }
        public string TriggerAction { get => State.Get("triggerAction", ""); set => State.Set("triggerAction", value); }

        /// <summary>The selected item: its Value is the posted value, its Text the matching item's text.</summary>
        public ListItem SelectedItem
        {
            get
            {
                var v = Value as string ?? Convert.ToString(Value, CultureInfo.InvariantCulture);
                if (v == null) return null;
                var it = items?.FirstOrDefault(i => i.Value == v);
                return new ListItem(it?.Text ?? State.Get("text", v), v) { Index = it == null ? -1 : items.IndexOf(it) };
            }
        }

        public override object Value { get => State["value"]; set => State.Set("value", value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture)); }
        protected override object ClientValue => Value;

        public Store GetStore() => store?.FirstOrDefault() ?? (string.IsNullOrEmpty(StoreID) ? null : Tokens.FindControl(this, StoreID) as Store);

        /// <summary>Selects the item at the index.</summary>
        public void Select(int index)
        {
            if (items == null || index < 0 || index >= items.Count) return;
            Value = items[index].Value ?? items[index].Text;
            State.Set("text", items[index].Text);
            Call("select", Value);
        }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                bool local = items != null && items.Count > 0;
                c.Add("store", new ConfigOption("store", new SerializationOptions("store", JsonMode.Raw), null,
                    local ? items.ToScript() : store?.FirstOrDefault() != null ? store[0].ToConfig() : !string.IsNullOrEmpty(StoreID) ? "App." + Tokens.Resolve(StoreID, this) : null));
                c.Add("displayField", "", local ? "field2" : DisplayField);
                c.Add("valueField", "", local ? "field1" : ValueField);
                c.Add("queryMode", "", local ? "local" : QueryMode);
                c.Add("forceSelection", false, ForceSelection);
                c.Add("typeAhead", false, TypeAhead);
                c.Add("minChars", 4, MinChars);
                c.Add("anyMatch", false, AnyMatch);
                c.Add("triggerAction", "", TriggerAction);
                return c;
            }
        }

        protected override void SetPosted(string value)
        {
            State.Set("value", value);
            var it = items?.FirstOrDefault(i => i.Value == value);
            State.Set("text", it?.Text ?? value);
        }
    }

    public class ComboBox : ComboBoxBase { }

    public abstract class DateFieldBase : PickerField
    {
        public override string XType => "datefield";
        public override string InstanceOf => "Ext.form.field.Date";
        public DateTime MinDate { get => State.Get("minDate", DateTime.MinValue); set => State.Set("minDate", value); }
        public DateTime MaxDate { get => State.Get("maxDate", DateTime.MaxValue); set => State.Set("maxDate", value); }
        public string Format { get => State.Get("format", ""); set => State.Set("format", value); }

        public DateTime SelectedDate
        {
            get
            {
                var v = Value;
                if (v is DateTime d) return d;
                var text = Convert.ToString(v, CultureInfo.InvariantCulture);
                return DateTime.TryParseExact(text, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ||
                    DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
            }
        }

        protected override object ClientValue
        {
            get
            {
                var v = State.Get("text", (string)null) as object ?? Value;
                return v is DateTime d ? (d == DateTime.MinValue ? null : new JRawValue(DateFormats.Date(d))) : string.IsNullOrEmpty(v as string) ? null : v;
            }
        }

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("format", "", DateFormats.ToExt(Format));
                c.Add("submitFormat", null, "Y-m-d\\TH:i:s");
                c.Add("minValue", null, MinDate == DateTime.MinValue ? null : new JRawValue(DateFormats.Date(MinDate)));
                c.Add("maxValue", null, MaxDate == DateTime.MaxValue ? null : new JRawValue(DateFormats.Date(MaxDate)));
                return c;
            }
        }
    }

    public class DateField : DateFieldBase { }

    public class TimeField : PickerField
    {
        public override string XType => "timefield";
        public override string InstanceOf => "Ext.form.field.Time";
        public new TimeSpan Value { get => State.Get("time", TimeSpan.Zero); set => State.Set("time", value); }
        public string Format { get => State.Get("format", ""); set => State.Set("format", value); }
        public TimeSpan MinTime { get => State.Get("minTime", TimeSpan.Zero); set => State.Set("minTime", value); }
        public TimeSpan MaxTime { get => State.Get("maxTime", TimeSpan.MaxValue); set => State.Set("maxTime", value); }
        public int Increment { get => State.Get("increment", 15); set => State.Set("increment", value); }

        static string T(TimeSpan t, string fmt) => t < TimeSpan.Zero || t >= TimeSpan.FromDays(1) ? null : new DateTime(t.Ticks).ToString(string.IsNullOrEmpty(fmt) ? "HH:mm" : fmt == "t" ? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern : fmt, CultureInfo.CurrentCulture);

        protected override object ClientValue => State["time"] == null ? null : T(Value, Format);

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("format", "", DateFormats.ToExt(string.IsNullOrEmpty(Format) ? "" : Format));
                c.Add("minValue", null, MinTime <= TimeSpan.Zero ? null : T(MinTime, Format));
                c.Add("maxValue", null, T(MaxTime, Format));
                c.Add("increment", 15, Increment);
                c.Add("submitFormat", null, "H:i");
                return c;
            }
        }

        protected override void SetPosted(string value)
        {
            State.Set("text", value);
            if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out var t)) State.Set("time", t);
        }
    }

    public abstract class CheckboxBase : Field
    {
        public override string XType => "checkboxfield";
        public override string InstanceOf => "Ext.form.field.Checkbox";
        public bool Checked { get => State.Get("checked", false); set => State.Set("checked", value); }
        public string BoxLabel { get => State.Get("boxLabel", ""); set => State.Set("boxLabel", value); }
        public string InputValue { get => State.Get("inputValue", ""); set => State.Set("inputValue", value); }

        protected override object ClientValue => null;

        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                if (OwnerComponent is RadioGroup g) c.Add("name", "", g.UniqueID);
                c.Add("checked", false, Checked);
                c.Add("boxLabel", "", BoxLabel);
                c.Add("inputValue", "", InputValue);
                return c;
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var name = OwnerComponent is RadioGroup g ? g.UniqueID : string.IsNullOrEmpty(Name) ? UniqueID : Name;
            var v = postCollection[name];
            Checked = OwnerComponent is RadioGroup ? v != null && v == (string.IsNullOrEmpty(InputValue) ? "on" : InputValue) : !string.IsNullOrEmpty(v);
            return false;
        }

        public void SetChecked(bool value) { Checked = value; Call("setValue", value); }
    }

    public class Checkbox : CheckboxBase { }

    public class Radio : CheckboxBase
    {
        public override string XType => "radiofield";
        public override string InstanceOf => "Ext.form.field.Radio";
    }

    public abstract class FieldContainerBase : AbstractContainer
    {
        FieldListeners listeners;
        FieldDirectEvents directEvents;
        public override string XType => "fieldcontainer";
        public override string InstanceOf => "Ext.form.FieldContainer";
        public string FieldLabel { get => State.Get("fieldLabel", ""); set => State.Set("fieldLabel", value); }
        public int LabelWidth { get => State.Get("labelWidth", 0); set => State.Set("labelWidth", value); }
        [PersistenceMode(PersistenceMode.InnerProperty)] public FieldListeners Listeners => listeners ?? (listeners = new FieldListeners());
        [PersistenceMode(PersistenceMode.InnerProperty)] public FieldDirectEvents DirectEvents => directEvents ?? (directEvents = new FieldDirectEvents(this));
        public override ConfigOptionsCollection ConfigOptions
        {
            get { var c = base.ConfigOptions; c.Add("fieldLabel", "", FieldLabel); c.Add("labelWidth", 0, LabelWidth); Cfg.Ev(c, Listeners, DirectEvents); return c; }
        }
    }

    public class FieldContainer : FieldContainerBase { }

    public abstract class CheckboxGroupBase : FieldContainerBase
    {
        public override string XType => "checkboxgroup";
        public override string InstanceOf => "Ext.form.CheckboxGroup";
        public int ColumnsNumber { get => State.Get("columns", 0); set => State.Set("columns", value); }
        public override ConfigOptionsCollection ConfigOptions { get { var c = base.ConfigOptions; c.Add("columns", 0, ColumnsNumber); return c; } }
    }

    public class CheckboxGroup : CheckboxGroupBase { }

    public class RadioGroup : CheckboxGroupBase
    {
        public override string XType => "radiogroup";
        public override string InstanceOf => "Ext.form.RadioGroup";
        /// <summary>The input value of the checked radio.</summary>
        public string Value { get => State.Get("value", ""); set => State.Set("value", value); }
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var v = postCollection[UniqueID];
            if (v != null) Value = v;
            return false;
        }
    }

    public abstract class MultiSelectBase : Field
    {
        ListItemCollection items;
        public override string XType => "multiselect";
        public override string InstanceOf => "Ext.ux.form.MultiSelect";
        [PersistenceMode(PersistenceMode.InnerProperty)] public ListItemCollection Items => items ?? (items = new ListItemCollection());
        /// <summary>The items whose values were posted (comma separated).</summary>
        public List<ListItem> SelectedItems
        {
            get
            {
                var vals = (Convert.ToString(Value) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                return Items.Where(i => vals.Contains(i.Value ?? i.Text)).ToList();
            }
        }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("store", new ConfigOption("store", new SerializationOptions("store", JsonMode.Raw), null, Items.ToScript()));
                c.Add("displayField", "", "field2");
                c.Add("valueField", "", "field1");
                return c;
            }
        }
    }

    public class MultiSelect : MultiSelectBase { }

    public class FileUploadField : TextFieldBase
    {
        public override string XType => "filefield";
        public override string InstanceOf => "Ext.form.field.File";
        public string ButtonText { get => State.Get("buttonText", ""); set => State.Set("buttonText", value); }
        public bool ButtonOnly { get => State.Get("buttonOnly", false); set => State.Set("buttonOnly", value); }
        public string IconCls { get => State.Get("iconCls", ""); set => State.Set("iconCls", value); }
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                var c = base.ConfigOptions;
                c.Add("buttonText", "", ButtonText);
                c.Add("buttonOnly", false, ButtonOnly);
                c.Add("buttonConfig", null, string.IsNullOrEmpty(IconCls) ? null : new Dictionary<string, string> { ["iconCls"] = IconCls });
                return c;
            }
        }
    }
}
