/*
 * Event data that passes a column index to handlers, which may set an image choice and a custom
 * image, starting as Custom and null.
 */
using System;
using System.Drawing;

namespace ValroVex.Forms
{
    internal class RowsetColumnImageEventArgs : EventArgs
    {
        public RowsetColumnImageEventArgs(int index)
        {
            this.ColumnIndex = index;
            this.Image = RowsetColumnImage.Custom;
            this.Custom = null;
        }
        /// <summary>
        /// Handlers can only read the index set at construction.
        /// </summary>
        public int ColumnIndex { get; private set; }
        public RowsetColumnImage Image { get; set; }
        public System.Drawing.Image Custom { get; set; }
    }
}
