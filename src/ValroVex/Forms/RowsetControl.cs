/*
 * Extends DataGridView so it binds to a Rowset, either the bound one or one it wraps around a
 * bound DataTable, and shapes columns from that rowset's saved layout. When the unwrapped data
 * source changes, the control rebuilds its Rowset, clears row marks, reapplies column order,
 * visibility, alignment and widths, and raises SourceChanged. A parallel list maps grid row
 * indexes to DataRows, and a width table remembers which columns have a fixed width so SaveLayout
 * can write them back. Row headers can act as radio buttons or check boxes that mark DataRows
 * apart from selection. Several sizing properties are pinned by overrides that revert any other
 * value.
 */
namespace ValroVex.Forms {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	using ValroVex.Data;
	using ValroVex.Resources;

	[ToolboxBitmap(typeof(DataGridView))]
	internal class RowsetControl: DataGridView {
// Private...

		private const int s_topLeft = -1;
		/// <summary>
		/// -2 means no hovered or pressed marker; -1 (s_topLeft) is a real index, the header row or
		/// the row header column, so it cannot mean none.
		/// </summary>
		private const int s_invalid = -2;

		/// <summary>
		/// Maps each column to the width given by the layout or by the user, or 0 when the column
		/// sizes itself; SaveLayout writes these values, not the live widths.
		/// </summary>
		private readonly Hashtable m_cws = new Hashtable();
		/// <summary>
		/// Maps grid row index to DataRow. OnRowsAdded and OnRowsRemoved keep it in step, and it is
		/// read through RowsMap.
		/// </summary>
		private readonly List<DataRow> m_rowsMap = new List<DataRow>();
		/// <summary>
		/// Marked DataRows in marking order; when marking is not Multiple it holds at most one row.
		/// </summary>
		private readonly List<DataRow> m_marked = new List<DataRow>();
		/// <summary>
		/// The unwrapped source last seen; a Rowset that differs from it was built here, and this
		/// control disposes it.
		/// </summary>
		private object m_source;
		private DataGridViewCellStyle m_pkcs;
		/// <summary>
		/// Row index of the hovered marker, and below it the one held by the left button; both
		/// drive the hot and pressed painting.
		/// </summary>
		private int m_mouseIndex = s_invalid;
		private int m_pressedIndex = s_invalid;
		private bool m_sort;
		private bool m_autosize;
		private RowsetMarking m_marking;
		/// <summary>
		/// Row header width that OnRowHeadersWidthChanged enforces; InitMarking sets it from the
		/// marking mode.
		/// </summary>
		private int m_rhw;
		/// <summary>
		/// Anchor row for Shift range marking.
		/// </summary>
		private DataRow m_from;
		/// <summary>
		/// True while UpdateLayout changes widths, so OnColumnWidthChanged does not take them as
		/// user widths.
		/// </summary>
		private bool m_code;

// Init...

		public RowsetControl() {
			// These values match what the overrides below enforce; InitMarking runs last and sets
			// the 25-pixel header width for disabled marking.
			EnableHeadersVisualStyles = true;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			AlternatingRowsDefaultCellStyle.BackColor = Color.LightCyan;
			Rowset = null;
			AllowUserToSort = false;
			EnableAutoSize = true;
			InitMarking();
		}

