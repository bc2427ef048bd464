using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using ValroVex.OS;

namespace ValroVex.OS
{
  #region Tipi base

  internal class FileTypeCollection : Collection<FileType>
  {
    private static readonly FileType[] s_defTypes = new FileType[]
      {new FileType("Libreria di sistema","dll",FileTypeKinds.System,"application/x-msdownload"),
       new FileType("Eseguibile","exe",FileTypeKinds.System,"application/x-msdownload"),
       new FileType("File di configurazione","ini",FileTypeKinds.System,"text/plain"),
       new FileType("File di configurazione","config",FileTypeKinds.System,"text/xml"),
       new FileType("Documento XML","xml",FileTypeKinds.System,"text/xml"),
       new FileType("Schema XML","xsd",FileTypeKinds.System,"text/xml"),
       new FileType("File di licenza","lic",FileTypeKinds.System,"text/plain"),
       new FileType("File di registro","reg",FileTypeKinds.System,"text/plain"),
       new FileType("File spool","spo",FileTypeKinds.System,"text/plain"),

       new FileType("Microsoft PCM wave","wav",FileTypeKinds.Audio,"audio/x-wav"),
       new FileType("MPEG Audio Layer 3","mp3",FileTypeKinds.Audio,"audio/mpeg"),

       new FileType("Microsoft Windows AVI", "avi",FileTypeKinds.Video,"video/x-msvideo"),
       new FileType("MPEG Video", "mpg,mpeg",FileTypeKinds.Video,"video/mpeg"),

       new FileType("Adobe Photoshop","psd",FileTypeKinds.Graphic,"image/vnd.adobe.photoshop"),
       new FileType("Bitmap","bmp",FileTypeKinds.Graphic,"image/bmp"),
       new FileType("CompuServe GIF","gif",FileTypeKinds.Graphic,"image/gif"),
       new FileType("Encapsuled PostScript Document","eps",FileTypeKinds.Graphic,"application/postscript"),
       new FileType("JPEG File Interchange","jpg,jpeg",FileTypeKinds.Graphic,"image/jpeg"),
       new FileType("Kodak PhotoCD","pcd",FileTypeKinds.Graphic,"image/x-photo-cd"),
       new FileType("Microsoft Windows Animated Cursor","ani",FileTypeKinds.Graphic,"image/x-win-bitmap"),
       new FileType("Microsoft Windows Cursor","cur",FileTypeKinds.Graphic,"image/x-win-bitmap"),
       new FileType("Microsoft Windows Icon","ico",FileTypeKinds.Graphic,"image/x-icon"),
       new FileType("Microsoft Windows Metafile","wmf",FileTypeKinds.Graphic,"application/x-msmetafile"),
       new FileType("Portable Network Graphics","png",FileTypeKinds.Graphic,"image/png"),
       new FileType("PostScript Document","ps",FileTypeKinds.Graphic,"application/postscript"),
       new FileType("Scalable Vector Graphics Format","svg",FileTypeKinds.Graphic,"image/svg+xml"),
       new FileType("TARGA","tga",FileTypeKinds.Graphic,"image/x-tga"),
       new FileType("TIFF","tif,tiff",FileTypeKinds.Graphic,"image/tiff"),
       new FileType("ZSoft PCX","pcx",FileTypeKinds.Graphic,"image/x-pcx"),

       new FileType("File di testo","txt",FileTypeKinds.Office,"text/plain"),
       new FileType("Comma-Seperated Values","csv",FileTypeKinds.Office,"text/csv"),
       new FileType("Microsoft Access","mdb",FileTypeKinds.Office,"application/x-msaccess"),
       new FileType("Microsoft Excel","xls",FileTypeKinds.Office,"application/vnd.ms-excel"),
       new FileType("Microsoft Excel 2007","xlsx",FileTypeKinds.Office,"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"),
       new FileType("Microsoft PowerPoint","ppt",FileTypeKinds.Office,"application/vnd.ms-powerpoint"),
       new FileType("Microsoft PowerPoint 2007","pptx",FileTypeKinds.Office,"application/vnd.openxmlformats-officedocument.presentationml.presentation"),
       new FileType("Microsoft Publisher","pub",FileTypeKinds.Office,"application/x-mspublisher"),
       new FileType("Microsoft Word","doc",FileTypeKinds.Office,"application/msword"),
       new FileType("Microsoft Word 2007","docx",FileTypeKinds.Office,"application/vnd.openxmlformats-officedocument.wordprocessingml.document"),
       new FileType("Portable Document Format","pdf",FileTypeKinds.Office,"application/pdf"),
       new FileType("Rich Text Format","rtf",FileTypeKinds.Office,"application/rtf"),

       new FileType("Archivio compresso RAR","rar",FileTypeKinds.Archive,"application/x-rar-compressed"),
       new FileType("Archivio compresso ZIP","zip",FileTypeKinds.Archive,"application/zip"),

       new FileType("PKCS7 Message","p7m",FileTypeKinds.Sign,"application/pkcs7-mime"),
       new FileType("PKCS7 Message Detached","p7s",FileTypeKinds.Sign,"application/pkcs7-signature"),
       new FileType("Signed Portable Document Format","pdf",FileTypeKinds.Sign,"application/pdf"),

       new FileType("Time Stamp Response","tsr",FileTypeKinds.TimeStamp,"application/timestamp-reply"), 
       new FileType("Time Stamp Token","tst",FileTypeKinds.TimeStamp,"application/vnd.etsi.timestamp-token"),
       new FileType("Time Stamp Data","tsd",FileTypeKinds.TimeStamp,"application/timestamped-data")};

