/*
 * COM-visible remote EDM client: lists recent archives, logs in by archive serial, user and
 * password, exposes session id, active state and authorized paths, and logs out.
 */
using System.Runtime.InteropServices;

namespace ValroVex.EDM.Remote
{
	[ComVisible(true)]
	internal interface _IEDMRemoteClient
	{
		void Dispose();
		EDMRecent[] Recents();
		bool Login(string dbSeriale, string utente, string password);
		string SessionId {get;}
		bool IsActive {get;}
		string[] AuthorizedPaths();
		void Logout();
	}
}
