using System;

using Ext.Net;

namespace DocPortalExt.UI
{
	/// <summary>
	/// Elenco degli archivi (righe ArchivioInfo: Serial, Name) con la selezione dell'archivio dal server
	/// (client: DocPortal.DbElenco.selectRow).
	/// </summary>
	public class DbElencoControlWeb : GridPanel
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			if (Store.Count == 0)
			{
				var store = new Store { ID = ID + "_store" };
				var model = new Model { IDProperty = "Serial" };
				model.Fields.Add(new ModelField("Serial"));
				model.Fields.Add(new ModelField("Name"));
				store.Model.Add(model);
				Store.Add(store);
			}
			if (ColumnModel.Columns.Count == 0)
				ColumnModel.Columns.Add(new Column { DataIndex = "Name", Text = "ArchiveText".GetResourceString(), Flex = 1 });
		}

		/// <summary>Seleziona la riga dell'archivio e, se richiesto, la porta in vista.</summary>
		public void SelectArchive(string serial, bool focus)
		{
			X.Call("DocPortal.DbElenco.selectRow", ClientID, serial, focus);
		}
	}
}
