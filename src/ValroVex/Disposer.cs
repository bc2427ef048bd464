using System;

namespace ValroVex
{
  /// <summary>Esegue un'azione al Dispose (per blocchi using).</summary>
  public sealed class Disposer : IDisposable
  {
    private Action m_action;

    public Disposer(Action action)
    {
      m_action = action;
    }

    public void Dispose()
    {
      Action a = m_action;
      m_action = null;
      a?.Invoke();
    }
  }
}
