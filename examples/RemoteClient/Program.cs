using System;
using ValroVex;
using ValroVex.EDM;
using ValroVex.EDM.Remote;
using ValroVex.Remote;

namespace RemoteClientExample
{
	/// <summary>
	/// Un client EDM remoto, come lo crea un'applicazione desktop (_IEDMCore.InitRemoteClient): elenca i database
	/// recenti del server e prova il login cifrato con la sua chiave pubblica.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 5)
			{
				Console.Error.WriteLine("Usage: RemoteClient.exe <url> <public-key> <db> <user> <password>");
				return 2;
			}
			_IEDMRemoteClient client = ((_IEDMCore)new EDMCore()).InitRemoteClient(args[0], args[1]);
			if (client == null) return 1;
			using (client as IDisposable)
			{
				EDMRecent[] recents = client.Recents();
				Console.WriteLine(recents == null ? "EDMRecents: no answer" : string.Format("EDMRecents: {0} database(s)", recents.Length));
				foreach (EDMRecent recent in recents ?? new EDMRecent[0])
					Console.WriteLine("  {0}  {1}  {2}", recent.DbSeriale, recent.Descrizione, recent.SharedPath);
				try
				{
					using (Fault.ActionThrow())
						Console.WriteLine("Login {0}@{1}: {2}", args[3], args[2], client.Login(args[2], args[3], args[4]) ? "ok" : "refused");
					Console.WriteLine("Authorized paths: {0}", string.Join(", ", client.AuthorizedPaths()));
					client.Logout();
				}
				catch (RemoteException ex)
				{
					Console.WriteLine("Login {0}@{1} refused: {2}", args[3], args[2], ex.Message);
				}
			}
			return 0;
		}
	}
}
