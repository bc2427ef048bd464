/*
 * Reads and writes the General settings section, which holds a "Recent" subsection with a list of
 * shared-path entries plus per-user values for the last user and the current shared path. Each
 * recent entry is stored as five keys that share one integer index: SharedPath{n} and four
 * suffixed companions. LoopRecents finds entries by scanning for the bare path keys, FindRecent
 * maps a path to its index, and ReadRecent turns an index into an EDMRecent. Values are written
 * unencrypted in XML storage and Rijndael-encrypted in the registry.
 */
using System;
using System.Collections.Generic;
using ValroVex.OS;


namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// General settings (internal)
	/////////////////////////////////////////////////////////////////////////////

	sealed class EDMCoreSettingsGeneral : SettingsSection
	{
		internal EDMCoreSettingsGeneral(IConfigSection section)
			: base(section)
		{
		}

		#region Recent

		IConfigSection Recent
		{
			get { return _Section("Recent"); }
		}


		const string s_sharedPath = "SharedPath";

		/// <summary>
		/// Builds the key for one field of an entry. For example, index 3 with tag "Desc" gives
		/// "SharedPath3Desc", and with no tag it gives the path key "SharedPath3".
		/// </summary>
		string SharedPathName(int index, string tag = "")
		{
			return string.Format("{0}{1}{2}", s_sharedPath, index, tag);
		}

		string DbSerialeName(int index)
		{
			return SharedPathName(index, "DbSeriale");
		}

		string DescrizioneName(int index)
		{
			return SharedPathName(index, "Desc");
		}

		string ActivationKeyName(int index)
		{
			return SharedPathName(index, "Attivazione");
		}

		string AliasName(int index)
		{
			return SharedPathName(index, "Alias");
		}

		/// <summary>
		/// Strips the "SharedPath" prefix from each key and parses the rest as an integer. Only
		/// bare path keys such as "SharedPath3" reach action, because companion keys like
		/// "SharedPath3Desc" fail the parse and are skipped. The scan stops as soon as action
		/// returns false.
		/// </summary>
		void LoopRecents(IConfigSection section, Func<int, PathItem, bool> action)
		{
			string[] names = section.GetKeys();
			int l = s_sharedPath.Length;

			for (int i = 0; i < names.Length; ++i)
			{
				string name = names[i];

				int j;
				if (int.TryParse(name.Substring(l), out j))
					if (!action(j, new PathItem((string)section.GetValue(SharedPathName(j)))))
						break;
			}
		}

		/// <summary>
		/// A negative index, which FindRecent returns on a miss, yields null instead of an entry.
		/// </summary>
		EDMRecent ReadRecent(IConfigSection section, int index)
		{
			EDMRecent item = null;

			if (index >= 0)
			{
				item = new EDMRecent();

				item.SharedPath = (PathItem)section.GetValue(SharedPathName(index));
				item.DbSeriale = (string)section.GetValue(DbSerialeName(index));
				item.Descrizione = (string)section.GetValue(DescrizioneName(index));
				item.ActivationKey = (string)section.GetValue(ActivationKeyName(index));
				item.Alias = (string)section.GetValue(AliasName(index));
			}

			return item;
		}

		public EDMRecent[] GetRecents(bool activated = false)
		{
			IConfigSection section = Recent;

			List<EDMRecent> recents = new List<EDMRecent>();

			LoopRecents(section,
				delegate(int _i, PathItem _path)
				{
					EDMRecent item = ReadRecent(section, _i);

					if (!activated || item.IsActivated)
						recents.Add(item);

					return true;
				});

			return recents.ToArray();
		}

		int FindRecent(IConfigSection section, PathItem sharedPath)
		{
			int ret = -1;

			LoopRecents(section,
				delegate(int _i, PathItem _path)
				{
					if (_path == sharedPath)
					{
						ret = _i;
						return false;
					}

					return true;
				});

			return ret;
		}

		/// <summary>
		/// Returns null when sharedPath is unset or when no entry holds it.
		/// </summary>
		public EDMRecent GetRecent(PathItem sharedPath)
		{
			EDMRecent item = null;

			if (sharedPath.IsSet)
			{
				IConfigSection section = Recent;
				item = ReadRecent(section, FindRecent(section, sharedPath));
			}

			return item;
		}

		public bool UpdateRecent(EDMRecent recent)
		{
			bool ret = true;

			try
			{
				using (Fault.ActionThrow())
				{
					// The exception is caught below, so a missing path makes the method return
					// false rather than throw.
					if (!recent.SharedPath.IsSet)
						throw new InvalidOperationException("Percorso condiviso non specificato");

					DataEncrypt encrypt = _IsXml ? DataEncrypt.None : DataEncrypt.Rijndael;
					IConfigSection section = Recent;

					int index = FindRecent(section, recent.SharedPath);
					// A new path takes the lowest index whose path key reads null. For example,
					// with SharedPath0 and SharedPath2 present it takes index 1.
					if (index < 0)
						for (index = 0; !section.GetValue(SharedPathName(index)).IsNull; ++index) ;

					section.SetValue(SharedPathName(index), recent.SharedPath, encrypt);
					section.SetValue(DbSerialeName(index), recent.DbSeriale, encrypt);
					section.SetValue(DescrizioneName(index), recent.Descrizione, encrypt);
					// The activation key is written trimmed, and the alias is written only when
					// HasAlias is true, otherwise null.
					section.SetValue(ActivationKeyName(index), recent.ActivationKey.ValidTrimmedString(), encrypt);
					section.SetValue(AliasName(index), recent.HasAlias ? recent.Alias : null, encrypt);
				}
			}
			catch (Exception e)
			{
				ret = false;
				Fault.Catch(e);
			}

			return ret;
		}

		public bool RemoveRecent(PathItem sharedPath)
		{
			bool ret = true;

			try
			{
				using (Fault.ActionThrow())
				{
					if (!sharedPath.IsSet)
						throw new ArgumentException("Percorso condiviso non specificato");

					IConfigSection section = Recent;
					int index = FindRecent(section, sharedPath);

					// An unknown path is not an error: nothing is changed and the method still
					// returns true.
					if (index >= 0)
					{
						section.SetValue(SharedPathName(index));
						section.SetValue(DbSerialeName(index));
						section.SetValue(DescrizioneName(index));
						section.SetValue(ActivationKeyName(index));
						section.SetValue(AliasName(index));
					}
				}
			}
			catch (Exception e)
			{
				ret = false;
				Fault.Catch(e);
			}

			return ret;
		}

		#endregion

		#region User

		/// <summary>
		/// In XML storage each user gets a subsection named after the current user name, turned
		/// into an upper-cased identifier. In the registry the key is already opened for the
		/// current user, so _Current is used there, as it also is for an empty user name.
		/// </summary>
		IConfigSection User
		{
			get
			{
				IConfigSection section = _Current;

				if (_IsXml)
				{
					string username = AppCore.CurrentUserName;

					if (username.Length > 0)
						section = _Section(username.ToIdentifier().ToUpper());
				}

				return section;
			}
		}

		public EDMCoreSettingsGeneralWebAdmin WebAdmin
		{
			get
			{
				return new EDMCoreSettingsGeneralWebAdmin(_Section("WebAdmin"));
			}
		}

		public string LastUser
		{
			get { return (string)User.GetValue("LastUser"); }
			set { User.SetValue("LastUser", value, _IsXml ? DataEncrypt.None : DataEncrypt.Rijndael); }
		}

		public PathItem SharedPath
		{
			get { return (PathItem)User.GetValue(s_sharedPath); }
			set { User.SetValue(s_sharedPath, value, _IsXml ? DataEncrypt.None : DataEncrypt.Rijndael); }
		}

		#endregion
	}
}
