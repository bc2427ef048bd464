using System;
using System.Web.UI.WebControls;
using ValroVex;

namespace DocPortalExt.UI
{
	/// <summary>Descrizione di un campo della scheda da cui SchedaFormPanel.CreateScheda crea l'AnyControl</summary>
	public class SchedaFormField
	{
		public BooleanInputType BooleanType { get; set; } = BooleanInputType.RadioButton;
		public Type DataType { get; set; } = typeof(string);
		public string DateFieldFormat { get; set; } = "d/m/Y";
		public DateTime DateFieldMaxDate { get; set; } = DateTime.MaxValue;
		public DateTime DateFieldMinDate { get; set; } = DateTime.MinValue;
		public AnyControlDateTimeType DateTimeType { get; set; } = AnyControlDateTimeType.Date;
		public EditInputType EditType { get; set; } = EditInputType.TextBox;
		public string FieldLabel { get; set; }
		public bool ForceSelectionFirstItem { get; set; }
		public bool IsArrowDropFieldVisible { get; set; }
		public bool IsDropFieldEditable { get; set; }
		public bool IsThreeState { get; set; }
		public bool IsVisible { get; set; } = true;
		public int LabelWidth { get; set; } = 100;
		public string MaskRe { get; set; } = "";
		public TimeSpan MaxTime { get; set; }
		public TimeSpan MinTime { get; set; }
		public bool ReadOnly { get; set; }
		public string TimeFieldFormat { get; set; } = "t";
		public int TimeIncrement { get; set; } = 15;
		public Any Value { get; set; } = Any.Null;
		public Unit WidthField { get; set; } = Unit.Pixel(150);
	}
}
