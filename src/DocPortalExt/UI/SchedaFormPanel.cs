/*
 * A form panel control that renders as the client class Ext.form.Panel and builds its fields from
 * SchedaFormField descriptions. Listeners and DirectEvents are created on first read and put into
 * the config options that the client config is serialized from. Before client init, non-empty
 * BaseParams cause the BeforeAction listener to be replaced by generated JavaScript that merges
 * those parameters into form.baseParams and then runs any user handler. CreateScheda turns each
 * field description into an AnyControl and adds it to the panel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using Ext.Net.Utilities;
using ValroVex;
using Newtonsoft.Json;

namespace DocPortalExt.UI
{
	[Description("Controllo scheda")]
	[ToolboxBitmap(typeof (FormPanel), "Build.ToolboxIcons.FormPanel.bmp")]
	[ToolboxData(
		"<{0}:SchedaFormPanel runat=\"server\" Title=\"Title\" Padding=\"5\" ButtonAlign=\"Right\" Height=\"185\" Width=\"300\"><Items><{0}:TextField runat=\"server\" FieldLabel=\"Label\" AnchorHorizontal=\"100%\" /></Items><Buttons><{0}:Button runat=\"server\" Icon=\"Disk\" Text=\"Submit\" /></Buttons></{0}:SchedaFormPanel>"
		)]
	[Meta]
	public class SchedaFormPanel : FormPanelBase
	{
		/// <summary>
		/// Set once the BeforeAction listener has been wrapped, so a later OnBeforeClientInit does
		/// not wrap the generated function inside another one.
		/// </summary>
		private bool initBaseParams;
		private FormPanelDirectEvents directEvents;
		private FormPanelListeners listeners;

		/// <summary>
		///     Client-side JavaScript Event Handlers.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Description("Client-side JavaScript Event Handlers")]
		[NotifyParentProperty(true)]
		[ConfigOption("listeners", JsonMode.Object)]
		[Category("2. Observable")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Meta]
		public FormPanelListeners Listeners
		{
			get
			{
				return listeners ?? (listeners = new FormPanelListeners());
			}
		}

		/// <summary>
		///     Server-side Ajax Event Handlers.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Description("Server-side Ajax Event Handlers")]
		[NotifyParentProperty(true)]
		[ConfigOption("directEvents", JsonMode.Object)]
		[Category("2. Observable")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Meta]
		public FormPanelDirectEvents DirectEvents
		{
			get
			{
				return directEvents ?? (directEvents = new FormPanelDirectEvents(this));
			}
		}

		#region ConfigOptions

		[JsonIgnore]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions;
				// Reading Listeners and DirectEvents here creates them if needed, so both keys are
				// always present and serialized as JSON objects.
				configOptions.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, Listeners));
				configOptions.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, DirectEvents));
				return configOptions;
			}
		}

		#endregion ConfigOptions

		/// <summary>
		/// With XType "form", the client builds this control as an Ext.form.Panel.
		/// </summary>
		[Description("")]
		[Category("0. About")]
		public override string InstanceOf
		{
			get
			{
				return "Ext.form.Panel";
			}
		}

		[Description("")]
		[Category("0. About")]
		public override string XType
		{
			get
			{
				return "form";
			}
		}

		[Description("")]
		protected override void OnBeforeClientInit(Observable sender)
		{
			base.OnBeforeClientInit(sender);
			// Without base parameters the listener is left untouched.
			if (BaseParams.Count > 0 && !initBaseParams)
			{
				initBaseParams = true;
				// No user listener, so the generated function only merges the parameters.
				if (Listeners.BeforeAction.IsDefault) Listeners.BeforeAction.Fn = BuildParams(BaseParams, null, true);
				else
				{
					// Fn holds a function expression, so it is called with (form,action) after the
					// merge; Handler holds statements, which are inlined into the generated body.
					Listeners.BeforeAction.Fn = StringUtils.IsNotEmpty(Listeners.BeforeAction.Fn)
													? BuildParams(BaseParams, Listeners.BeforeAction.Fn, true)
													: BuildParams(BaseParams, Listeners.BeforeAction.Handler, false);
				}
			}
		}

		/// <summary>
		/// Builds the listener source text. With userHandler "myFn" and isFn true the result ends
		/// "Ext.apply(form.baseParams,{json});myFn(form,action);}"; with isFn false the handler
		/// text is placed before "}" unchanged, and an empty handler leaves just the merge.
		/// </summary>
		private static string BuildParams(ParameterCollection parameters, string userHandler, bool isFn)
		{
			var sb = new StringBuilder(
				"function(form,action){if (!form.baseParams){form.baseParams={};};");

			sb.AppendFormat("Ext.apply(form.baseParams,{0});", parameters.ToJson());

			if (StringUtils.IsNotEmpty(userHandler))
			{
				sb.Append(userHandler);

				if (isFn)
					sb.Append("(form,action);");
			}

			sb.Append("}");

			return sb.ToString();
		}

		public void CreateScheda(IEnumerable<SchedaFormField> fields, bool render = true)
		{
			// A null sequence adds nothing; each field becomes one control in sequence order.
			if (fields == null) return;
			foreach (SchedaFormField f in fields) Add(GetAnyControl(f), render);
		}

		private AnyControl GetAnyControl(SchedaFormField field)
		{
			// Hidden is the inverse of IsVisible and Kind is derived from DataType. The ID joins
			// "any", the field label and this panel's ID, so label "Nome" in panel "p1" gives
			// "anyNomep1"; two fields with the same label in one panel get the same ID.
			var anyControl = new AnyControl()
								 {
									 BooleanType = field.BooleanType,
									 Border = false,
									 DataType = field.DataType,
									 DateFieldFormat = field.DateFieldFormat,
									 DateFieldMaxDate = field.DateFieldMaxDate,
									 DateFieldMinDate = field.DateFieldMinDate,
									 DateTimeType = field.DateTimeType,
									 EditType = field.EditType,
									 FieldLabel = field.FieldLabel,
									 ForceSelectionFirstItem = field.ForceSelectionFirstItem,
									 Hidden = !field.IsVisible,
									 ID = "any" + field.FieldLabel + ID,
									 IsArrowDropFieldVisible = field.IsArrowDropFieldVisible,
									 IsDropFieldEditable = field.IsDropFieldEditable,
									 IsThreeState = field.IsThreeState,
									 Kind = Any.GetTypeKind(field.DataType),
									 LabelWidth = field.LabelWidth,
									 MaskRe = field.MaskRe,
									 MaxTime = field.MaxTime,
									 MinTime = field.MinTime,
									 ReadOnly = field.ReadOnly,
									 TimeFieldFormat = field.TimeFieldFormat,
									 TimeIncrement = field.TimeIncrement,
									 Value = field.Value,
									 WidthField = field.WidthField,
								 };
			anyControl.BodyStyle = "background-color: #fff;";
			return anyControl;
		}
	}
}
