namespace ValroVex
{
  public enum AnyCulture
  {
    /// <summary>
    /// Current
    /// </summary>
    Current,
    /// <summary>
    /// Current UI
    /// </summary>
    CurrentUI,
    /// <summary>
    /// Installed UI
    /// </summary>
    InstalledUI,
    /// <summary>
    /// Invariant
    /// </summary>
    Invariant
  }
}
