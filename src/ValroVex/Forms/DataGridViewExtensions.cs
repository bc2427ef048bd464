/*
 * Saves and restores a DataGridView's current cell and its first visible row and column. A later
 * SetPosition call can put these back. In a DataGridViewPosition, -1 means "not known": the
 * constructor sets every field to it, and SetPosition applies only non-negative values.
 */
using System.Windows.Forms;

namespace ValroVex.Forms
{
  sealed class DataGridViewPosition
  {
    public DataGridViewPosition()
    {
      Row = -1;
      Column = -1;
      FirstRow = -1;
      FirstColumn = -1;
    }

    public int Row { get; set; }
    public int Column { get; set; }

    public int FirstRow { get; set; }
    public int FirstColumn { get; set; }
  } // class DataGridViewPosition

  static class DataGridViewExtensions
  {
    public static DataGridViewPosition GetPosition(this DataGridView grid)
    {
      DataGridViewPosition p = null;
      if (grid != null)
        try
        {
          p = new DataGridViewPosition();
          // A grid with no current cell throws here, and the catch turns the whole result into
          // null.
          p.Row = grid.CurrentCell.RowIndex;
          p.Column = grid.CurrentCell.ColumnIndex;
          p.FirstRow = grid.FirstDisplayedScrollingRowIndex;
          p.FirstColumn = grid.FirstDisplayedScrollingColumnIndex;
        }
        catch { p = null; }
      return p;
    }

    public static void SetPosition(this DataGridView grid, DataGridViewPosition position)
    {
      if ((grid != null) && (position != null))
        try
        {
          // A negative Row or Column keeps the current cell's index on that axis. Any failure,
          // such as an out-of-range index, is swallowed and skips the scroll steps that follow.
          int r = (position.Row >= 0) ? position.Row : grid.CurrentCell.RowIndex;
          int c = (position.Column >= 0) ? position.Column : grid.CurrentCell.ColumnIndex;
          grid.CurrentCell = grid[c, r];
          if (position.FirstRow >= 0) grid.FirstDisplayedScrollingRowIndex = position.FirstRow;
          if (position.FirstColumn >= 0) grid.FirstDisplayedScrollingColumnIndex = position.FirstColumn;
        }
        catch { }
    }
  } // class DataGridViewExtensions
}
