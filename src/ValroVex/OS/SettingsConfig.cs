using System;

namespace ValroVex.OS
{
	/// <summary>Base delle impostazioni lette da una configurazione (XML o registro): al Dispose le modifiche sono salvate.</summary>
	internal abstract class SettingsConfig : IDisposable
	{
		private IConfig m_config;

		protected bool _Load(IConfig config)
		{
			m_config = config;
			return (config != null) && config.Load();
		}

		protected IConfigSection _Current => m_config;

		protected bool _IsXml => (m_config != null) && (m_config.Kind == ConfigKind.Xml);

		protected IConfigSection _Section(string name) => m_config?.Section(name);

		public bool Save() => (m_config != null) && m_config.Save();

		public void Dispose()
		{
			if (m_config != null) Save();
			m_config = null;
		}
	}

	/// <summary>Base di un gruppo di impostazioni in una sezione.</summary>
	internal abstract class SettingsSection
	{
		private readonly IConfigSection m_section;

		protected SettingsSection(IConfigSection section)
		{
			m_section = section;
		}

		protected IConfigSection _Current => m_section;

		protected bool _IsXml => (m_section != null) && (m_section.Kind == ConfigKind.Xml);

		protected IConfigSection _Section(string name) => m_section?.Section(name);
	}
}