		protected override void Dispose(bool disposing) {
			if (!IsDisposed) {
				// A Rowset other than m_source was wrapped around a DataTable here, so it is
				// released; a bound Rowset belongs to the caller.
				if(Rowset != null && Rowset != m_source) Rowset.Dispose();
				Rowset = null;
				m_source = null;
				m_pkcs = null;
				m_cws.Clear();
				m_rowsMap.Clear();
				m_marking = RowsetMarking.Disabled;
				m_marked.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Suspends layout now and resumes it when the returned Disposer is disposed, so it belongs
		/// in a using block.
		/// </summary>
		public Disposer AutoSuspendLayout() {
			SuspendLayout();
			return new Disposer(this.ResumeLayout);
		}

// Data Source...

		[Browsable(false)]
		public Rowset Rowset { get; private set; }

		[Browsable(false)]
		public bool HasRowset { get { return Rowset != null; } }

		public event EventHandler SourceChanged;

		protected virtual void OnSourceChanged() { Fault.Invoke(SourceChanged, this); }

		/// <summary>
		/// Runs on every source change and reset binding; the comparison with m_source stops a
		/// rebind to the same object from rebuilding the Rowset, clearing marks and redoing the
		/// layout.
		/// </summary>
		private void CheckSourceChanged() {
			var ds = DataSource;
			if(ds is BindingSource) ds = ((BindingSource)ds).DataSource;
			if(ds == m_source) return;
			// The old owned Rowset is released before m_source is replaced, while it can still be
			// told apart from the source.
			if(Rowset != null && Rowset != m_source) Rowset.Dispose();
			m_source = ds;
			var dt = m_source as DataTable;
			if(dt != null) Rowset = new Rowset(dt);
			else Rowset = (m_source as Rowset);
			// Marks refer to rows of the old source, so they are dropped before the layout is
			// rebuilt and listeners are told.
			InitMarking();
			UpdateLayout();
			OnSourceChanged();
		}

		protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e) {
			base.OnDataBindingComplete(e);
			// Resets are checked too, because the object inside a BindingSource can change while
			// the grid's DataSource stays the same.
			if(e.ListChangedType == ListChangedType.Reset) CheckSourceChanged();
		}

		protected override void OnDataSourceChanged(EventArgs e) {
			base.OnDataSourceChanged(e);
			CheckSourceChanged();
		}

// Rows Utility...

		public DataRow GetDataRow(DataGridViewRow row) {
			return HasRowset && row != null ? row.GetDataRow() : null;
		}

		public DataRow GetDataRow(int rowIndex) {
			return Rows.IsValidIndex(rowIndex) ? GetDataRow(Rows[rowIndex]) : null;
		}

		[Browsable(false)]
		public DataRow CurrentDataRow {
			get { return GetDataRow(CurrentRow); }
			// Moves to the given row in the current column; a row that is not shown leaves the
			// current cell alone, and any exception, such as no current cell, is swallowed.
			set {
				try {
					var index = RowIndexOf(value);
					if(index >= 0) CurrentCell = Rows[index].Cells[CurrentCell.ColumnIndex];
				}
				catch { }
			}
		}

		/// <summary>
		/// Linear search of the row map; -1 without a Rowset, for a null row or for a row that is
		/// not shown.
		/// </summary>
		public int RowIndexOf(DataRow row) { return HasRowset && row != null ? RowsMap.IndexOf(row) : -1; }

		// Mono adds the bound rows without RowsAdded: the map is rebuilt when it lost count of the rows
		private List<DataRow> RowsMap {
			get {
				if(m_rowsMap.Count != Rows.Count) { m_rowsMap.Clear(); foreach(DataGridViewRow r in Rows) m_rowsMap.Add(r.GetDataRow()); }
				return m_rowsMap;
			}
		}

		public void InvalidateRow(DataRow row) {
			var index = RowIndexOf(row);
			if(index >= 0) InvalidateRow(index);
		}

		/// <summary>
		/// Column index -1 addresses the row header cell, where the marker is drawn.
		/// </summary>
		public void InvalidateRowHeader(DataRow row) {
			if(RowHeadersVisible) {
				int index;
				if((index = RowIndexOf(row)) >= 0)
					InvalidateCell(s_topLeft, index);
			}
		}

		public void InvalidateRowHeader(int rowIndex) {
			if(RowHeadersVisible) InvalidateCell(s_topLeft, rowIndex);
		}

		public void InvalidateRowHeaders() {
			// Starts at -1 so the top-left cell, which holds the mark-all box, is repainted too.
			if(RowHeadersVisible) { for(int i = s_topLeft; i < Rows.Count; i++) InvalidateCell(s_topLeft, i); }
		}

		private bool PrepareRowsetLayout() {
			var hasLayout = Rowset.HasLayout;
			// Gives the layout the pixel width of a fixed sample text in the current font before
			// columns are read from it or written to it.
			if(hasLayout) Rowset.Layout.FontWidth = TextRenderer.MeasureText("MI0", Font).Width;
			return hasLayout;
		}

		[Category("Appearance"), Description("Stile per la cella di una colonna della chiave primaria")]
		public DataGridViewCellStyle PrimaryKeyCellStyle {
			get {
				// Created on first read as a clone of DefaultCellStyle with fixed colours; after
				// disposal a missing style stays null.
				if(!IsDisposed && m_pkcs == null) {
					m_pkcs = DefaultCellStyle.Clone();
					m_pkcs.ForeColor = Color.Black;
					m_pkcs.BackColor = Color.Bisque;
					m_pkcs.SelectionForeColor = Color.White;
					m_pkcs.SelectionBackColor = Color.DarkOrange;
				}
				return m_pkcs;
			}
			set { m_pkcs = value; }
		}

		/// <summary>
		/// -1 maps to left, 1 to right, and any other value, 0 included, to center.
		/// </summary>
		public static DataGridViewContentAlignment MapContentAlignment(int alignment) {
			switch(alignment) {
				case -1: return DataGridViewContentAlignment.MiddleLeft;
				case 1: return DataGridViewContentAlignment.MiddleRight;
				default: return DataGridViewContentAlignment.MiddleCenter;
			}
		}

		[Category("Behavior"), Description("Flag per permettere all'utente l'ordinamento"), DefaultValue(false)]
		public bool AllowUserToSort {
			// Reads false in column selection modes whatever the flag holds; the flag reaches the
			// columns only on the next UpdateLayout.
			get { return m_sort && SelectionMode != DataGridViewSelectionMode.ColumnHeaderSelect && SelectionMode != DataGridViewSelectionMode.FullColumnSelect; }
			set { m_sort = value; }
		}

		[Category("Layout"), Description("Flag per abilitare l'autosize delle celle"), DefaultValue(true)]
		public bool EnableAutoSize {
			// Read by UpdateLayout and by divider double-clicks; changing it resizes nothing until
			// the next layout update.
			get { return m_autosize; }
			set { m_autosize = value; }
		}

		private void UpdateLayout(bool refresh = false) {
			try {
				using(Fault.ActionNone(FaultSeverity.Information)) {
					using(AutoSuspendLayout()) {
						// Set before any width changes and cleared in finally, after the using
						// blocks have resumed layout, so neither the applied widths nor resizes
						// from ResumeLayout are stored as user widths.
						m_code = true;
						// This is the base Refresh; this class's Refresh would call UpdateLayout
						// again.
						if(refresh) base.Refresh();
						// Cleared even without a Rowset, so no column from an earlier source keeps
						// an entry.
						m_cws.Clear();
						if(HasRowset) {
							using(new WaitCursor(this)) {
								Fault.DebugInit();
								var hasLayout = PrepareRowsetLayout();
								var columns = Columns;
								// Big grids measure only displayed cells: 10 columns by 600 rows
								// is 6000 cells, over 5000, so DisplayedCells applies; 10 by 400
								// measures all cells.
								var autoSizeMode = columns.Count * Rows.Count > 5000 ? DataGridViewAutoSizeColumnMode.DisplayedCells : DataGridViewAutoSizeColumnMode.AllCells;
								var sortMode = AllowUserToSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
								foreach(DataGridViewColumn column in columns) {
									column.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
									// Reset first, so a column that was Fill before gets a fixed
									// width unless the layout asks for Fill again.
									column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
									column.SortMode = sortMode;
									var alignment = Any.GetTypeAlignment(column.ValueType);
									var fillWidth = false;
									int width = 0;
									// Grid columns with no matching source column keep their type
									// alignment and have no fixed width.
									if(Rowset.Columns.Contains(column.Name)) {
										var sourceColumn = Rowset.Columns[column.Name];
										var columnLayout = hasLayout ? Rowset.Layout[sourceColumn] : null;
										if(columnLayout != null) {
											column.DisplayIndex = columnLayout.Position;
											column.Visible = columnLayout.IsVisible;
											alignment = columnLayout.Alignment;
											fillWidth = columnLayout.IsFillWidth;
											// Only a manual width is taken; otherwise width stays
											// 0 and the column is autosized below.
											if(columnLayout.IsManualWidth) width = columnLayout.Width;
										}
										if(sourceColumn.IsInPrimaryKey()) column.CellTemplate.Style = PrimaryKeyCellStyle;
									}
									column.DefaultCellStyle.Alignment = MapContentAlignment(alignment);
									column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
									// Fill wins over a manual width, which wins over autosize;
									// with autosize off and no width, the column keeps its current
									// width.
									if(fillWidth) column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
									else if(width > 0) column.Width = width;
									else if(m_autosize) AutoResizeColumn(column.Index, autoSizeMode);
									// Records the manual width, or 0 for fill and autosized
									// columns, for SaveLayout.
									m_cws.Add(column, width);
								}
								Fault.DebugMethod();
							}
						}
					}
				}
			}
			catch(Exception exc) {
				// Layout errors are reported but not rethrown, so the grid stays usable.
				Fault.CatchAndDebug(exc);
			}
			finally {
				m_code = false;
			}
		}

		public bool SaveLayout() {
			// Returns false when disposed, without a Rowset, or when the Rowset has no layout;
			// those cases throw only to reach the catch, which reports them.
			var success = !IsDisposed;
			if(success) {
				try {
					if(!HasRowset) throw new InvalidOperationException("La sorgente dati non è un Rowset o un DataTable");
					if(!PrepareRowsetLayout()) throw new InvalidOperationException("La sorgente dati non gestisce il layout");
					var columns = Columns;
					foreach(DataGridViewColumn column in columns) {
						// Looked up by column name; grid columns with no layout entry are skipped.
						var columnLayout = Rowset.Layout[column.Name];
						if(columnLayout != null) {
							columnLayout.Position = column.DisplayIndex;
							// Writes the remembered width, so a column the user never sized saves
							// 0 and is autosized again on the next load.
							columnLayout.Width = (int)new Any(m_cws[column]);
							columnLayout.IsVisible = column.Visible;
						}
					}
				}
				catch(Exception exc) {
					success = false;
					Fault.Catch(exc);
				}
			}
			return success;
		}

// Column Images events...

		public event EventHandler<RowsetColumnImageEventArgs> ColumnImage;

		protected virtual void OnColumnImage(RowsetColumnImageEventArgs e) { Fault.Invoke(ColumnImage, this, e); }

// Paint column header...

		private void PaintColumnHeader(DataGridViewCellPaintingEventArgs e) {
			// Only header cells of real columns (row -1, column 0 or more); the top-left cell and
			// row headers belong to the marker painting.
			if(e.ColumnIndex < 0 || e.RowIndex != -1) return;
			var e2 = new RowsetColumnImageEventArgs(e.ColumnIndex);
			OnColumnImage(e2);
			// Custom with no image leaves the header to paint normally with its text.
			if(e2.Image == RowsetColumnImage.Custom && e2.Custom == null) return;
			// Paints background and borders without the text, which the image replaces.
			e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
			Image image = null;
			switch(e2.Image) {
				case RowsetColumnImage.MailDownloaded: image = PNGx12.outlook_downloaded; break;
				case RowsetColumnImage.MailImportance: image = PNGx12.outlook_importance; break;
				case RowsetColumnImage.MailIcon: image = PNGx12.outlook_icon; break;
				case RowsetColumnImage.MailAttachment: image = PNGx12.outlook_attachment; break;
				case RowsetColumnImage.MailStatusFlag: image = PNGx12.outlook_statusflag; break;
				default: image = e2.Custom; break;
			}
			var size = image.Size;
			var box = e.CellBounds;
			// Centers the image: a 12-pixel image in a 100-pixel cell starts (100 - 12) / 2 = 44
			// pixels in.
			var location = new Point(box.X + (box.Width - size.Width) / 2, box.Y + (box.Height - size.Height) / 2);
			e.Graphics.DrawImage(image, location);
			e.Handled = true;
		}


// Rows Selection...

		[Browsable(false)]
		public ReadOnlyCollection<DataRow> SelectedDataRows {
			get {
				var rows = new List<DataRow>();
				// Builds a new list on each read, in SelectedRows order.
				foreach(DataGridViewRow row in SelectedRows) rows.Add(row.GetDataRow());
				return rows.AsReadOnly();
			}
		}

		public bool IsRowSelected(int rowIndex) { return Rows.IsValidIndex(rowIndex) && Rows[rowIndex].Selected; }

		public bool IsRowSelected(DataRow row) { return IsRowSelected(RowIndexOf(row)); }

		public void SelectAll(bool selected = true) {
			// Does nothing when the grid is not multi-select.
			if(!MultiSelect) return;
			using(new WaitCursor(this)) {
				foreach(DataGridViewRow row in Rows) row.Selected = selected;
			}
		}

		public void Select(int rowIndex, bool selected = true) {
			if(Rows.IsValidIndex(rowIndex)) Rows[rowIndex].Selected = selected;
		}

		public void Select(DataRow row, bool selected = true) {
			Select(RowIndexOf(row), selected);
		}

// Rows Marking...

		[Category("Behavior"), Description("Tipo di marcatura dei record delle righe"), DefaultValue(RowsetMarking.Disabled)]
		public RowsetMarking Marking {
			get {
				// Row headers hold the markers, so hiding them turns marking off: the stored value
				// is overwritten, not just reported.
				if(m_marking != RowsetMarking.Disabled && !RowHeadersVisible) m_marking = RowsetMarking.Disabled;
				return m_marking;
			}
			set {
				if(IsDisposed || value == m_marking) return;
				m_marking = value;
				// Marking takes clicks from the row headers, so it forces single selection by row
				// header; turning MultiSelect on again disables marking through
				// OnMultiSelectChanged.
				if(m_marking != RowsetMarking.Disabled) {
					MultiSelect = false;
					SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
				}
				InitMarking();
			}
		}

		private bool IsMultipleMarking { get { return Marking == RowsetMarking.Multiple; } }

		private void InitMarking() {
			m_marked.Clear();
			m_from = null;
			// 25 pixels with no marking; otherwise the glyph width plus padding, e.g. a 13-pixel
			// check box gives 24.
			if(Marking == RowsetMarking.Disabled) m_rhw = 25;
			else {
				using(var graphics = CreateGraphics()) {
					if(IsMultipleMarking)
						m_rhw = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.CheckedNormal).Width + 11;
					else
						m_rhw = RadioButtonRenderer.GetGlyphSize(graphics, RadioButtonState.CheckedNormal).Width + 10;
				}
			}
			// m_rhw is set first, so OnRowHeadersWidthChanged accepts this width instead of
			// reverting it.
			RowHeadersWidth = m_rhw;
			InvalidateRowHeaders();
		}

