using ValroVex.OS;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// Amministratore del portale web (General/WebAdmin): utente e hash della password (WUserProvider.HashAdminPassword)
	/////////////////////////////////////////////////////////////////////////////

	sealed class EDMCoreSettingsGeneralWebAdmin : SettingsSection
	{
		internal EDMCoreSettingsGeneralWebAdmin(IConfigSection section)
			: base(section)
		{
		}

		public string User
		{
			get { return (string)_Current.GetValue("User"); }
			set { _Current.SetValue("User", value, DataEncrypt.None); }
		}

		public string Password
		{
			get { return (string)_Current.GetValue("Password"); }
			set { _Current.SetValue("Password", value, DataEncrypt.None); }
		}
	}
}
