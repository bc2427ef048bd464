using System;
using System.IO;
using System.Text.RegularExpressions;
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;

namespace Layout
{
	/// <summary>
	/// Lays out the demo installation on a clean machine (skips what is already there):
	/// the demo database in the SQL Server stand-in (demo/schema.sql then demo/seed.sql), the EDM shared path
	/// with its database descriptor (Database.xml) and Profili folder, and the core settings XML that EDMCore reads
	/// (web admin, one recent entry). Usage: mono demo/Layout/bin/Layout.exe run-dir sql-port
	/// </summary>
	public static class Program
	{
		public const string DbName = "DocPortalDemo";
		public const string DbSeriale = "DEMO0001";
		public const string Descrizione = "Database dimostrativo";
		public const string WebAdminUser = "admin";
		public const string WebAdminPassword = "admin";

		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Usage: Layout.exe <run-dir> <sql-port>");
				return 2;
			}
			try
			{
				AppCore.SetMainAssembly(typeof(EDMConfig).Assembly);
				EDMCore.BaseApp = EDMBaseApp.Archivia;
				PathItem settings = ConfigXml.DefaultSharedFile(null, EDMCore.BaseTitle);
				PathItem shared = Run(FindDemo(), Path.GetFullPath(args[0]), int.Parse(args[1]), settings);
				Console.WriteLine("Settings: {0}", settings);
				Console.WriteLine("Shared path: {0}", shared);
				return 0;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Layout failed: {0}", ex);
				return 1;
			}
		}

		/// <summary>The demo folder (holding schema.sql and docs/), above the program's folder.</summary>
		public static string FindDemo()
		{
			for (var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(Program).Assembly.Location)); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "schema.sql"))) return dir.FullName;
				if (File.Exists(Path.Combine(dir.FullName, "demo", "schema.sql"))) return Path.Combine(dir.FullName, "demo");
			}
			throw new DirectoryNotFoundException("demo/schema.sql not found");
		}

		/// <summary>Lays out the installation under <paramref name="runDir"/>; returns the EDM shared path.</summary>
		public static PathItem Run(string demoDir, string runDir, int port, PathItem settingsFile)
		{
			PathItem shared = Path.Combine(runDir, "shared");
			Directory.CreateDirectory(Path.Combine(shared, EnumStringAttribute.FirstStringOf(EDMDefaultPath.Profili)));

			var db = new DatabaseSql { Server = "127.0.0.1," + port, IntegratedSecurity = false, User = "sa", Password = "demo", Name = DbName };
			if (!db.CheckExists()) CreateDatabase(db, demoDir);

			// Database descriptor of the shared path (rewritten: the port may change between runs)
			var descriptor = new ConfigXml(shared.Append(EDMConfig.DescriptorFile));
			IConfigSection section = descriptor.Section("Database");
			section.SetValue("Engine", DatabaseEngine.Sql.ToString());
			section.SetValue("Server", db.Server);
			section.SetValue("IntegratedSecurity", "False");
			section.SetValue("User", db.User);
			section.SetValue("Password", db.Password);
			section.SetValue("Name", db.Name);
			section.SetValue("DbSeriale", DbSeriale);
			section.SetValue("Descrizione", Descrizione);
			descriptor.Save();

			// Core settings: written once (the web admin may change its password later)
			if (!settingsFile.FileExists())
			{
				settingsFile.CreateParentDirectory();
				var core = new ConfigXml(settingsFile);
				IConfigSection general = core.Section("General");
				IConfigSection admin = general.Section("WebAdmin");
				admin.SetValue("User", WebAdminUser);
				admin.SetValue("Password", DocPortalExt.WUserProvider.HashAdminPassword(WebAdminPassword));
				IConfigSection recent = general.Section("Recent");
				recent.SetValue("SharedPath0", shared.String);
				recent.SetValue("SharedPath0DbSeriale", DbSeriale);
				recent.SetValue("SharedPath0Desc", Descrizione);
				core.Save();
			}
			return shared;
		}

		static void CreateDatabase(DatabaseSql db, string demoDir)
		{
			db.Create();
			try
			{
				using (var dc = new DatabaseConnection(db, DataAccess.Updatable))
				{
					dc.Open();
					foreach (string script in new[] { "schema.sql", "seed.sql" })
					{
						string text = File.ReadAllText(Path.Combine(demoDir, script)).Replace("$(DEMO)", demoDir.TrimEnd('/'));
						foreach (string batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
							if (batch.Trim().Length > 0) dc.Execute(batch);
					}
				}
			}
			catch
			{
				db.ReleasePool();
				db.Drop();
				throw;
			}
		}
	}
}
