using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using ValroVex.Remote;
using ValroVex.Security;
using ValroVex.OS;
using Microsoft.Win32;

namespace ValroVex.EDM.Remote
{
	[Serializable]
	public class EDMLoginArgs
	{
		public string DbSeriale { get; set; }
		public string Utente {get;set;}
		public string	Password {get;set;}
		public string MachineName { get; set; }
		public string USID { get; set; }
	}

#if !(__HAS_PUBLICKEY)	
#warning public key required
#endif

#if (__HAS_PUBLICKEY)
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(_IEDMRemoteClient))]
	class EDMRemoteClient : RemoteClient, _IEDMRemoteClient
	{
		public const string RecentsMethod = "EDMRecents";
		// RSA
		static RSAEncryptor s_rsa;

		public EDMRemoteClient(string url, PathItem publicKey, Passcode passcode = default) : base(url, new RijndaelEncryptor(passcode))
		{
			ChangePublicKey(publicKey);
		}

		public EDMRecent[] Recents()
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					var method = RemoteMethod.Create(RecentsMethod, this);
					method.SerializeArgs(RecentsMethod);
					EDMRecent[] recents = null;
					method.OnResponse = _response => method.ReadResponseStream(_response, ref recents, PathOverwrite.None);
					method.Invoke();
					return recents;
				}
			}
			catch(Exception _e)
			{
				Fault.Catch(_e);
				return null;
			}
		}

		public bool Login(EDMLoginArgs args)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					if (s_rsa == null || s_rsa.PublicKey.IsNullOrEmpty())
						throw new InvalidOperationException("Nessuna chiave pubblica impostata");

					if (args == null)
						throw new ArgumentNullException("args", "Parametri non specificati");

					var method = CreateCommand(RemoteCommand.BeginSession);

					args.MachineName = args.MachineName.ValidTrimmedString(Environment.MachineName);
					args.USID = args.USID.ValidTrimmedString(AppCore.CurrentUserName.ToUpper());

					method.SerializeArgs(args, s_rsa);
					return method.Invoke();
				}
			}
			catch (Exception _e) { Fault.Catch(_e); return false; }
		}

		#region _IEDMRemoteClient implementation
		bool _IEDMRemoteClient.Login(string dbSeriale, string utente, string password) { var args = new EDMLoginArgs { DbSeriale = dbSeriale, Utente = utente, Password = password }; return Login(args); }
		string _IEDMRemoteClient.SessionId { get { return SessionId; } }
		string[] _IEDMRemoteClient.AuthorizedPaths() { return Array.ConvertAll<PathItem, string>(AuthorizedPaths(), _path => _path); }
		public void Logout() { EndSession(); }
		public bool ChangePublicKey(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					if (!path.IsSet)
						throw new ArgumentException("Percorso della chiave pubblica non impostato");
					if (!path.FileExists())
						throw new FileNotFoundException("Il file specificato non esite");
					if (s_rsa == null)
						s_rsa = new RSAEncryptor("", path);
					else
						s_rsa.ChangeKey(path, AsymmetricKeyKind.PublicKey);
					return true;
				}
			}
			catch (Exception _e) { Fault.Catch(_e); return false; }
		}
		bool _IEDMRemoteClient.IsActive { get { return IsActive; } }
		#endregion

	}
#endif
}
