/*
 * Configuration storage kinds (XML, registry, INI), the registry root to use, and interfaces for a
 * loadable, savable configuration made of named sections.
 */
namespace ValroVex.OS
{
	public enum ConfigKind
	{
		Xml,
		Registry,
		Ini
	}

	internal enum ConfigRegistryAccess
	{
		LocalMachine,
		CurrentUser
	}

	/// <summary>
	/// The configuration is itself the root section, so sections and values are reached the same
	/// way on it as on any nested section. Load and Save report success as bool.
	/// </summary>
	public interface IConfig : IConfigSection, IValuesStore
	{
		bool Load();
		bool Save();
	}

	public interface IConfigSection : IValuesStore
	{
		ConfigKind Kind {get;}
		string Name {get;}
		string[] GetSectionNames();
		bool SectionExists(string name);
		IConfigSection Section(string name);
		bool RemoveSection(string name);
		bool ValueExists(string key);
		bool SetValue(string key, Any value, DataEncrypt encryption);
	}
}