		[Browsable(false)]
		public ReadOnlyCollection<DataRow> MarkedDataRows { get { return m_marked.AsReadOnly(); } }

		public bool IsRowMarked(DataRow row) { return row != null ? m_marked.Contains(row) : false; }

		public bool IsRowMarked(int rowIndex) { return IsRowMarked(GetDataRow(rowIndex)); }

		private bool AreRowsMarked { get { return m_marked.Count > 0; } }

		private bool IsAllMarked {
			get {
				var count = Rows.Count;
				// False with no rows, so an empty grid's header box never shows as checked.
				return count > 0 ? m_marked.Count == count : false;
			}
		}

		/// <summary>
		/// Needs a Rowset, at least one row, and marking other than Disabled, which Marking also
		/// forces when row headers are hidden.
		/// </summary>
		private bool IsMarkingAllowed { get { return HasRowset && Rows.Count > 0 ? Marking != RowsetMarking.Disabled : false; } }

		private bool IsMarker(int columnIndex, int rowIndex) {
			// Only row header cells (column -1) are markers; the top-left cell (row -1) is one
			// only with Multiple marking, where it marks or clears all rows.
			return IsMarkingAllowed && columnIndex < 0 ? rowIndex < 0 ? IsMultipleMarking : true : false;
		}

		private void PaintMarkerCell(DataGridViewCellPaintingEventArgs e) {
			if(!IsMarker(e.ColumnIndex, e.RowIndex)) return;
			e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
			var index = e.RowIndex;
			var header = e.RowIndex == s_topLeft;
			var marked = !header && IsRowMarked(index);
			var cbState = CheckBoxState.UncheckedNormal;
			var rbState = RadioButtonState.UncheckedNormal;
			// Normal unless the pointer is over this marker; Pressed when it is also the one held
			// down, Hot otherwise.
			var pbState = index != m_mouseIndex ? PushButtonState.Normal : index == m_pressedIndex ? PushButtonState.Pressed : PushButtonState.Hot;
			Size size;
			if(IsMultipleMarking) {
				var state = CheckState.Unchecked;
				if(header) {
					// Header box: checked when every row is marked, mixed when some are, unchecked
					// when none are.
					if(AreRowsMarked) state = IsAllMarked ? CheckState.Checked : CheckState.Indeterminate;
				}
				else if(marked) state = CheckState.Checked;
				switch(state) {
					case CheckState.Unchecked: switch(pbState) {
							case PushButtonState.Hot: cbState = CheckBoxState.UncheckedHot; break;
							case PushButtonState.Pressed: cbState = CheckBoxState.UncheckedPressed; break;
							default: cbState = CheckBoxState.UncheckedNormal; break;
						}
						break;
					case CheckState.Checked: switch(pbState) {
							case PushButtonState.Hot: cbState = CheckBoxState.CheckedHot; break;
							case PushButtonState.Pressed: cbState = CheckBoxState.CheckedPressed; break;
							default: cbState = CheckBoxState.CheckedNormal; break;
						}
						break;
					default: switch(pbState) {
							case PushButtonState.Hot: cbState = CheckBoxState.MixedHot; break;
							case PushButtonState.Pressed: cbState = CheckBoxState.MixedPressed; break;
							default: cbState = CheckBoxState.MixedNormal; break;
						}
						break;
				}
				size = CheckBoxRenderer.GetGlyphSize(e.Graphics, cbState);
			}
			else {
				switch(pbState) {
					case PushButtonState.Hot: rbState = marked ? RadioButtonState.CheckedHot : RadioButtonState.UncheckedHot; break;
					case PushButtonState.Pressed: rbState = marked ? RadioButtonState.CheckedPressed : RadioButtonState.UncheckedPressed; break;
					default: rbState = marked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal; break;
				}
				size = RadioButtonRenderer.GetGlyphSize(e.Graphics, rbState);
			}
			var box = e.CellBounds;
			var location = new Point(box.X + (box.Width - size.Width) / 2, box.Y + (box.Height - size.Height) / 2);
			if(IsMultipleMarking)
				CheckBoxRenderer.DrawCheckBox(e.Graphics, location, cbState);
			else
				RadioButtonRenderer.DrawRadioButton(e.Graphics, location, rbState);
			e.Handled = true;
		}

