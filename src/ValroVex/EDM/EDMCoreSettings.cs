/*
 * Loads the EDM core settings from one of two places: the current user's registry key named after
 * EDMCore.BaseTitle, or an XML file. Each read of General wraps the "General" section in a new
 * EDMCoreSettingsGeneral.
 */
using ValroVex.OS;


#pragma warning disable 219


namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// Settings (internal)
	/////////////////////////////////////////////////////////////////////////////

	sealed class EDMCoreSettings : SettingsConfig
	{
		internal EDMCoreSettings()
		{
			using (Fault.ActionNone())
			{
				if (EDMCore.SettingsKind == EDMSettingsKind.Registry)
					_Load(ConfigRegistry.Default(ConfigRegistryAccess.CurrentUser, EDMCore.BaseTitle));

				else
				{
					PathItem file = EDMCore.SettingsFile;
					// With no settings file configured, the default shared XML file for BaseTitle
					// is used instead.
					if (!file.IsSet) file = ConfigXml.DefaultSharedFile(null, EDMCore.BaseTitle);

					_Load(new ConfigXml(file));
				}
			}
		}

		public EDMCoreSettingsGeneral General
		{
			get { return new EDMCoreSettingsGeneral(_Section("General")); }
		}
	}
}
