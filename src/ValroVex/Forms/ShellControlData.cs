using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValroVex.OS;

namespace ValroVex.Forms
{
	/// <summary>Controllo di un elemento da aggiungere a un controllo della shell: Cancel lo esclude.</summary>
	internal sealed class ShellControlCheckEventArgs : CancelEventArgs
	{
		public ShellControlCheckEventArgs(ShellControlData data) { Data = data; }

		public ShellControlData Data { get; private set; }
	}

	/// <summary>
	/// Dati di un nodo dei controlli della shell (ShellTreeControl, ShellListControl): l'elemento, le sue informazioni
	/// e i dettagli, i parametri di enumerazione dei figli e le icone, prese dal tema di icone del desktop
	/// (nomi freedesktop: cartelle e tipi MIME) e condivise fra tutti i controlli.
	/// </summary>
	internal sealed class ShellControlData
	{
		static readonly string[] s_iconThemes = { "Adwaita", "hicolor" };
		static ImageList s_small, s_large;

		public ShellControlData(ShellItem item, ShellControlParams scp = null)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			Item = item;
			Params = scp ?? new ShellControlParams(null);
			PathItem path = (PathItem)item;
			bool folder = item.IsFolder;
			Info = new ShellItemInfo { DisplayName = item.DisplayName, DescID = folder ? ShellItemDescID.FSDirectory : path.FileExists() ? ShellItemDescID.FSFile : ShellItemDescID.FSOther };
			Info.DescIDName = EnumStringAttribute.FirstStringOf(Info.DescID);
			Info.TypeName = folder ? Info.DescIDName : path.IsSet ? System.Web.MimeMapping.GetMimeMapping(path.Name()) : Info.DescIDName;
			Details = new List<string> { Info.TypeName };
			if (path.IsSet && Info.DescID != ShellItemDescID.FSOther)
			{
				Details.Add(folder ? "" : string.Format("{0:N0} KB", (path.GetFileSize() + 1023) / 1024));
				Details.Add(File.GetLastWriteTime(path).ToString("g"));
			}
		}

		public ShellItem Item { get; private set; }
		public ShellItemInfo Info { get; private set; }
		public List<string> Details { get; private set; }
		public ShellControlParams Params { get; private set; }

		public bool IsFolder { get { return Info.DescID == ShellItemDescID.FSDirectory; } }

		/// <summary>Vero se l'elemento va mostrato: non è fra i nascosti dei parametri e nessun gestore lo esclude.</summary>
		public bool Check(EventHandler<ShellControlCheckEventArgs> handler)
		{
			if (Params.Hidden.Contains(Item)) return false;
			var e = new ShellControlCheckEventArgs(this);
			if (handler != null) handler(this, e);
			return !e.Cancel;
		}

		/// <summary>Ordinamento dei nodi: prima le cartelle, poi per nome senza distinzione di maiuscole.</summary>
		public static int Compare(ShellControlData a, ShellControlData b, string textA, string textB)
		{
			int ret = (a != null && b != null) ? b.IsFolder.CompareTo(a.IsFolder) : 0;
			return (ret != 0) ? ret : string.Compare(textA, textB, StringComparison.CurrentCultureIgnoreCase);
		}

		#region Icone

		public static ImageList SmallImageList { get { return s_small ?? (s_small = NewImageList(16)); } }

		public static ImageList LargeImageList { get { return s_large ?? (s_large = NewImageList(32)); } }

		static ImageList NewImageList(int size)
		{
			return new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(size, size) };
		}

		/// <summary>Chiave dell'icona nelle liste di immagini (caricata in entrambe alla prima richiesta).</summary>
		public string GetIconKey(ShellItemIcons icon)
		{
			string key;
			if (IsFolder) key = ((icon & ShellItemIcons.Open) != 0) ? "folder-open" : "folder";
			else if (Info.DescID == ShellItemDescID.FSFile) key = Info.TypeName.Replace('/', '-');
			else key = "application-x-generic";
			if (!SmallImageList.Images.ContainsKey(key))
			{
				string generic = IsFolder ? "folder" : key.Substring(0, Math.Max(0, key.IndexOf('-'))) + "-x-generic";
				foreach (ImageList il in new[] { SmallImageList, LargeImageList })
					il.Images.Add(key, LoadIcon(il.ImageSize.Width, key, generic, "application-x-generic"));
			}
			return key;
		}

		static Image LoadIcon(int size, params string[] names)
		{
			var dirs = (Environment.GetEnvironmentVariable("XDG_DATA_DIRS") ?? "").Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string name in names)
				foreach (string dir in (dirs.Length > 0) ? dirs : new[] { "/usr/local/share", "/usr/share" })
					foreach (string theme in s_iconThemes)
						foreach (string context in new[] { "places", "mimetypes" })
						{
							string file = Path.Combine(dir, "icons", theme, string.Format("{0}x{0}", size), context, name + ".png");
							if (File.Exists(file))
								using (var image = Image.FromFile(file)) return new Bitmap(image);
						}
			return new Bitmap(size, size);
		}

		#endregion
	}
}