		protected virtual void OnMarkedRowsChanged() { Fault.Invoke(MarkedRowsChanged, this); }

		public event EventHandler MarkedRowsChanged;

		private void OnMarked(bool allHeaders = false) {
			// Bulk changes repaint all headers; single changes already repainted their rows in
			// InternalMark, so only the top-left box, whose state depends on the count, is
			// refreshed in Multiple mode.
			if(allHeaders) InvalidateRowHeaders();
			else if(IsMultipleMarking) InvalidateRowHeader(s_topLeft);
			Fault.Try(OnMarkedRowsChanged);
		}

		public void MarkAll(bool marked = true) {
			// Returns early when nothing would change; outside Multiple mode, marking all only
			// clears the current mark.
			if(!IsMarkingAllowed || marked && IsAllMarked || !marked && !AreRowsMarked) return;
			m_marked.Clear();
			m_from = null;
			if(marked && IsMultipleMarking) {
				using(new WaitCursor(this)) {
					foreach(DataGridViewRow row in Rows) m_marked.Add(row.GetDataRow());
				}
			}
			OnMarked(true);
		}

		private bool InternalMark(DataRow row, bool marked = true) {
			// Reports whether the state really changed, so callers raise MarkedRowsChanged once
			// and only when needed.
			var modified = IsRowMarked(row) != marked;
			if(modified) {
				if(marked) {
					if(!IsMultipleMarking) {
						// Outside Multiple mode, a new mark first removes every other mark and
						// repaints each header it leaves.
						while(m_marked.Count > 0) {
							var r = m_marked[0];
							m_marked.Remove(r);
							InvalidateRowHeader(r);
						}
					}
					m_marked.Add(row);
				}
				else
					m_marked.Remove(row);
				InvalidateRowHeader(row);
			}
			return modified;
		}

