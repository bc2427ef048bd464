using System;
using System.Globalization;
using ValroVex.OS;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// EDMSettings: impostazioni dell'utente collegato, nel file
	// [Profili]/[Utente.FileId]_Settings.xml del percorso condiviso (salvate al Dispose)
	/////////////////////////////////////////////////////////////////////////////

	public sealed class EDMSettings : IDisposable
	{
		ConfigXml m_xml;

		internal EDMSettings(EDMConfig config)
		{
			PathItem file = config.DefaultPath(EDMDefaultPath.Profili).Append(string.Format("{0}_Settings", config.Utente.FileId)).NewExtension("xml");
			m_xml = new ConfigXml(file);
			if (file.FileExists()) m_xml.Load();
		}

		public EDMSettingsUtente Utente
		{
			get { return new EDMSettingsUtente(m_xml); }
		}

		public EDMSettingsGeneral General
		{
			get { return Utente.General; }
		}

		public void Dispose()
		{
			if (m_xml == null) return;
			m_xml.FilePath.CreateParentDirectory();
			m_xml.Save();
			m_xml = null;
		}
	}

	public sealed class EDMSettingsUtente
	{
		readonly IConfigSection m_section;

		internal EDMSettingsUtente(IConfigSection section)
		{
			m_section = section;
		}

		public EDMSettingsGeneral General
		{
			get { return new EDMSettingsGeneral(m_section.Section("General")); }
		}

		public EDMSettingsArchivio Archivio(string seriale)
		{
			return new EDMSettingsArchivio(m_section.Section("Archivio").Section(seriale.ValidTrimmedString("").ToUpper()));
		}
	}

	public sealed class EDMSettingsGeneral
	{
		readonly IConfigSection m_section;

		internal EDMSettingsGeneral(IConfigSection section)
		{
			m_section = section;
		}

		internal static T GetEnum<T>(IConfigSection section, string key, T defValue) where T : struct
		{
			T value;
			return Enum.TryParse((string)section.GetValue(key), out value) ? value : defValue;
		}

		public int FontSize
		{
			get { return m_section.GetValue("FontSize", 17); }
			set { m_section.SetValue("FontSize", value); }
		}

		public EDMHorizontalLayout HorizontalLayout
		{
			get { return GetEnum(m_section, "HorizontalLayout", EDMHorizontalLayout.ThreePanels); }
			set { m_section.SetValue("HorizontalLayout", value.ToString()); }
		}

		public EDMVerticalLayout VerticalLayout
		{
			get { return GetEnum(m_section, "VerticalLayout", EDMVerticalLayout.Default); }
			set { m_section.SetValue("VerticalLayout", value.ToString()); }
		}

		public string ThemeFullName
		{
			get { return (string)m_section.GetValue("ThemeFullName"); }
			set { m_section.SetValue("ThemeFullName", value); }
		}

		public int DisplayedRecords
		{
			get { return m_section.GetValue("DisplayedRecords", 10); }
			set { m_section.SetValue("DisplayedRecords", value); }
		}

		public string LastSeriale
		{
			get { return (string)m_section.GetValue("LastSeriale"); }
			set { m_section.SetValue("LastSeriale", value); }
		}

		public PathItem ExportPath
		{
			get { return (string)m_section.GetValue("ExportPath"); }
			set { m_section.SetValue("ExportPath", value.IsSet ? value.String : null); }
		}

		CultureInfo GetCulture(string key)
		{
			string name = (string)m_section.GetValue(key);
			return name.IsNullOrEmpty(true) ? null : new CultureInfo(name.Trim());
		}

		public CultureInfo Culture
		{
			get { return GetCulture("Culture"); }
			set { m_section.SetValue("Culture", value == null ? null : value.Name); }
		}

		public CultureInfo UICulture
		{
			get { return GetCulture("UICulture"); }
			set { m_section.SetValue("UICulture", value == null ? null : value.Name); }
		}
	}

	public sealed class EDMSettingsArchivio
	{
		const string s_obsoleteLayout = "Layout";
		readonly IConfigSection m_section;

		internal EDMSettingsArchivio(IConfigSection section)
		{
			m_section = section;
		}

		/// <summary>Colonne nascoste (nomi separati da '|'); null ripristina le predefinite.</summary>
		public string[] SysHidden
		{
			get
			{
				string value = (string)m_section.GetValue("SysHidden");
				return value == null ? null : value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			}
			set { m_section.SetValue("SysHidden", value == null ? null : string.Join("|", value)); }
		}

		public string StartIndex
		{
			get { return (string)m_section.GetValue("StartIndex"); }
			set { m_section.SetValue("StartIndex", value); }
		}

		/// <summary>Record letti all'apertura (0 = tutti).</summary>
		public int ViewTop
		{
			get { return m_section.GetValue("ViewTop", 0); }
			set { m_section.SetValue("ViewTop", value); }
		}

		/// <summary>Larghezze e posizioni delle colonne nel formato precedente ("posizione|larghezza" per colonna).</summary>
		public IConfigSection ObsoleteLayout
		{
			get { return m_section.SectionExists(s_obsoleteLayout) ? m_section.Section(s_obsoleteLayout) : null; }
		}

		public void RemoveObsoleteLayout()
		{
			m_section.RemoveSection(s_obsoleteLayout);
		}
	}
}
