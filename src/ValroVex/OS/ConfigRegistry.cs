using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ValroVex.OS
{
	/// <summary>Sezione di configurazione in una chiave del registro (sottochiavi = sezioni, valori = chiavi).</summary>
	internal class ConfigRegistrySection : IConfigSection
	{
		protected readonly RegistryKey m_root;
		protected readonly string m_path;

		protected internal ConfigRegistrySection(RegistryKey root, string path)
		{
			m_root = root;
			m_path = path;
		}

		public ConfigKind Kind => ConfigKind.Registry;

		public string Name => m_path.Substring(m_path.LastIndexOf('\\') + 1);

		private T Use<T>(bool write, T defValue, Func<RegistryKey, T> action)
		{
			try
			{
				using (RegistryKey key = write ? m_root.CreateSubKey(m_path) : m_root.OpenSubKey(m_path))
					return (key == null) ? defValue : action(key);
			}
			catch (Exception e)
			{
				Fault.Catch(e, m_path);
				return defValue;
			}
		}

		public string[] GetSectionNames() => Use(false, new string[0], _k => _k.GetSubKeyNames());

		public bool SectionExists(string name) => Use(false, false, _k => Array.Exists(_k.GetSubKeyNames(), _n => _n.EqualsNoCase(name)));

		public IConfigSection Section(string name) => new ConfigRegistrySection(m_root, m_path + "\\" + name.ValidTrimmedString());

		public bool RemoveSection(string name) => Use(true, false, _k => { _k.DeleteSubKeyTree(name, false); return true; });

		public bool ValueExists(string key) => Use(false, false, _k => _k.GetValue(key) != null);

		public string[] GetKeys() => Use(false, new string[0], _k => _k.GetValueNames());

		public Any GetValue(string key) => Use(false, Any.Null, _k => new Any(_k.GetValue(key) as string).Decrypt().ToInvariant());

		public T GetValue<T>(string key, T defValue) => GetValue(key).To(defValue);

		public bool SetValue(string key, Any value = default(Any)) => SetValue(key, value, DataEncrypt.None);

		public bool SetValue(string key, Any value, DataEncrypt encryption) => Use(true, false, _k =>
		{
			if (value.IsNull) _k.DeleteValue(key, false);
			else _k.SetValue(key, (string)value.ToInvariant().Encrypt(encryption), RegistryValueKind.String);
			return true;
		});
	}

	/// <summary>Gestore della configurazione di applicazione nel registro.</summary>
	internal class ConfigRegistry : ConfigRegistrySection, IConfig
	{
		public ConfigRegistry(RegistryKey root, string path) : base(root, path) { }

		/// <summary>Chiave standard: [radice]\Software\[società]\[titolo].</summary>
		public static ConfigRegistry Default(ConfigRegistryAccess access, string title = null, string company = null)
		{
			RegistryKey root = (access == ConfigRegistryAccess.LocalMachine) ? Registry.LocalMachine : Registry.CurrentUser;
			return new ConfigRegistry(root, string.Format("Software\\{0}\\{1}",
				company.ValidTrimmedString(AppCore.MainInfo.Company.ValidTrimmedString("ValroVex")), title.ValidTrimmedString(AppCore.Title)));
		}

		/// <summary>Il registro si legge e si scrive direttamente.</summary>
		public bool Load() => true;

		public bool Save() => true;
	}
}
