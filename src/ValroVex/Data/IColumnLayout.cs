/*
 * Describes how one DataColumn is laid out for display: its position, alignment, width mode and
 * width, visibility, and a sample of its longest value with a default maxLength of 20.
 */
using System.Data;

namespace ValroVex.Data
{
	public enum ColumnLayoutWidthType {Auto,Fill,Manual}

	public interface IColumnLayout
	{
		DataColumn Column {get;}
		string MaxValueSample(int maxLength = 20);

		int Position {get; set;}
		int Alignment {get;}
		ColumnLayoutWidthType WidthType {get; set;}
		bool IsAutoWidth {get;}
		bool IsFillWidth {get;}
		bool IsManualWidth {get;}
		int Width {get; set;}
		bool IsVisible {get; set;}
	}
}
