/*
 * Walks every row of a Rowset, raising Row for each one and reporting progress through the task
 * control. OnTask lets JobTask raise Task first, then iterates only if the run is still successful
 * and a source is set.
 */
using System;

using ValroVex.Threading;

namespace ValroVex.Data
{
    /// <summary>
    /// Gestisce l'attività su record di un Rowset
    /// </summary>
    internal class RowsetTask : JobTask
    {
        protected Rowset m_source;

        public RowsetTask(Rowset source = null, String name = "RowsetTask")
            : base(name)
        {
            Source = source;
        }

        public Rowset Source
        {
            get { return m_source; }
            // Assignments made while running are ignored, so the source cannot change mid-walk.
            set { if (!IsRunning) m_source = value; }
        }

        #region Eventi
        public event EventHandler<RowsetTaskRowEventArgs> Row;
        #endregion

        protected virtual void OnRow(Object sender, RowsetTaskRowEventArgs e) { if (Row != null) Row(sender, e); }

        protected override void OnTask(object sender, EventArgs e)
        {
            base.OnTask(sender, e);

            if (TC.Success && m_source != null)
            {
                TC.Begin(m_source.Count);

                int current = 0;
                m_source.MoveBOF();
                // Starts before the first row; a handler that clears TC.Success stops the walk
                // after the current row, and TC.Update receives the count of rows done.
                while (m_source.MoveNext() && TC.Success)
                {
                    OnRow(this, new RowsetTaskRowEventArgs(m_source.Row));
                    TC.Update(++current);
                }
            }
        }
    }
}
