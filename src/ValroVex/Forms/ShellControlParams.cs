using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using ValroVex.OS;

namespace ValroVex.Forms
{

  #region ShellControlParams

  internal class ShellControlDataCollection : Collection<ShellControlData>
  {
    public ShellControlDataCollection() : base()
    {
    }
  }

  internal class ShellControlParams
  {
    public ShellControlParams(ShellControlParams scp = null)
    { Hidden = new ShellItemCollection();
      Set(scp);
    }

    public ShellControlParams Set(ShellControlParams scp)
    {
      Hidden.Clear();
      if (scp!=null)
      { Enumerate = scp.Enumerate;
        EnumFlags = scp.EnumFlags;
        Hidden.Add(scp.Hidden);
      }
      else
      { Enumerate = true;
        EnumFlags = ShellItemEnums.Folders;
      }
      return this;
    }

    public bool Enumerate { get; set; } // Consente o meno di enumerare
    public ShellItemEnums EnumFlags { get; set; } // Elementi da enumerare
    public ShellItemCollection Hidden { get; private set; }

  }

  #endregion

}

namespace ValroVex.Forms
{

  #region ...Dialog

  internal sealed class PathDirectoryDialog
  {
    public PathDirectoryDialog(PathItem path = default(PathItem), string title = null, string checkFile = null)
    {
      Path = path;
      Title = title;
      RootItem = null;
      ViewRootItem = true;
      LockPathBox = false;
      Validate = null;
      SetValidationFile(checkFile);
    }

    public PathItem Path { get; set; }
    public string Title { get; set; }
    public ShellItem RootItem { get; set; }
    public bool ViewRootItem { get; set; }
    public bool LockPathBox { get; set; }
    public PathDirectoryDialogValidateHandler Validate { get; set; }
    
    public void SetValidationFile(string checkFile)
    {
      checkFile = new PathItem(checkFile).Name(true);
      if (checkFile.Length>0)
        Validate = delegate(PathItem p) {return p.Append(checkFile).FileExists();};
    }

    public DialogResult ShowDialog()
    {
      DialogResult res;
      using (ShellForm f = new ShellForm(null))
      {
        f.SelectedItem = (ShellItem)Path;
        f.Text = Title.ValidTrimmedString("Seleziona cartella...");
        f.RootItem = RootItem;
        f.ViewRootItem = ViewRootItem;
        f.ShellParams.EnumFlags = ShellItemEnums.Folders;
        f.ShellParams.Hidden.Add((ShellItem)ShellItems.ControlPanelFolder);
        f.ShellParams.Hidden.Add((ShellItem)ShellItems.RecycleBinFolder);
        f.LockPathBox = LockPathBox;
        f.ValidateItem = delegate(ShellControlData scd)
        { PathItem p = (PathItem)scd.Item;
          bool ok = p.DirectoryExists();
          if (ok && (Validate != null))
            ok = Validate(p);
          return ok;
        };
        res = f.ShowDialog();
        if (res==DialogResult.OK)
          Path = (PathItem)f.SelectedItem;
      }
      return res;
    }

  }

  #endregion

}