		public void Mark(DataRow row, bool marked = true) {
			if(!IsMarkingAllowed || row == null) return;
			// Marking by DataRow drops the Shift anchor.
			m_from = null;
			if(InternalMark(row, marked)) OnMarked();
		}

		private bool InternalMark(int rowIndex, bool marked = true, bool asFrom = true) {
			var row = GetDataRow(rowIndex);
			var changed = row != null && InternalMark(row, marked);
			if(changed) {
				// The row marked last becomes the Shift anchor, and unmarking it clears the
				// anchor; asFrom false keeps the anchor during range marking.
				if(asFrom) m_from = marked ? row : null;
			}
			return changed;
		}

		public void Mark(int rowIndex, bool marked = true) {
			if(IsMarkingAllowed && Rows.IsValidIndex(rowIndex) && InternalMark(rowIndex, marked)) OnMarked();
		}

		/// <summary>
		/// Marks the rows strictly between the anchor and rowIndex without moving the anchor, then
		/// marks rowIndex as the new anchor. With the anchor on row 2 and rowIndex 6, rows 3 to 5
		/// and then 6 are marked; from 6 to 2 the bounds are swapped. Without an anchor, or outside
		/// Multiple mode, only rowIndex is marked.
		/// </summary>
		public void MarkTo(int rowIndex) {
			if(!IsMarkingAllowed || !Rows.IsValidIndex(rowIndex)) return;
			var modified = false;
			if(IsMultipleMarking) {
				int from;
				if((from = RowIndexOf(m_from)) >= 0) {
					var to = rowIndex;
					if(from > to) Any.Swap(ref from, ref to);
					using(new WaitCursor(this)) {
						for(var i = from + 1; i < to; i++)
							modified |= InternalMark(i, true, false);
					}
				}
			}
			modified |= InternalMark(rowIndex, true, true);
			if(modified) OnMarked();
		}

