#region Using directives

using System.Runtime.InteropServices.ComTypes;

#endregion

namespace ValroVex.OS
{
	/// <summary>
	/// Informazioni sugli oggetti della shell  
	/// </summary>
	internal sealed class ShellItemInfo
	{
		//=================================================================
		#region Costruttore

		/// <summary>
		/// Costruttore
		/// </summary>
		public ShellItemInfo()
		{
			// Default
			DisplayName = null; TypeName = null; DescID = ShellItemDescID.FSOther;
			DescIDName = null; NetType = ShellItemNetType.Any;
			NetDisplayType = ShellItemNetDisplayType.Generic;
			NetRemoteName = null; NetComment = null; NetProvider = null;
		}

		#endregion

		//=================================================================
		#region Properties

		/// <summary>
		/// Nome visibile dell'oggetto. Per le cartelle corrisponde al nome di base
		/// della cartella.
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Tipo dell'oggetto (può non essere sempre presente)
		/// </summary>
		/// <remarks>Per le cartelle è sempre: "File folder"</remarks>
		public string TypeName { get; set; }

		/// <summary>
		/// Tipo dell'oggetto nel file system, valutato indipendentamente
		/// dal tipo visualizzato (<see cref="NetDisplayType"/>)
		/// </summary>
		public ShellItemDescID DescID { get; set; }

		/// <summary>
		/// Nome in lingua per l'enumerativo <see cref="DescID"/>
		/// </summary>
		public string DescIDName { get; set; }

		/// <summary>
		/// Tipo dell'oggetto sulla LAN quando questo è compreso in
		/// <see cref="ShellItemType.Network"/>. Questo valore corrisponde a quello
		/// del campo <b>dwType</b> modificato in modo da corrispondere ai bit
		/// disponibili dal sistema.
		/// </summary>
		public ShellItemNetType NetType { get; set; }

		/// <summary>
		/// Tipo dell'oggetto sulla LAN quando questo è compreso in
		/// <see cref="ShellItemType.Network"/> e viene prodotto
		/// a scopi puramente di visualizzazione
		/// </summary>
		public ShellItemNetDisplayType NetDisplayType { get; set; }

		/// <summary>
		/// Nome dell'oggetto sulla rete
		/// </summary>
		public string NetRemoteName { get; set; }

		/// <summary>
		/// Commento sull'oggetto
		/// </summary>
		public string NetComment { get; set; }
		
		/// <summary>
		/// Nome del provider
		/// </summary>
		public string NetProvider { get; set; }

		#endregion
		
	}
}
