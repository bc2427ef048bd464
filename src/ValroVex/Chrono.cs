using System;
using System.Diagnostics;

namespace ValroVex
{
  /// <summary>Cronometro.</summary>
  internal sealed class Chrono
  {
    private readonly Stopwatch m_watch = new Stopwatch();

    public Chrono(bool start = false)
    {
      if (start) m_watch.Start();
    }

    public TimeSpan Elapsed => m_watch.Elapsed;

    public bool IsRunning => m_watch.IsRunning;

    public void Start() => m_watch.Start();

    public void Stop() => m_watch.Stop();

    public void Reset(bool start = false)
    {
      m_watch.Reset();
      if (start) m_watch.Start();
    }

    public override string ToString() => Elapsed.ToAutoUnitString();
  }
}
