using System;

namespace ValroVex.OS
{
  /// <summary>Tipo di file: descrizione, estensioni (separate da virgola), categorie e tipo MIME.</summary>
  internal sealed class FileType : IComparable<FileType>
  {
    public static readonly FileType Empty = new FileType(null, null, FileTypeKinds.Other, null);

    public FileType(string name, string extensions, FileTypeKinds kinds, string mimeType)
    {
      Extensions = (extensions ?? "").ToLower().Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      Name = name.ValidTrimmedString(Extensions.Length > 0 ? Extensions[0].ToUpper() : "");
      Kinds = kinds;
      MimeType = mimeType.ValidTrimmedString("application/octet-stream");
    }

    public string Name { get; private set; }
    public string[] Extensions { get; private set; }
    public FileTypeKinds Kinds { get; private set; }
    public string MimeType { get; private set; }
    public bool IsEmpty => Extensions.Length == 0;

    /// <summary>Vero se l'estensione (con o senza punto) è fra quelle del tipo ("*" le accetta tutte).</summary>
    public bool CheckExtension(string extension)
    {
      extension = (extension ?? "").Trim().TrimStart('.');
      return Array.Exists(Extensions, _e => _e == "*" || _e.EqualsNoCase(extension));
    }

    /// <summary>Filtro per le finestre di scelta file: "Nome (*.a;*.b)|*.a;*.b|".</summary>
    public string GetBoxFilter()
    {
      string patterns = (Extensions.Length > 0 && Extensions[0] == "*") ? "*.*" : string.Join(";", Array.ConvertAll(Extensions, _e => "*." + _e));
      return string.Format("{0} ({1})|{1}|", Name, patterns);
    }

    public int CompareTo(FileType other) => string.Compare(Name, other?.Name, StringComparison.CurrentCultureIgnoreCase);

    public override string ToString() => Name;
  }
}
