using System.Collections.Generic;

namespace DocPortalExt.UI
{
	/// <summary>
	/// Riga della griglia delle intestazioni di ThemePanel: una base del tema con le sue interfacce.
	/// </summary>
	public class ThemeItem
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public List<InterfaceItem> Interfaces { get; set; }
	}

	/// <summary>
	/// Riga della griglia delle interfacce di ThemePanel: un'interfaccia con il suo colore e le sue selezioni.
	/// </summary>
	public class InterfaceItem
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public string Color { get; set; }
		public List<SelectionItem> Selections { get; set; }
	}

	/// <summary>
	/// Riga della griglia delle selezioni di ThemePanel.
	/// </summary>
	public class SelectionItem
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public string Color { get; set; }
	}
}
