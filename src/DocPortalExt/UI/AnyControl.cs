/*
 * An Ext.Net panel that edits one value of a configurable data type by building a single inner
 * Ext.Net field chosen from Kind and the matching input-style property (text box, combo, date,
 * time, checkbox or radio group). OnInit builds that child once, copying shared settings (label,
 * width, read-only, buttons, current Value) into it through the Init methods and caching it in a
 * protected field. On postback, LoadPostData finds the child's posted entry by the same ID suffix
 * used at build time and converts it back into Value. ConfigOptions serializes these settings to
 * the client-side "anycontrol" component, and EmptyValue supplies the kind-dependent fallback that
 * Value, IsEmpty, Clear and MinTime share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Specialized;

using Ext.Net;
using ListItemCollection = Ext.Net.ListItemCollection;

using Resources = System.Resources;
using ValroVex;
using System.Security.Permissions;
using System.Security;

namespace DocPortalExt.UI
{
	[Meta]
	[ToolboxData("<{0}:AnyControl runat=\"server\" />")]
	[DefaultProperty("Value")]
	public partial class AnyControl : Ext.Net.Panel
	{
		#region const
		/// <summary>
		/// Matches a single digit only; InitTextField uses it as the mask for numeric kinds when no
		/// custom MaskRe is set.
		/// </summary>
		private const string REGEX_ONLY_NUMBER = "^[0-9]$";
		#endregion

		/// <summary>
		/// The input style, date/time choice, edit style and data type live in plain fields, not in
		/// State, unlike most other properties here.
		/// </summary>
		private BooleanInputType m_boolType = BooleanInputType.RadioButton;
		private AnyControlDateTimeType m_dateType = AnyControlDateTimeType.Date;
		private EditInputType m_editType = EditInputType.TextBox;
		private System.Type m_type = typeof(string);

		/// <summary>
		/// Each of these six holds the child built by its Init method and stays null for the kinds
		/// that were not built; the implicit operators at the end return them.
		/// </summary>
		protected Checkbox m_chk = null;
		protected ComboBox m_cmb = null;
		protected DateField m_date = null;
		protected RadioGroup m_radio = null;
		protected TimeField m_time = null;
		protected TextField m_text = null;
		private ItemsCollection<ButtonBase> m_fldLeftButtons;
		private ItemsCollection<ButtonBase> m_fldRightButtons;
		/// <summary>
		/// Created lazily by ComboItems; InitCombobox and GetIndexCombo treat null as "no items"
		/// without forcing creation.
		/// </summary>
		private ListItemCollection m_cmbItems = null;

		#region Property getter/setter
		[Browsable(false)]
		public Any EmptyValue
		{
			get
			{
				// Falls back to Any.Null for any Kind not listed below.
				Any result = Any.Null;
				switch (Kind)
				{
					case TypeKind.Numeric:
						result = 0;
						break;
					case TypeKind.Char:
					case TypeKind.String:
						result = "";
						break;
					case TypeKind.DateTime:
						switch (DateTimeType)
						{
							case AnyControlDateTimeType.Date:
								result = new DateTime(1, 1, 1);
								break;
							case AnyControlDateTimeType.Time:
								result = long.MinValue;
								break;
						}
						break;
					case TypeKind.Boolean:
						switch (BooleanType)
						{
							case BooleanInputType.CheckBox:
								result = false;
								break;
							case BooleanInputType.RadioButton:
								// A three-state radio group uses -1 as "nothing chosen", while a
								// two-state group uses false; e.g. Kind Boolean, RadioButton,
								// IsThreeState true gives -1.
								if (IsThreeState) result = -1;
								else result = false;
								break;
						}
						break;
				}
				return result;
			}
		}

		[Browsable(false)]
		public Any Value
		{
			get
			{
				// The fallback is recomputed on every read, so an unset Value follows later
				// changes to Kind, DateTimeType, BooleanType or IsThreeState.
				return State.Get<Any>("value", EmptyValue);
			}
			set
			{
				State.Set("value", value);
			}
		}

		[Category("Appearance")]
		[Description("Tipo di input Boolean")]
		[DefaultValue(BooleanInputType.RadioButton)]
		public BooleanInputType BooleanType {
			get
			{
				return m_boolType;
			}
			set
			{
				m_boolType = value;
			}
		}

		[Category("Appearance")]
		[Description("Tipo di input DateTime")]
		[DefaultValue(AnyControlDateTimeType.Date)]
		public AnyControlDateTimeType DateTimeType
		{
			get
			{
				return m_dateType;
			}
			set
			{
				m_dateType = value;
			}
		}

		[Category("Appearance")]
		[Description("Tipo di input editabile")]
		[DefaultValue(EditInputType.TextBox)]
		public EditInputType EditType
		{
			get
			{
				return m_editType;
			}
			set
			{
				m_editType = value;
			}
		}

		[Category("DropDownField")]
		[Description("Indica se selezionare il primo elemento della lista")]
		public bool ForceSelectionFirstItem
		{
			get
			{
				return State.Get<bool>("ForceSelectionFirstItem", false);
			}
			set
			{
				State.Set("ForceSelectionFirstItem", value);
			}
		}

		[Category("DropDownField")]
		[Description("Flag che indica se nascondere la freccia nella combobox")]
		[DefaultValue(true)]
		public bool IsArrowDropFieldVisible
		{
			get
			{
				return State.Get<bool>("IsArrowDropFieldVisible", true);
			}
			set
			{
				State.Set("IsArrowDropFieldVisible", value);
			}
		}

		[Category("DropDownField")]
		[Description("Indica se i campi dropdown sono editabili")]
		[DefaultValue(true)]
		public bool IsDropFieldEditable
		{
			get
			{
				return State.Get<bool>("IsDropFieldEditable", true);
			}
			set
			{
				State.Set("IsDropFieldEditable", value);
			}
		}

		[Description("Indica se il valore è vuoto o uguale al valore di default")]
		public bool IsEmpty
		{
			// True either when nothing usable is stored or when the stored value equals the
			// current kind's EmptyValue, e.g. 0 for Numeric or "" for String.
			get { return this.Value == Any.Null || this.Value == this.EmptyValue; }
		}

		[Category("RadioGroup")]
		[Description("Flag che indica se l'optiongroup ha tre stati")]
		[DefaultValue(true)]
		public bool IsThreeState
		{
			get
			{
				return State.Get<bool>("IsThreeState", true);
			}
			set
			{
				State.Set("IsThreeState", value);
			}
		}

		[Category("Appearance")]
		public bool ReadOnly
		{
			get
			{
				return State.Get<bool>("ReadOnly", false);
			}
			set
			{
				State.Set("ReadOnly", value);
			}
		}
		#endregion

		/// <summary>
		/// Legge/Imposta la configurazione comune del controllo
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Newtonsoft.Json.JsonIgnore]
		[System.Xml.Serialization.XmlIgnore()]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				var configOptions = base.ConfigOptions;
				// Each entry pairs the current property value with a default that mirrors the
				// property's own State fallback, so an untouched property matches its default.
				configOptions.Add("booleanType", new ConfigOption(
					   "booleanType",
					   // Serialize as booleanType
					   new SerializationOptions("booleanType", JsonMode.ToLower),
					   // Default value
					   BooleanInputType.RadioButton,
					   // Value to serialize
					   BooleanType));

				// SERIALIZZO E RENDO VISIBILI
				configOptions.Add("dateTimeType"	, new ConfigOption("dateTimeType", new SerializationOptions("dateTimeType", JsonMode.ToLower), AnyControlDateTimeType.Date, DateTimeType));
				configOptions.Add("editType"		, new ConfigOption("editType", new SerializationOptions("editType", JsonMode.ToLower), EditInputType.TextBox, EditType));
				configOptions.Add("readonly"		, new ConfigOption("readonly", new SerializationOptions("readonly", JsonMode.ToLower), false, ReadOnly));
				configOptions.Add("labelWidth"	, new ConfigOption("labelWidth", new SerializationOptions("labelWidth", JsonMode.ToLower), 100, LabelWidth));
				configOptions.Add("fieldLabel"	, new ConfigOption("fieldLabel", new SerializationOptions("fieldLabel", JsonMode.ToLower), "", FieldLabel));
				// Passed with no SerializationOptions, unlike its neighbours.
				configOptions.Add("widthField"	, new ConfigOption("widthField", null, Unit.Pixel(150), WidthField));
				configOptions.Add("dataTypeCode"	, new ConfigOption("dataTypeCode", new SerializationOptions("dataTypeCode", JsonMode.ToLower), TypeCode.String, DataTypeCode));
				configOptions.Add("kind"			, new ConfigOption("kind", new SerializationOptions("kind", JsonMode.ToLower), TypeKind.String, Kind));
				configOptions.Add("dateFieldFormat",    new ConfigOption("dateFieldFormat",    new SerializationOptions("dateFieldFormat",    JsonMode.ToLower), "d/m/Y", DateFieldFormat));
				configOptions.Add("dateFieldMinDate",   new ConfigOption("dateFieldMinDate",  new SerializationOptions("dateFieldMinDate",  JsonMode.ToLower), "", DateFieldMinDate));
				configOptions.Add("dateFieldMaxDate",   new ConfigOption("dateFieldMaxDate",  new SerializationOptions("dateFieldMaxDate",  JsonMode.ToLower), "", DateFieldMaxDate));
				configOptions.Add("forceSelectionFirstItem", new ConfigOption("forceSelectionFirstItem", new SerializationOptions("forceSelectionFirstItem", JsonMode.ToLower), false, ForceSelectionFirstItem));
				configOptions.Add("isArrowDropFieldVisible", new ConfigOption("isArrowDropFieldVisible", new SerializationOptions("isArrowDropFieldVisible", JsonMode.ToLower), true, IsArrowDropFieldVisible));
				configOptions.Add("isDropFieldEditable", new ConfigOption("isDropFieldEditable", new SerializationOptions("isDropFieldEditable", JsonMode.ToLower), true, IsDropFieldEditable));
				configOptions.Add("fieldRightButtons", new ConfigOption("fieldRightButtons", new SerializationOptions("fieldRightButtons", typeof(ItemCollectionJsonConverter)), null, FieldRightButtons));
				configOptions.Add("fieldLeftButtons", new ConfigOption("fieldLeftButtons", new SerializationOptions("fieldLeftButtons", typeof(ItemCollectionJsonConverter)), null, FieldLeftButtons));
				// JsonMode.Raw writes the value as-is rather than as a quoted string, and the
				// default here is the kind-dependent EmptyValue.
				configOptions.Add("value"		, new ConfigOption("value", new SerializationOptions("value", JsonMode.Raw), EmptyValue, Value));
				configOptions.Add("isThreeState"	, new ConfigOption("isThreeState", new SerializationOptions("isThreeState", JsonMode.ToLower), true, IsThreeState));
				configOptions.Add("maskRe", new ConfigOption("maskRe", new SerializationOptions("maskRe",typeof(RegexJsonConverter)), "", MaskRe));
				configOptions.Add("timeIncrement", new ConfigOption("timeIncrement", new SerializationOptions("timeIncrement", JsonMode.ToLower), 15, TimeIncrement));
				configOptions.Add("timeFieldFormat", new ConfigOption("timeFieldFormat", new SerializationOptions("timeFieldFormat", JsonMode.ToLower), "t", TimeFieldFormat));
				// The min/max time proxies are serialized under the names maxValue and minValue,
				// carrying the already formatted strings from MaxTimeProxy and MinTimeProxy.
				configOptions.Add("maxTimeProxy", new ConfigOption("maxTimeProxy", new SerializationOptions("maxValue"), "", MaxTimeProxy));
				configOptions.Add("minTimeProxy", new ConfigOption("minTimeProxy", new SerializationOptions("minValue"), "", MinTimeProxy));
				return configOptions;
			}
		}

		#region Time Plugin

		#region Property

		[Category("TimeField")]
		[Description("Legge/Imposta il numero di minuti tra ogni valore della lista")]
		[ConfigOption()]
		[Meta]
		[DefaultValue(15)]
		public int TimeIncrement
		{
			get
			{
				return this.State.Get<int>("TimeIncrement", 15);
			}
			set
			{
				this.State.Set("TimeIncrement", value);
			}
		}

		#endregion

		#endregion

		#region Property

		[Category("Appearance")]
		[Description("Valore della distanza della label dal controllo")]
		public int LabelWidth
		{
			get
			{
				return this.State.Get<int>("LabelWidth", 100);
			}
			set
			{
				this.State.Set("LabelWidth", value);
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ItemsCollection<ButtonBase> FieldRightButtons
		{
			// Created on first read; the same collection is handed to whichever child field
			// InitCombobox, InitDateField, InitTextField or InitTimeField builds.
			get { return m_fldRightButtons ?? (m_fldRightButtons = new ItemsCollection<ButtonBase>()); }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ItemsCollection<ButtonBase> FieldLeftButtons
		{
			get { return m_fldLeftButtons ?? (m_fldLeftButtons = new ItemsCollection<ButtonBase>()); }
		}

		[Category("ComboBox")]
		[Description("")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Meta]
		public ListItemCollection ComboItems
		{
			get
			{
				return m_cmbItems ?? (m_cmbItems = new ListItemCollection() { });
			}
		}

		#region Date Field

		[Category("DateField")]
		[Description("Formato del DateField")]
		[DefaultValue("d/m/Y")]
		public string DateFieldFormat
		{
			get
			{
				return State.Get<string>("DateFieldFormat", "d/m/Y");
			}
			set
			{
				State.Set("DateFieldFormat", value);
			}
		}
		#endregion

		#region Time Field

		#region Propery 

		[Description("Proxy di conversione da TimeSpan a String dell'ora massima")]
		[DefaultValue("")]
		[ConfigOption("maxValue")]
		protected string MaxTimeProxy
		{
			get
			{
				// Formats with the resource manager's locale when one is present, otherwise the
				// current UI culture.
				System.Globalization.CultureInfo culture = HasResourceManager ? ResourceManager.CurrentLocale : System.Globalization.CultureInfo.CurrentUICulture;
				// TimeSpan.MaxValue means "no limit" and yields ""; otherwise the ticks become a
				// time on 1 January of year 1 and are formatted with TimeFieldFormat and
				// lowercased, e.g. 18:30 with format "t".
				return this.MaxTime != TimeSpan.MaxValue ? new DateTime(this.MaxTime.Ticks).ToString(TimeFieldFormat, culture).ToLower(culture) : "";
			}
		}
		[Description("Proxy di conversione da TimeSpan a String dell'ora minima")]
		[ConfigOption("minValue")]
		[DefaultValue("")]
		protected string MinTimeProxy
		{
			get
			{
				System.Globalization.CultureInfo culture = HasResourceManager ? ResourceManager.CurrentLocale : System.Globalization.CultureInfo.CurrentUICulture;
				// The empty comparison uses the same fallback MinTime returns when unset, so an
				// unset minimum also yields "".
				return this.MinTime != new TimeSpan(this.EmptyValue.To<long>(0)) ? new DateTime(this.MinTime.Ticks).ToString(TimeFieldFormat, culture).ToLower(culture) : "";
			}
		}

		[Category("TimeField")]
		[Description("Legge/Imposta il formato per il TimeField")]
		[DefaultValue("t")]
		[Meta]
		public string TimeFieldFormat
		{
			get
			{
				return this.State.Get<string>("TimeFormat", "t");
			}
			set
			{
				this.State.Set("TimeFormat", value);
			}
		}

		#endregion

		[Category("DateField")]
		[Description("Data minima del DateField")]
		public DateTime DateFieldMinDate
		{
			get
			{
				return State.Get<DateTime>("DateFieldMinDate", DateTime.MinValue);
			}
			set
			{
				State.Set("DateFieldMinDate", value);
			}
		}

		[Category("DateField")]
		[Description("Data massima del DateField")]
		public DateTime DateFieldMaxDate
		{
			get
			{
				return State.Get<DateTime>("DateFieldMaxDate", DateTime.MaxValue);
			}
			set
			{
				State.Set("DateFieldMaxDate", value);
			}
		}

		[Category("Appearance")]
		[Description("Valore della label per la descrizione")]
		public string FieldLabel
		{
			get
			{
				return this.State.Get<string>("FieldLabel", "");
			}
			set
			{
				this.State.Set("FieldLabel", value);
			}
		}

		[Category("0. About")]
		[Description("")]
		public override string InstanceOf
		{
			get { return "AnyControl"; }
		}

		[Category("TextField")]
		[Description("Regex da applicare alla textbox")]
		[DefaultValue("")]
		[Meta]
		[ConfigOption(typeof(RegexJsonConverter))]
		[Editor("System.Web.UI.Design.WebControls.RegexTypeEditor", typeof(UITypeEditor))]
		public string MaskRe
		{
			get
			{
				return this.State.Get<string>("RegexTextBox", "");
			}
			set
			{
				this.State.Set("RegexTextBox", value);
			}
		}

		[Category("0. About")]
		[Description("")]
		public override string XType
		{
			get { return "anycontrol"; }
		}

		[Category("TimeField")]
		[Description("Legge/Imposta l'ora massima da visualizzare")]
		[DefaultValue(typeof(TimeSpan), "9223372036854775807")]
		[Meta]
		[TypeConverter(typeof(TimeSpanConverter))]
		public TimeSpan MaxTime
		{
			get
			{
				TimeSpan value = this.State.Get<TimeSpan>("MaxTime", new TimeSpan(0));
				// A stored zero means "unset": the designer sees 23:59:59, while runtime gets
				// TimeSpan.MaxValue, matching the DefaultValue attribute's long.MaxValue ticks.
				if (value == System.TimeSpan.Zero && this.DesignMode) return new TimeSpan(23,59,59);
				return (value == System.TimeSpan.Zero ? TimeSpan.MaxValue : value);
			}
			set
			{
				this.State.Set("MaxTime", value);
			}
		}

		[Category("TimeField")]
		[Description("Legge/Imposta l'ora minima da visualizzare")]
		[DefaultValue(typeof(TimeSpan), "-9223372036854775808")]
		[Meta]
		[TypeConverter(typeof(TimeSpanConverter))]
		public TimeSpan MinTime
		{
			get
			{
				TimeSpan value = this.State.Get<TimeSpan>("MinTime", new TimeSpan(0));
				// A stored zero means "unset": the designer sees zero, while runtime gets TimeSpan
				// ticks taken from EmptyValue; for the Time type that is long.MinValue, matching
				// the DefaultValue attribute.
				if (value == TimeSpan.Zero && this.DesignMode) return TimeSpan.Zero;
				return (value == System.TimeSpan.Zero ? new TimeSpan(this.EmptyValue.To<long>(0)) : value);
			}
			set
			{
				this.State.Set("MinTime", value);
			}
		}

		#endregion

		#endregion

		#region Data property
		/// <summary>
		/// Tipo di dati
		/// </summary>
		[Browsable(false)]
		public System.Type DataType
		{
			get { return m_type; }
			set { m_type = value; }
		}

		[Category("Data")]
		[Description("Tipo di dati")]
		[DefaultValue(TypeCode.String)]
		public TypeCode DataTypeCode
		{
			// Derived from DataType on each read; the code stored in State by the setter is not
			// read back here.
			get { return Any.GetTypeCode(m_type); }
			set
			{
				// Setting the type code also rewrites DataType and Kind, so Kind set explicitly
				// beforehand is overwritten; e.g. TypeCode.Int32 leads to whatever kind
				// Any.GetTypeKind reports for that type.
				DataType = Any.GetType(value);
				State.Set("DataTypeCode", value);
				Kind = Any.GetTypeKind(DataType);
			}
		}

		[Category("Data")]
		[DefaultValue(TypeKind.String)]
		public TypeKind Kind
		{
			get { return State.Get<TypeKind>("Kind", TypeKind.String); }
			set { State.Set("Kind", value); }
		}
		#endregion

		#region Field property

		#region Width
		/// <summary>
		/// Valore approssimato della lunghezza massima dei caratteri, espresso in pixel.
		/// </summary>
		[ConfigOption()]
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(Unit), "150")]
		[Meta]
		[Description("Legge/Imposta la larghezza del controllo, in pixel")]
		public virtual Unit WidthField
		{
			get
			{
				// Reads the raw State entry and lets UnitPixelTypeCheck resolve it with 150 as the
				// fallback.
				return this.UnitPixelTypeCheck(this.State["WidthField"], 150, "WidthField");
			}
			set
			{
				this.State.Set("WidthField", value);
			}
		}
		#endregion

		#endregion

		#region Evento Init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// All input properties must be set before this runs, because the single child field is
			// chosen and configured only once here.
			this.Border = false;
			this.Height = ValroVex.Any.GetHeight(m_type, false);
			// With no positive width, text-like and date kinds switch the panel to the "fit"
			// layout; Boolean kinds keep the default layout.
			if (this.WidthField.Value <= 0)
			{
				switch (Any.GetTypeKind(this.m_type))
				{
					case TypeKind.Numeric:
					case TypeKind.Char:
					case TypeKind.String:
					case TypeKind.DateTime:
						this.Layout = "fit";
						break;
				}
			}

			// Numeric always gets a text box whatever EditType says, and kinds outside these four
			// add no child at all; LoadPostData mirrors these exact choices.
			switch (Kind)
			{
				case TypeKind.Numeric:
					Items.Add(InitTextField());
					break;
				case TypeKind.Char:
				case TypeKind.String:
					switch (EditType)
					{
						case EditInputType.TextBox:
							Items.Add(InitTextField());
							break;
						case EditInputType.ComboBox:
							Items.Add(InitCombobox());
							break;
					}
					break;
				case TypeKind.DateTime:
					switch (DateTimeType)
					{
						case AnyControlDateTimeType.Date:
							Items.Add(InitDateField());
							break;
						case AnyControlDateTimeType.Time:
							Items.Add(InitTimeField());
							break;
					}
					break;
				case TypeKind.Boolean:
					switch (BooleanType)
					{
						case BooleanInputType.CheckBox:
							Items.Add(InitCheckBox());
							break;
						case BooleanInputType.RadioButton:
							Items.Add(InitRadioGroup());
							break;

					}
					break;
			}
		}
		#endregion

		#region Methods

		#region Publics
		public void Clear()
		{
			try
			{
				// Scripting is suspended so assigning Value does not emit its own client update;
				// the finally block resumes it even if the assignment throws, and then sends one
				// "clear" call to the client.
				SuspendScripting();
				Value = EmptyValue;
			}
			finally
			{
				ResumeScripting();
				Call("clear");
			}
		}
		#endregion

		#region Protecteds

		protected virtual ComboBox InitCombobox()
		{
			// The "_cmbValue" suffix is what LoadPostData searches for, so it must stay in step
			// with that method.
			ComboBox cmb = new ComboBox()
			{
				ID = this.ID + "_cmbValue",
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				ReadOnly = this.ReadOnly,
				Value = this.Value.ToString(),
				Editable = this.IsDropFieldEditable,
				HideTrigger = !this.IsArrowDropFieldVisible,
				RightButtons = { FieldRightButtons },
				LeftButtons = { FieldLeftButtons },
				EnableKeyEvents = true,
			};
			// Stored before the items are added so the implicit ComboBox conversion sees the same
			// instance.
			m_cmb = cmb;
			if (m_cmbItems != null)
			{
				cmb.Items.AddRange(m_cmbItems);
				// Selects the item whose value matches Value; if none matches and
				// ForceSelectionFirstItem is set, the first item is chosen instead, and an empty
				// list selects nothing.
				if (m_cmbItems.Count > 0)
				{
					int index = GetIndexCombo(this.Value);
					if (index >= 0) cmb.Select(index);
					else if (this.ForceSelectionFirstItem) cmb.Select(0);
				}
			}
			// Only a positive width is applied, one pixel narrower, e.g. 150 gives an input width
			// of 149.
			if (this.WidthField.Value > 0) cmb.InputWidth = (int)this.WidthField.Value - 1;
			return m_cmb;
		}

		protected virtual Checkbox InitCheckBox()
		{
			Checkbox chk = new Checkbox()
			{
				ID = this.ID + "_chkValue",
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				Disabled = ReadOnly,
				Value = Value.ToString(),
			};
			// Sets the state again once rendered, lowercasing the boolean text so the script reads
			// item.setValue(true) or item.setValue(false).
			chk.Listeners.AfterRender.Handler = "item.setValue(" + Value.To(false).ToString().ToLower() + ")";
			return m_chk = chk;
		}

		protected virtual DateField InitDateField()
		{
			DateField dt = new DateField()
			{
				ID = this.ID + "_dateValue",
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				Disabled = this.ReadOnly,
				Text = this.Value.ToString(),
				Value = this.Value.ToString(),
				MinDate = this.DateFieldMinDate,
				MaxDate = this.DateFieldMaxDate,
				Format = this.DateFieldFormat,
				InputWidth = (int)this.WidthField.Value - 1,
				RightButtons = { FieldRightButtons },
				LeftButtons = { FieldLeftButtons },
				EnableKeyEvents = true,
			};
			return m_date = dt;
		}

		protected virtual RadioGroup InitRadioGroup()
		{
			RadioGroup grp = new RadioGroup()
			{
				ID = this.ID + "_radValue",
				ColumnsNumber = (IsThreeState ? 3 : 2),
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				Disabled = this.ReadOnly,
			};
			// The script targets this control's own client ID via the #{...} token, not the group,
			// and the value is JavaScript-encoded before it is embedded in the quoted string.
			grp.Listeners.AfterRender.Handler = "#{" + this.ID + "}.setValue('" + System.Web.HttpUtility.JavaScriptStringEncode(this.Value.ToString().ToLower()) + "')";
			m_radio = grp;

			Action<AnyControlRadioState> add = delegate(AnyControlRadioState state)
			{
				// Three-state radios carry the enum's integer as their value, while two-state
				// radios carry the boolean text of "is Yes", so LoadPostData treats the two modes
				// differently.
				string value = (IsThreeState ? ((int)state).ToString() : (state == AnyControlRadioState.Yes).ToString());
				grp.Items.Add(new Radio()
				{
					ID = m_radio.ID + state.ToString(),
					BoxLabel = StringExtension.GetResourceString(EnumStringAttribute.FirstStringOf<AnyControlRadioState>(state, null)),
					InputValue = value,
					Value = value,
					Width = 70
				});
			};
			// Order matters for layout: Ignore first when present, then No, then Yes.
			if (IsThreeState) add(AnyControlRadioState.Ignore);
			add(AnyControlRadioState.No);
			add(AnyControlRadioState.Yes);
			return m_radio;
		}

		protected virtual TextField InitTextField()
		{
			TextField txt = new TextField()
			{
				ID = this.ID + "_txtValue",
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				Disabled = this.ReadOnly,
				Text = this.Value,
				MaskRe = (!string.IsNullOrEmpty(this.MaskRe) ? this.MaskRe : (Kind == ValroVex.TypeKind.Numeric) ? REGEX_ONLY_NUMBER : ""),
				InputWidth = (int)this.WidthField.Value - 1,
				RightButtons = { FieldRightButtons },
				LeftButtons = { FieldLeftButtons },
				EnableKeyEvents = true,
			};
			return m_text = txt;
		}

		protected virtual TimeField InitTimeField()
		{
			TimeField time = new TimeField()
			{
				ID = this.ID + "_timeValue",
				FieldLabel = this.FieldLabel,
				LabelWidth = this.LabelWidth,
				Disabled = this.ReadOnly,
				Text = this.Value.To<DateTime>().TimeOfDay.ToString(),
				Value = this.Value.To<DateTime>().TimeOfDay,
				Format = this.TimeFieldFormat,
				MaxTime = this.MaxTime,
				MinTime = this.MinTime,
				Increment = this.TimeIncrement,
				Editable = this.IsDropFieldEditable,
				HideTrigger = !this.IsArrowDropFieldVisible,
				InputWidth = (int)this.WidthField.Value - 1,
				RightButtons = { FieldRightButtons },
				LeftButtons = { FieldLeftButtons },
				EnableKeyEvents = true,
			};
			m_time = time;
			// The current value is selected after rendering unless first-item selection is forced
			// and the value is empty; in that case the first entry of the store is picked, and
			// nothing happens when the store has no entries.
			if (!this.ForceSelectionFirstItem || !this.IsEmpty) m_time.Listeners.AfterRender.Handler = "item.select('" + System.Web.HttpUtility.JavaScriptStringEncode(this.Value) + "')";
			else m_time.Listeners.AfterRender.Handler = @"
					var store = item.getStore(),
						itms = store.data.items;
					if (itms.length > 0) {
						item.select(itms[0].data.disp);
					}";
			return m_time;
		}

		public int GetIndexCombo(string str, ComboSearchKind kind = ComboSearchKind.ByValue)
		{
			// Compares either item values or item texts, both through EqualsCase, depending on the
			// requested search kind.
			Func<int, string, bool> isMatch = delegate (int _index, string _value)
			{
				return (kind == ComboSearchKind.ByValue ?
					m_cmbItems[_index].Value.EqualsCase(_value) :
					m_cmbItems[_index].Text.EqualsCase(_value));
			};

			int index = -1;
			// Returns the first matching position or -1, including when no items were ever
			// created.
			if (m_cmbItems != null)
			{
				for (int i = 0; i < m_cmbItems.Count; i++)
					if (isMatch(i, str))
					{
						index = i;
						break;
					}
			}
			return index;
		}

		#endregion

		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string id = "";
			// Accepts either the bare child ID or a key ending in "$" plus that ID, so names
			// prefixed by naming containers still match; the first match wins and id stays empty
			// when nothing is found.
			Action<string> findPostKey = delegate(string _id) {
				foreach (string s in postCollection.AllKeys)
					if (s == _id || s.EndsWith("$" + _id))
					{
						id = s;
						break;
					}
			};
			switch (Kind)
			{
				case TypeKind.Numeric:
				case TypeKind.Char:
				case TypeKind.String:
					// Numeric kinds always look for the text box key, matching the child OnInit
					// builds for them.
					if (this.EditType == EditInputType.TextBox || Kind == TypeKind.Numeric) findPostKey(this.ID + "_txtValue");
					else if (EditType == EditInputType.ComboBox) findPostKey(this.ID + "_cmbValue");
					break;
				case TypeKind.DateTime:
					switch (DateTimeType)
					{
						case AnyControlDateTimeType.Date:
							findPostKey(this.ID + "_dateValue");
							break;
						case AnyControlDateTimeType.Time:
							findPostKey(this.ID + "_timeValue");
							break;
					}
					break;
				case TypeKind.Boolean:
					switch (BooleanType)
					{
						case BooleanInputType.CheckBox:
							findPostKey(this.ID + "_chkValue");
							break;
						case BooleanInputType.RadioButton:
							findPostKey(this.ID + "_radValue");
							break;
					}
					break;
			}
			if (!id.IsNullOrEmpty())
			{
				if (Kind != TypeKind.Boolean)
				{
					this.Value = postCollection[id];
					// A combo may post its displayed text, so the posted string is looked up by
					// item text and, when found, replaced by that item's value; unmatched text
					// stays as posted.
					if(id.Contains("_cmbValue"))
					{
						int i = GetIndexCombo(this.Value, ComboSearchKind.ByText);
						if(i > -1)
							this.Value = m_cmbItems[i].Value;
					}
				}
				else
				{
					bool checkbox = (BooleanType == BooleanInputType.CheckBox);
					bool radio = (BooleanType == BooleanInputType.RadioButton);
					// A three-state radio keeps the raw posted string; a checkbox counts any
					// non-empty posted value as true, and a two-state radio converts the posted
					// text to a boolean with false as the fallback.
					if (!checkbox && (!radio || IsThreeState)) this.Value = postCollection[id];
					else this.Value = (checkbox ? !postCollection[id].IsNullOrEmpty() : ((Any)postCollection[id]).To(false));
				}
			}
			// una casella non spuntata non invia il proprio valore
			else if (Kind == TypeKind.Boolean && BooleanType == BooleanInputType.CheckBox) this.Value = false;
			// The base handler still runs after Value has been updated from the child's entry.
			return base.LoadPostData(postDataKey, postCollection);
		}
		#endregion

		#region Implicit operators

		/// <summary>
		/// Each conversion returns the cached child and gives null when OnInit built a different
		/// kind of field or has not run yet, e.g. converting to TextField when a combo was built.
		/// </summary>
		public static implicit operator ComboBox(AnyControl any)
		{
			return any.m_cmb;
		}

		public static implicit operator Checkbox(AnyControl any)
		{
			return any.m_chk;
		}

		public static implicit operator DateField(AnyControl any)
		{
			return any.m_date;
		}

		public static implicit operator RadioGroup(AnyControl any)
		{
			return any.m_radio;
		}

		public static implicit operator TextField(AnyControl any)
		{
			return any.m_text;
		}

		public static implicit operator TimeField(AnyControl any)
		{
			return any.m_time;
		}
		#endregion
	}
}
