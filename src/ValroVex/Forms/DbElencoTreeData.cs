using ValroVex.EDM;
using ValroVex.OS;

namespace ValroVex.Forms
{
	/// <summary>
	/// Dati di un nodo dell'elenco archivi (XML di DbElenco.GetArchiviXml): un'area è una sezione (nome = id area,
	/// descrizione nella chiave Aree.DescriptionKey), un archivio una chiave (nome = seriale, valore = descrizione).
	/// I nomi che iniziano con '@' non sono nodi. Lo stato aperto delle aree resta nella cache della configurazione.
	/// </summary>
	internal sealed class DbElencoTreeData
	{
		const string s_expandedKey = "DbElencoTree_AreaAperta_";
		readonly string m_description;

		public DbElencoTreeData() { }

		public DbElencoTreeData(ConfigXmlSection area)
		{
			XmlArea = area;
			Name = (area != null) ? area.Name : null;
		}

		public DbElencoTreeData(string seriale, string archivio)
		{
			Name = seriale;
			m_description = archivio;
		}

		public string Name { get; private set; }

		public ConfigXmlSection XmlArea { get; private set; }

		public bool IsValid { get { return Aree.CheckName(Name); } }

		public bool IsArea { get { return IsValid && XmlArea != null; } }

		public bool IsArchivio { get { return IsValid && XmlArea == null; } }

		public bool HasContent { get { return IsArea && !Aree.SectionIsEmpty(XmlArea); } }

		public string Description
		{
			get
			{
				string d = IsArea && XmlArea.ValueExists(Aree.DescriptionKey) ? (string)XmlArea.GetValue(Aree.DescriptionKey) : m_description;
				return d.ValidTrimmedString(Name);
			}
		}

		/// <summary>Il nodo è quello cercato (id area o seriale archivio), lo contiene (area) o no.</summary>
		public DbElencoTreeResult CheckNodeName(string name)
		{
			name = name.ValidTrimmedString();
			if (!IsValid || name == null) return DbElencoTreeResult.Unknown;
			if (Name.EqualsNoCase(name)) return DbElencoTreeResult.Match;
			if (IsArea && (XmlArea.FindSections(name).Length > 0 || XmlArea.FindValueKeys(name).Length > 0)) return DbElencoTreeResult.IsContained;
			return DbElencoTreeResult.Unknown;
		}

		public bool IsAreaExpanded(EDMConfig config)
		{
			return IsArea && config != null && config.Cache[s_expandedKey + Name] is bool && (bool)config.Cache[s_expandedKey + Name];
		}

		public void SetAreaExpanded(EDMConfig config, bool expanded)
		{
			if (IsArea && config != null) config.Cache[s_expandedKey + Name] = expanded;
		}
	}
}