		public void Mark(IEnumerable<DataRow> rows, bool marked = true) {
			// Works only in Multiple mode and leaves the Shift anchor as it is.
			if(!IsMarkingAllowed || !IsMultipleMarking || rows == null) return;
			var changed = false;
			using(new WaitCursor(this)) {
				foreach(var row in rows)
					changed |= InternalMark(row, marked);
			}
			if(changed) OnMarked();
		}

		private void MarkerClicked(int columnIndex, int rowIndex) {
			if(!IsMarker(columnIndex, rowIndex)) return;
			// The top-left box toggles between all rows and none.
			if(rowIndex == s_topLeft) {
				MarkAll(!IsAllMarked);
				return;
			}
			var marked = !IsRowMarked(rowIndex);
			// Shift with no other modifier extends the marks from the anchor, but only when
			// marking; Shift on a marked row unmarks it like a plain click.
			if(marked && ModifierKeys == Keys.Shift) {
				MarkTo(rowIndex);
				return;
			}
			Mark(rowIndex, marked);
		}

// Freezed settings...

		protected override void OnRowHeadersWidthSizeModeChanged(DataGridViewAutoSizeModeEventArgs e) {
			// Any other mode is set straight back, which raises this event again; only
			// DisableResizing reaches base.
			if(RowHeadersWidthSizeMode != DataGridViewRowHeadersWidthSizeMode.DisableResizing) RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			else base.OnRowHeadersWidthSizeModeChanged(e);
		}

