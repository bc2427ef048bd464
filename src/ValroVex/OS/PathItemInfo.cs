using System;

namespace ValroVex.OS
{
  /// <summary>Dati di un file o di una cartella.</summary>
  [Serializable]
  public sealed class PathItemInfo : _IPathItemInfo
  {
    public string Path { get; set; }
    public PathItemKind Kind { get; set; }
    public DateTime Creation { get; set; }
    public DateTime LastAccess { get; set; }
    public DateTime LastWrite { get; set; }
    public long FileSize { get; set; }
  }
}
