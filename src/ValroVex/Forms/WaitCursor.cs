using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
	/// <summary>Cursore di attesa sul controllo finché l'oggetto non viene eliminato (using).</summary>
	internal sealed class WaitCursor : IDisposable
	{
		Control m_control;
		readonly bool m_wait;
		readonly Cursor m_current;

		public WaitCursor(Control control)
		{
			m_control = control;
			m_current = Cursor.Current;
			if (m_control != null) { m_wait = m_control.UseWaitCursor; m_control.UseWaitCursor = true; }
			Cursor.Current = Cursors.WaitCursor;
		}

		public void Dispose()
		{
			if (m_control != null && !m_control.IsDisposed) m_control.UseWaitCursor = m_wait;
			m_control = null;
			Cursor.Current = m_current;
		}
	}
}