    private int m_default;
    private int m_selected;

    public FileTypeCollection() : base(new List<FileType>())
    {
      AllFiles = true;
      Clear();
    }

    public FileTypeCollection(FileTypeKinds kinds) : this()
    {
      AddDef(kinds);
      Sort();
    }

    public FileTypeCollection(string extensions, bool addUndef = true) : this()
    {
      AddDef(extensions, addUndef);
      Sort();
    }

    ~FileTypeCollection()
    {
      Clear();
    }

    public bool AllFiles {get; set;}

    protected override void ClearItems()
    {
      base.ClearItems();
      m_default = -1;
      m_selected = -1;
    }

    public void Add(FileTypeCollection types)
    {
      if (types!=null)
      { for (int i = 0; i<types.Count; i++)
          Add(types[i]);
      }
    }
    
    public static FileType DefaultType(string extension, bool newType = false)
    {
      FileType res = FileType.Empty;
      if (!extension.IsNullOrEmpty())
      { bool ok = false;
        for (int i = 0; i<s_defTypes.Length; i++)
        { FileType type = s_defTypes[i];
          ok = type.CheckExtension(extension);
          if (ok)
          { res = type;
            break;
          }
        }
        if (!ok)
        { if (newType)
            res = new FileType(null, extension, FileTypeKinds.Other, null);
        }
      }
      return res;
    }
    
    public void AddDef(FileTypeKinds kinds)
    {
      for (int i = 0; i<s_defTypes.Length; i++)
      { bool add = (kinds==FileTypeKinds.All);
        if (!add)
          add = ((s_defTypes[i].Kinds | kinds) == kinds);
        if (add)
          Add(s_defTypes[i]);
      }
    }

    public void AddDef(string extensions, bool addUndef = true)
    {
      try
      { if (extensions!=null)
        { string[] exts = extensions.ToLower().Split(',');
          for (int i = 0; i<exts.Length; i++)
          { exts[i] = exts[i].Trim();
            if (exts[i].Length>0)
              Add(DefaultType(exts[i], addUndef));
          }
        }
      }
      catch { }
    }

    public int IndexOf(string extension)
    {
      List<FileType> types = Items as List<FileType>;
      return (types!=null) ? types.FindIndex(_type => _type.CheckExtension(extension)) : -1;
    }

    public void Sort()
    {
      List<FileType> types = Items as List<FileType>;
      if (types!=null)
        types.Sort((x, y) => Any.Compare(x, y, AnyNumericCompare.ByValue));
    }

