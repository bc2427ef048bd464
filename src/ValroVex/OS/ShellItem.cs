using System;
using System.Collections.Generic;
using System.IO;

namespace ValroVex.OS
{
  /// <summary>Cartelle speciali della shell (su questo sistema: nessuna posizione nel file system).</summary>
  internal enum ShellItems
  {
    Desktop,
    ControlPanelFolder,
    RecycleBinFolder
  }

  /// <summary>
  /// Elemento della shell scritto sul file system: un file o una cartella (o una cartella speciale senza percorso).
  /// Gli elementi figli si enumerano con EnumObjects/EnumNext/EnumRelease.
  /// </summary>
  internal sealed class ShellItem : IEquatable<ShellItem>
  {
    private Queue<string> m_enum;

    public ShellItem(PathItem path) { Path = path; }

    private ShellItem(ShellItems special) { Special = special; Path = (special == ShellItems.Desktop) ? (PathItem)Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : PathItem.Empty; }

    public PathItem Path { get; private set; }

    public ShellItems? Special { get; private set; }

    public static explicit operator ShellItem(PathItem path) => new ShellItem(path);

    public static explicit operator ShellItem(ShellItems special) => new ShellItem(special);

    public static explicit operator PathItem(ShellItem item) => (item != null) ? item.Path : PathItem.Empty;

    public bool IsFolder => Path.DirectoryExists();

    public string DisplayName => Path.IsSet ? (Path.Name().ValidString(Path.String)) : (Special?.ToString() ?? "");

    /// <summary>Vero se è una cartella non vuota.</summary>
    public bool HasContent() => IsFolder && Path.HasSub(PathKinds.Both);

    public bool EnumObjects(ShellItemEnums flags)
    {
      EnumRelease();
      if (!IsFolder) return false;
      var items = new List<string>();
      bool hidden = (flags & ShellItemEnums.IncludeHidden) != 0;
      Func<string, bool> visible = _p => hidden || (File.GetAttributes(_p) & FileAttributes.Hidden) == 0 && !System.IO.Path.GetFileName(_p).StartsWith(".");
      try
      {
        if ((flags & ShellItemEnums.Folders) != 0) { var d = Directory.GetDirectories(Path); Array.Sort(d, StringComparer.CurrentCultureIgnoreCase); items.AddRange(Array.FindAll(d, _p => visible(_p))); }
        if ((flags & ShellItemEnums.NonFolders) != 0) { var f = Directory.GetFiles(Path); Array.Sort(f, StringComparer.CurrentCultureIgnoreCase); items.AddRange(Array.FindAll(f, _p => visible(_p))); }
      }
      catch (Exception exc) { Fault.Catch(exc, Path); return false; }
      m_enum = new Queue<string>(items);
      return true;
    }

    public ShellItem EnumNext() => (m_enum != null && m_enum.Count > 0) ? new ShellItem(m_enum.Dequeue()) : null;

    public void EnumRelease() => m_enum = null;

    /// <summary>Vero se l'elemento sta dentro <paramref name="parent"/> (con <paramref name="direct"/> solo come figlio diretto).</summary>
    public bool IsContainedIn(ShellItem parent, bool direct)
    {
      if (parent == null || !parent.Path.IsSet || !Path.IsSet) return false;
      string sub = PathHelper.ParentSubPathOf(Path, parent.Path);
      if (string.IsNullOrEmpty(sub)) return false;
      return !direct || sub.IndexOf(PathItem.DirectorySeparator) < 0;
    }

    /// <summary>Il figlio diretto di <paramref name="parent"/> che contiene questo elemento (o l'elemento stesso).</summary>
    public ShellItem GetFirstParent(ShellItem parent)
    {
      string sub = (parent == null) ? null : PathHelper.ParentSubPathOf(Path, parent.Path);
      if (string.IsNullOrEmpty(sub)) return null;
      int i = sub.IndexOf(PathItem.DirectorySeparator);
      return (i < 0) ? this : new ShellItem(parent.Path.Append(sub.Substring(0, i)));
    }

    public bool Equals(ShellItem other) => other != null && (Path.IsSet ? Path == other.Path : Special == other.Special);

    public override bool Equals(object obj) => Equals(obj as ShellItem);

    public override int GetHashCode() => Path.IsSet ? Path.GetHashCode() : (Special?.GetHashCode() ?? 0);

    public override string ToString() => DisplayName;
  }
}