		protected override void OnRowHeadersWidthChanged(EventArgs e) {
			// Widths other than m_rhw are reverted, and only the enforced width reaches base.
			if(RowHeadersWidth != m_rhw) RowHeadersWidth = m_rhw;
			else base.OnRowHeadersWidthChanged(e);
		}

		protected override void OnAutoSizeColumnsModeChanged(DataGridViewAutoSizeColumnsModeEventArgs e) {
			// Reverts any mode other than None and never passes the change to base; row autosizing
			// below is pinned the same way.
			if(AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.None) AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		}

		protected override void OnAutoSizeRowsModeChanged(DataGridViewAutoSizeModeEventArgs e) {
			if(AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None) AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
		}

		protected override void OnMultiSelectChanged(EventArgs e) {
			base.OnMultiSelectChanged(e);
			// Multi-selection and marking exclude each other; the Marking setter turns MultiSelect
			// off.
			if(MultiSelect) Marking = RowsetMarking.Disabled;
		}

// Refresh...

		public override void Refresh() {
			// Reapplies the Rowset layout, so widths the user dragged since the last layout give
			// way to the layout's widths or to autosize.
			if(!IsDisposed) UpdateLayout(refresh: true);
		}

// Column Width Changes...

		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e) {
			base.OnColumnWidthChanged(e);
			// Records only widths set outside UpdateLayout, and only with a Rowset.
			if(HasRowset && !m_code) m_cws[e.Column] = e.Column.Width;
		}