    private int VerifyIndex(int index, bool allFiles = false)
    {
      int n = Count-1;
      if (index>n)
        index = n;
      int n0 = ((n>=0) && allFiles && !AllFiles) ? 0 : -1;
      return (index>=n0) ? index : n0;
    }
    
    public int Default
    {
      get { return VerifyIndex(m_default); }
      set { m_default = value; }
    }
    
    public int Selected
    {
      get { return VerifyIndex(m_selected, true); }
      set { m_selected = value; }
    }

    internal string GetBoxFilters(bool native = false)
    {
      string res = "";
      for(int i = 0; i<Items.Count; i++)
        res += Items[i].GetBoxFilter();
      if (AllFiles || (res.Length==0))
        res += new FileType("Tutti i file", "*", FileTypeKinds.Other, null).GetBoxFilter();
      res = (native) ? res.Replace('|', '\0') : res.Substring(0, res.Length-1);
      return res;
    }
    
  }

  public sealed class PathItemCollection : Collection<PathItem>
  {
    public PathItemCollection() : base(new List<PathItem>())
    {
    }

    public PathItemCollection(PathItemCollection pc) : this()
    {
      Add(pc);
    }

    public PathItemCollection(string[] paths) : this()
    {
      Add(paths);
    }

    public static implicit operator PathItemCollection(string[] paths)
    {
      return new PathItemCollection(paths);
    }

    public static implicit operator string[](PathItemCollection pc)
    {
      return (pc != null) ? pc.ToStrings() : new string[0];
    }

    public void Add(PathItemCollection pc)
    {
      if (pc!=null)
        foreach (PathItem pi in pc)
          Add(pi);
    }

    public void Add(string[] paths)
    {
      if (paths!=null)
        foreach (string pi in paths)
          Add((PathItem)pi);
    }

    public void Sort()
    {
      List<PathItem> items = Items as List<PathItem>;
      if (items!=null)
        items.Sort((x,y) => x.CompareTo(y));
    }

    public PathItemCollection ToRemote()
    {
      PathItemCollection pc = new PathItemCollection();
      foreach (PathItem pi in this)
        pc.Add(pi.ToRemote());
      return pc;
    }

    public PathItemCollection ToLocal()
    {
      PathItemCollection pc = new PathItemCollection();
      foreach (PathItem pi in this)
        pc.Add(pi.ToLocal());
      return pc;
    }

    public PathItem[] ToArray()
    {
      return ((List<PathItem>)Items).ToArray();
    }

    public string[] ToStrings()
    {
      List<string> res = new List<string>();
      for (int i = 0; i<Items.Count; i++)
        res.Add(Items[i]);
      return res.ToArray();
    }

  }

  #endregion

}


namespace ValroVex.OS
{

  #region ShellItemCollection

  internal sealed class ShellItemCollection : Collection<ShellItem>
  {
    public ShellItemCollection() : base()
    {
    }

    public ShellItemCollection(ShellItemCollection sic) : this()
    {
      Add(sic);
    }

    public ShellItemCollection(PathItemCollection pc) : this()
    {
      Add(pc);
    }

    public static implicit operator ShellItemCollection(PathItemCollection pc)
    {
      return new ShellItemCollection(pc);
    }

    public static implicit operator PathItemCollection(ShellItemCollection sic)
    {
      return (sic != null) ? sic.ToPaths() : new PathItemCollection();
    }

    public void Add(ShellItemCollection sic)
    {
      if (sic!=null)
        for (int i = 0; i<sic.Count; i++)
          Add(sic[i]);
    }

    public void Add(PathItemCollection pc)
    {
      if (pc!=null)
        for (int i = 0; i<pc.Count; i++)
          Add((ShellItem)pc[i]);
    }

    public PathItemCollection ToPaths()
    {
      PathItemCollection pc = new PathItemCollection();
      for (int i = 0; i<Items.Count; i++)
        pc.Add((PathItem)Items[i]);
      return pc;
    }

  }

  #endregion

}