		protected override void OnColumnDividerDoubleClick(DataGridViewColumnDividerDoubleClickEventArgs e) {
			base.OnColumnDividerDoubleClick(e);
			// Base has already autosized the column and recorded its new width through
			// OnColumnWidthChanged; the width is replaced by 0 so the column saves as autosized.
			if(HasRowset && m_autosize && e.ColumnIndex >= 0) m_cws[Columns[e.ColumnIndex]] = 0;
		}

// Rows indexing...

		protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e) {
			// Each new row's DataRow is inserted at its grid index before base raises RowsAdded,
			// so handlers can already look it up.
			var to = e.RowIndex + e.RowCount;
			for(int i = e.RowIndex; i < to; i++) {
				var row = Rows[i];
				m_rowsMap.Insert(i, row.GetDataRow());
			}
			base.OnRowsAdded(e);
		}

		protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e) {
			// Removes only a range that fits inside the map; otherwise the map stays as it is, and
			// RowsMap rebuilds it when the counts differ.
			if(e.RowCount > 0 && e.RowIndex + e.RowCount <= m_rowsMap.Count) m_rowsMap.RemoveRange(e.RowIndex, e.RowCount);
			base.OnRowsRemoved(e);
		}

// Cell Events...

		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e) {
			// DateTime values get their text from ToAutoDateTimeString; doing it before base lets
			// CellFormatting handlers still change it.
			var value = new Any(e.Value);
			if(value.IsDateTime) {
				e.Value = ((DateTime)e.Value).ToAutoDateTimeString();
				e.FormattingApplied = true;
			}
			base.OnCellFormatting(e);
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e) {
			base.OnCellEndEdit(e);
			// Ends the DataRow edit after each cell edit, so the change is committed to the row.
			var row = Rows[e.RowIndex].GetDataRow();
			if(row != null) row.EndEdit();
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e) {
			// Each painter returns early for cells it does not draw and sets Handled when it does.
			PaintColumnHeader(e);
			PaintMarkerCell(e);
			base.OnCellPainting(e);
		}

		protected override void OnCellMouseEnter(DataGridViewCellEventArgs e) {
			if(IsMarker(e.ColumnIndex, e.RowIndex)) {
				// A press whose button was released elsewhere is dropped, so the marker does not
				// show as pressed when the pointer comes back.
				if(m_pressedIndex >= s_topLeft && !MouseButtons.HasFlag(MouseButtons.Left)) m_pressedIndex = s_invalid;
				m_mouseIndex = e.RowIndex;
				InvalidateCell(e.ColumnIndex, e.RowIndex);
			}
			base.OnCellMouseEnter(e);
		}

		protected override void OnCellMouseLeave(DataGridViewCellEventArgs e) {
			if(IsMarker(e.ColumnIndex, e.RowIndex)) {
				m_mouseIndex = s_invalid;
				InvalidateCell(e.ColumnIndex, e.RowIndex);
			}
			base.OnCellMouseLeave(e);
		}

		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e) {
			// Left presses on markers are kept from base, so the grid's own row header selection
			// does not react.
			if(e.Button == MouseButtons.Left && IsMarker(e.ColumnIndex, e.RowIndex)) {
				m_pressedIndex = e.RowIndex;
				InvalidateCell(e.ColumnIndex, e.RowIndex);
			}
			else base.OnCellMouseDown(e);
		}

		protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e) {
			if(e.Button == MouseButtons.Left && IsMarker(e.ColumnIndex, e.RowIndex)) {
				m_pressedIndex = s_invalid;
				InvalidateCell(e.ColumnIndex, e.RowIndex);
			}
			else base.OnCellMouseUp(e);
		}

		protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e) {
			// MarkerClicked ignores cells that are not markers.
			if(e.Button == MouseButtons.Left) MarkerClicked(e.ColumnIndex, e.RowIndex);
			base.OnCellMouseClick(e);
		}

		protected override void OnCellDoubleClick(DataGridViewCellEventArgs e) {
			MarkerClicked(e.ColumnIndex, e.RowIndex);
			base.OnCellDoubleClick(e);
		}
	}
}
